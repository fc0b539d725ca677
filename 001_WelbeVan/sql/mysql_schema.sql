-- The forms database that MySqlAdapter opens, in its plainest working form: the tables that
-- DatabaseReader reads for charting and that the Form Viewer writes. Run it inside that database.
CREATE TABLE IF NOT EXISTS form_templates (
    id INT AUTO_INCREMENT PRIMARY KEY,
    guid CHAR(36) NOT NULL,
    revision INT NOT NULL,
    form_name VARCHAR(255) NOT NULL,
    template_xml MEDIUMTEXT,
    date_created DATETIME NOT NULL,
    date_added DATETIME NOT NULL,
    UNIQUE KEY (guid, revision)
);

CREATE TABLE IF NOT EXISTS form_instances (
    id INT AUTO_INCREMENT PRIMARY KEY,
    guid CHAR(36) NOT NULL UNIQUE,
    template_id INT NOT NULL,
    date_added DATETIME NOT NULL
);

CREATE TABLE IF NOT EXISTS form_save_events (
    id INT AUTO_INCREMENT PRIMARY KEY,
    guid CHAR(36) NOT NULL UNIQUE,
    form_id INT NOT NULL,
    author VARCHAR(100),
    date_created DATETIME NOT NULL,
    date_added DATETIME NOT NULL
);

CREATE TABLE IF NOT EXISTS form_fields (
    id INT AUTO_INCREMENT PRIMARY KEY,
    guid CHAR(36),
    save_event_id INT NOT NULL,
    name VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS form_field_values (
    id INT AUTO_INCREMENT PRIMARY KEY,
    field_id INT NOT NULL,
    field_value TEXT
);

-- One row per value, so a field with several values gives several rows with the same id.
CREATE OR REPLACE VIEW form_fields_with_values AS
    SELECT f.id, f.name, f.save_event_id, v.field_value
    FROM form_fields f LEFT JOIN form_field_values v ON v.field_id = f.id;
