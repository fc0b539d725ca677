/*
 * Writes either the plotted chart table or per-event details to a CSV file at the path given to
 * the constructor. ExportChartData takes the table behind the current plot from
 * Globals.ChartManager, and ExportEventData walks Globals.GlobalDatabaseData.EventItems. Each
 * builds the whole text in a StringBuilder and only then hands it to WriteToFile, so nothing
 * reaches the disk until every row is built. Failures are shown in a message box and reported by
 * returning false.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WelbeVan
{
    class CsvExporter
    {
        private string _csvPath;

        public CsvExporter(string csvPath)
        {
            _csvPath = csvPath;
        }

        public bool ExportChartData()
        {          
            StringBuilder csvtext = new StringBuilder();

            // The null-conditional read sends both a missing plot result and a result without a
            // table to the warning below.
            DataTable dataTable = Globals.ChartManager.GetPlottedData()?.Table;

            if (dataTable == null)
            {
                MessageBox.Show("No chart data to export!", "Export Data Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //Append column names
            csvtext.Append(dataTable.Columns[0].ColumnName);
            csvtext.Append(",");
            csvtext.Append(dataTable.Columns[1].ColumnName);
            csvtext.AppendLine();

            //Append rows
            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Only the first two columns are written, although the bound table also carries
                // the Tooltip, FormGroupName and FormIds columns that ChartPlot reads; only the
                // first value is escaped, so A,B with 12 becomes "A,B",12.
                csvtext.Append(EscapeField(dataRow.ItemArray[0].ToString()));
                csvtext.Append(",");
                csvtext.Append(dataRow.ItemArray[1].ToString());
                csvtext.AppendLine();
            }

            return WriteToFile(csvtext);
        }

        public bool ExportEventData()
        {
            StringBuilder csvtext = new StringBuilder();

            csvtext.Append("Event Time");
            csvtext.Append(",");
            csvtext.Append("Event Type");
            csvtext.Append(",");
            csvtext.Append("Event Direction");
            csvtext.Append(",");
            csvtext.Append("Call Answered");
            csvtext.Append(",");
            csvtext.Append("Call Alarmed");
            csvtext.Append(",");
            csvtext.Append("Resource Type");
            csvtext.Append(",");
            csvtext.Append("Resource Name");
            csvtext.Append(",");
            csvtext.Append("Telemetry Type");
            csvtext.Append(",");
            csvtext.Append("Form Name");
            csvtext.AppendLine();

            // Only items with IsPlotted set are written; with none, the file holds just the header
            // line.
            foreach (EventItem eventItem in Globals.GlobalDatabaseData.EventItems)
            {
                if (eventItem.IsPlotted)
                {
                    string eventTime = eventItem.StartTime.ToString();
                    string eventType = eventItem.Type.ToString();
                    // Fields that don't apply to an item's kind stay empty, so every row keeps all
                    // nine columns; an Email row fills time, type and direction and ends in six
                    // empty fields.
                    string direction = "";
                    string isAnswered = "";
                    string isAlarmed = "";
                    string resourceType = "";
                    string resourceName = "";
                    string telemetryType = "";
                    string formName = "";

                    // Each cast relies on Type matching the runtime subclass; Email, Fax and
                    // FormEvent set Type in their constructors.
                    if (eventItem.Type == EventType.Call)
                    {
                        Call call = (Call)eventItem;

                        direction = call.Direction.ToString();
                        isAnswered = call.IsAnswered ? "YES" : "NO";
                        isAlarmed = call.IsAlarmed ? "YES" : "NO";
                        resourceType = call.ResourceType.ToString();
                        resourceName = call.ResourceName;
                    }
                    else if (eventItem.Type == EventType.Email)
                        direction = ((Email)eventItem).Direction.ToString();
                    else if (eventItem.Type == EventType.Fax)
                        direction = ((Fax)eventItem).Direction.ToString();
                    else if (eventItem.Type == EventType.Telemetry)
                        telemetryType = ((Telemetry)eventItem).TelemetryType.ToString();
                    else if (eventItem.Type == EventType.Form)
                        formName = ((FormEvent)eventItem).Name;

                    //Append to csv file
                    csvtext.Append(eventTime);
                    csvtext.Append(",");
                    csvtext.Append(eventType);
                    csvtext.Append(",");
                    csvtext.Append(direction);
                    csvtext.Append(",");
                    csvtext.Append(isAnswered);
                    csvtext.Append(",");
                    csvtext.Append(isAlarmed);
                    csvtext.Append(",");
                    csvtext.Append(resourceType);
                    csvtext.Append(",");
                    csvtext.Append(EscapeField(resourceName));
                    csvtext.Append(",");
                    csvtext.Append(telemetryType);
                    csvtext.Append(",");
                    csvtext.Append(EscapeField(formName));
                    csvtext.AppendLine();
                }
            }

            return WriteToFile(csvtext);
        }

        /// <summary>
        /// A value holding a comma, a double quote or a line break is quoted, with its quotes
        /// doubled, so it stays one column.
        /// </summary>
        private static string EscapeField(string value)
        {
            // Example: a"b,c holds a quote and a comma, so it becomes "a""b,c"; abc is returned
            // unchanged.
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }

            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        //Writes provided text to global _csvPath file
        private bool WriteToFile(StringBuilder csvText)
        {
            try
            {
                // WriteAllText creates the file or overwrites an existing one; any exception, such
                // as a bad path or a locked file, is shown to the user and turned into false.
                File.WriteAllText(_csvPath, csvText.ToString());
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Export File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
    }
}
