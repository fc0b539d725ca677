/*
 * A dialog for editing one filter query per form template, built by picking a form, field,
 * operator and values from list boxes or by typing. Working texts live in _tempQueries, keyed by
 * form name and seeded from each template's stored Query; every change to the text box is written
 * back under the selected form's name. Each insertion goes through InsertTextIntoQuery, which
 * records one level of undo state before changing the text. On OK, every changed query is parsed,
 * and it is stored on its template only if parsing succeeds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;

namespace WelbeVan
{
    public partial class FormQueryForm : Form
    {
        /// <summary>
        /// One-level undo state: the query text and caret position as they were before the last
        /// insert, clear or undo.
        /// </summary>
        private int _previousQueryPosition;
        private string _previousQueryText = "";
        /// <summary>
        /// Working copy of each form's query, keyed by FormName, so edits survive switching between
        /// forms and reach the templates only through ValidateQueries.
        /// </summary>
        private Dictionary<string, string> _tempQueries = new Dictionary<string, string>();

        //---------------------------------------
        //	Constructors
        //---------------------------------------
        public FormQueryForm()
        {
            // PopulateForms must run before SelectFirstForm, because selecting a form raises
            // SelectedIndexChanged, which reads _tempQueries.
            InitializeComponent();
            // The text box stays disabled until a selected form name resolves to a template.
            _queryTextBox.Enabled = false;
            PopulateForms();
            PopulateOperators();
            SelectFirstForm();
        }

        private void PopulateForms()
        {
            _formListBox.Items.Clear();

            // Dictionary.Add throws if two templates share a FormName, so names must be unique.
            foreach (FormTemplate formTemplate in Globals.GlobalDatabaseData.FormTemplates)
            {
                _formListBox.Items.Add(formTemplate.FormName);
                _tempQueries.Add(formTemplate.FormName, formTemplate.Query);
            }
        }

        private void PopulateOperators()
        {
            _operatorListBox.Items.Clear();

            _operatorListBox.Items.Add("=");
            _operatorListBox.Items.Add(">");
            _operatorListBox.Items.Add(">=");
            _operatorListBox.Items.Add("<");
            _operatorListBox.Items.Add("<=");
            _operatorListBox.Items.Add("<>");
            _operatorListBox.Items.Add("CONTAINS");
        }

        private void SelectFirstForm()
        {
            // The list is sorted, so index 0 is the alphabetically first form name, not the first
            // template.
            if (_formListBox.Items.Count > 0)
            {
                _formListBox.SelectedIndex = 0;
            }
        }

        private void _formListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // _formListBox.Text already holds the newly selected name, so the TextChanged that
            // LoadTempQuery raises saves the loaded text under this form, not the previous one.
            string formName = _formListBox.Text;

            FormTemplate formTemplate = GetFormTemplate(formName);
            PopulateFields(formTemplate);
            // Loading goes through InsertTextIntoQuery with overwrite, so the outgoing form's text
            // becomes the undo state.
            LoadTempQuery(formName);

            if (formTemplate != null)
            {
                _queryTextBox.Enabled = true;
            }
        }

        private void PopulateFields(FormTemplate formTemplate)
        {
            _fieldListBox.Items.Clear();

            if (formTemplate == null)
            {
                return;
            }

            foreach (Field field in formTemplate.Fields)
            {
                _fieldListBox.Items.Add(field.Name);
            }
        }

        private void _fieldListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string formName = _formListBox.Text;
            string fieldName = _fieldListBox.Text;

            Field field = GetField(formName, fieldName);
            PopulateValues(field);
        }

        private void PopulateValues(Field field)
        {
            _valueListBox.Items.Clear();

            if (field == null)
            {
                return;
            }

            foreach (string value in field.Values)
            {
                _valueListBox.Items.Add(value);
            }
        }

        /// <summary>
        /// Linear search that returns the first field with a matching name, or null when either the
        /// form or the field is not found.
        /// </summary>
        private Field GetField(string formName, string fieldName)
        {
            FormTemplate formTemplate = GetFormTemplate(formName);

            if (formTemplate == null)
            {
                return null;
            }

            foreach (Field field in formTemplate.Fields)
            {
                if (field.Name == fieldName)
                {
                    return field;
                }
            }

            return null;
        }

        private FormTemplate GetFormTemplate(string formName)
        {
            foreach (FormTemplate formTemplate in Globals.GlobalDatabaseData.FormTemplates)
            {
                if (formTemplate.FormName == formName)
                {
                    return formTemplate;
                }
            }

            return null;
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            // The dialog stays open while any changed query fails to parse, so the user can
            // correct it.
            if (ValidateQueries() == false)
            {
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private bool ValidateQueries()
        {
            bool queriesValid = true;

            // The loop continues past failures, so each broken query gets its own message box.
            // Queries that equal the template's stored Query are not parsed again.
            foreach (FormTemplate formTemplate in Globals.GlobalDatabaseData.FormTemplates)
            {
                string query = _tempQueries[formTemplate.FormName];

                if (string.Compare(formTemplate.Query, query) != 0)
                {
                    ExpressionParser expressionParser = null;

                    try
                    {
                        expressionParser = new ExpressionParser(query);
                    }
                    catch (Exception e)
                    {
                        queriesValid = false;
                        MessageBox.Show("Error in " + formTemplate.FormName + " query (" + e.Message + ")",
                            "Query Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    // Only a query that parsed is stored, so a failed one is checked again on the
                    // next OK.
                    formTemplate.ExpressionParser = expressionParser;
                    formTemplate.Query = query;
                }
            }

            // False if at least one changed query failed to parse. Queries that parsed are stored
            // even when another one fails.
            return queriesValid;
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _fieldListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            InsertFieldIntoQuery();
        }

        private void _insertFieldButton_Click(object sender, EventArgs e)
        {
            InsertFieldIntoQuery();
        }

        private void InsertFieldIntoQuery()
        {
            InsertTextIntoQuery(_fieldListBox.Text);
        }

        private void _operatorListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            InsertOperatorIntoQuery();
        }

        private void _insertOperatorButton_Click(object sender, EventArgs e)
        {
            InsertOperatorIntoQuery();
        }

        private void InsertOperatorIntoQuery()
        {
            // Operators are padded with spaces so they stay separated from the field and value
            // around them.
            InsertTextIntoQuery(" " + _operatorListBox.Text + " ");
        }

        private void _valueListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            InsertValueIntoQuery();
        }

        private void _insertValueButton_Click(object sender, EventArgs e)
        {
            InsertValueIntoQuery();
        }

        private void InsertValueIntoQuery()
        {
            InsertTextIntoQuery(WrapValueInQuotes(_valueListBox.Text));
        }

        private string WrapValueInQuotes(string value)
        {
            // Only values containing a space are quoted: "New York" becomes 'New York', while
            // "Boston" is left as it is.
            if (value.Contains(" "))
            {
                value = "'" + value + "'";
            }

            return value;
        }

        private void InsertTextIntoQuery(string text)
        {
            InsertTextIntoQuery(text, false);
        }

        private void InsertTextIntoQuery(string text, bool overwrite)
        {
            // Undo state is recorded before every change, so each insert can be reverted on its
            // own.
            _previousQueryText = _queryTextBox.Text;
            _previousQueryPosition = _queryTextBox.SelectionStart;

            if (overwrite == true)
            {
                _queryTextBox.Text = text;
            }
            else
            {
                // The text is inserted at the caret. With "ab|cd" (caret 2) and text "X", the
                // result is "abXcd" and the caret moves to 3, just after the insert.
                _queryTextBox.Text = _queryTextBox.Text.Insert(_queryTextBox.SelectionStart, text);
            }

            // Setting Text above raises TextChanged, which copies the new text into _tempQueries.
            _queryTextBox.SelectionStart = _previousQueryPosition + text.Length;
        }

        private void _insertQueryButton_Click(object sender, EventArgs e)
        {
            // State is captured here because each of the three inserts below overwrites the undo
            // state; restoring it at the end makes one undo revert the whole generated clause.
            string previousQueryText = _queryTextBox.Text;
            int previousQueryPosition = _queryTextBox.SelectionStart;

            // The combined form needs at least two selected values, with a field and an operator
            // also selected; otherwise field, operator and value are inserted one after another.
            if ((_valueListBox.SelectedItems.Count > 1) && (_fieldListBox.SelectedItems.Count > 0)
                && (_operatorListBox.SelectedItems.Count > 0))
            {
                InsertComplexQuery();
            }
            else
            {
                InsertFieldIntoQuery();
                InsertOperatorIntoQuery();
                InsertValueIntoQuery();
            }

            _previousQueryText = previousQueryText;
            _previousQueryPosition = previousQueryPosition;
        }

        private void InsertComplexQuery()
        {
            string operatorValue = "OR";
            string queryText = "";

            // valuesLeft counts down so that OR is placed only between clauses. For field Status,
            // operator = and values A and "B C", the result is "(Status = A) OR (Status = 'B C')".
            int valuesLeft = _valueListBox.SelectedItems.Count;

            foreach (string value in _valueListBox.SelectedItems)
            {
                queryText += "(" + _fieldListBox.Text + " " + _operatorListBox.Text + " " + WrapValueInQuotes(value)
                    + ")";

                if (--valuesLeft > 0)
                {
                    queryText += " " + operatorValue + " ";
                }
            }

            InsertTextIntoQuery(queryText);
        }

        private void _loadQueryToolStripButton_Click(object sender, EventArgs e)
        {
            _openFileDialog.Filter = "Query File|*.txt";
            _openFileDialog.DefaultExt = "txt";
            _openFileDialog.FileName = "query";
            _openFileDialog.Title = "Load Query";

            if (_openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            if (_openFileDialog.FileName == "")
            {
                return;
            }

            // The file's contents replace the whole query of the selected form rather than being
            // inserted at the caret.
            string query = File.ReadAllText(_openFileDialog.FileName);
            InsertTextIntoQuery(query, true);
        }

        private void _saveQueryToolStripButton_Click(object sender, EventArgs e)
        {
            _saveFileDialog.Filter = "Query File|*.txt";
            _saveFileDialog.DefaultExt = "txt";
            _saveFileDialog.FileName = "query";
            _saveFileDialog.Title = "Save Query";

            if (_saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            if (_saveFileDialog.FileName == "")
            {
                return;
            }

            // Only the text of the selected form's query is written, not the queries of other
            // forms.
            File.WriteAllText(_saveFileDialog.FileName, _queryTextBox.Text);
        }

        private void _clearQueryToolStripButton_Click(object sender, EventArgs e)
        {
            ClearQuery();
        }

        private void ClearQuery()
        {
            // The caret position is saved so that undo can restore both the text and where the
            // cursor was.
            _previousQueryText = _queryTextBox.Text;
            _previousQueryPosition = _queryTextBox.SelectionStart;
            _queryTextBox.Text = "";
        }

        private void _undoQueryToolStripButton_Click(object sender, EventArgs e)
        {
            string previousQueryText = _queryTextBox.Text;
            int previousQueryPosition = _queryTextBox.SelectionStart;

            // Current and previous states are swapped, so a second undo restores what the first
            // one reverted.
            _queryTextBox.Text = _previousQueryText;
            _queryTextBox.SelectionStart = _previousQueryPosition;

            _previousQueryText = previousQueryText;
            _previousQueryPosition = previousQueryPosition;
        }

        private void _queryTextBox_TextChanged(object sender, EventArgs e)
        {
            SaveTempQuery(_formListBox.Text);
        }

        private void SaveTempQuery(string formName)
        {
            // Skips saving when no form is selected, which avoids an empty key in _tempQueries.
            if (string.IsNullOrEmpty(formName) == true)
            {
                return;
            }

            // The indexer adds the entry or replaces an existing one, so it does not throw on
            // names that are already present.
            _tempQueries[formName] = _queryTextBox.Text;
        }

        private void LoadTempQuery(string formName)
        {
            if (string.IsNullOrEmpty(formName))
            {
                return;
            }

            // The indexer throws if the name is missing. Names shown in the list come from the
            // same templates that seeded _tempQueries.
            InsertTextIntoQuery(_tempQueries[formName], true);
        }

        private void _andButton_Click(object sender, EventArgs e)
        {
            // Padded with spaces like operators; the parenthesis buttons below insert their
            // character without spaces.
            InsertTextIntoQuery(" AND ");
        }

        private void _orButton_Click(object sender, EventArgs e)
        {
            InsertTextIntoQuery(" OR ");
        }

        private void _leftParenthesisButton_Click(object sender, EventArgs e)
        {
            InsertTextIntoQuery("(");
        }

        private void _rightParenthesisButton_Click(object sender, EventArgs e)
        {
            InsertTextIntoQuery(")");
        }
    }
}
