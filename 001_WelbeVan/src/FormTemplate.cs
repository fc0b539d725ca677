/*
 * Describes a custom form's blueprint (identity, revision, storage table, fields and query) and
 * merges another template's fields into its own. MergeFormTemplateFields looks up each source
 * field by exact name through GetField. A matching field gains only the source values it lacks,
 * through CombineFieldValues. An unmatched field is added as the same object, so later merges into
 * it also change that field in the source template.
 */
using System;
using System.Collections.Generic;

namespace WelbeVan
{
    /// <summary>
    /// FormTemplate stores the blueprint of a custom form.
    /// </summary>
    internal class FormTemplate
    {
        #region Members
        #endregion

        #region Properties
        public int Id { get; set; }
        public bool IsNewTemplate { get; set; }
        public Guid Guid { get; set; }
        public int Revision { get; set; }
        public String FormName { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateAdded { get; set; }

        public int DatabaseId { get; set; }
        public string TableName { get; set; }

        /// <summary>
        /// Get-only, so the list object itself can't be replaced, only its contents changed.
        /// </summary>
        public List<FormInstance> FormInstances { get; } = new List<FormInstance>();
        public List<Field> Fields { get; set; } = new List<Field>();
        public string Query { get; set; } = "";

        public ExpressionParser ExpressionParser { get; set; }
        #endregion

        #region Public Functions

        /// <summary>
        /// Merge one FormTemplate's Fields into another FormTemplate's Fields.
        /// Newer database's data takes priority over older database's data.
        /// </summary>
        /// <param name="sourceFormTemplate"></param>
        public void MergeFormTemplateFields(FormTemplate sourceFormTemplate)
        {
            foreach (Field sourceField in sourceFormTemplate.Fields)
            {
                // The lookup is a linear scan with case-sensitive string equality, so "Name" and
                // "name" count as two different fields.
                Field targetField = GetField(sourceField.Name);
                if (targetField != null)
                {
                    // Add new values to this existing field
                    CombineFieldValues(targetField, sourceField);
                }
                else
                {
                    // Add new the field to this FormTemplate
                    Fields.Add(sourceField);
                }
                    
            }
        }

        private void CombineFieldValues(Field targetField, Field sourceField)
        {
            foreach (string sourceFieldValue in sourceField.Values)
            {
                // Keeps values unique and in order: target ["A","B"] merged with source ["B","C"]
                // becomes ["A","B","C"].
                if (!targetField.Values.Contains(sourceFieldValue))
                {
                    targetField.Values.Add(sourceFieldValue);
                }
            }
        }

        /// <summary>
        /// Returns the first field with that name, or null when none matches.
        /// </summary>
        private Field GetField(string fieldName)
        {
            foreach (Field field in Fields)
            {
                if (field.Name == fieldName)
                {
                    return field;
                }
            }

            return null;
        }

        #endregion
    }
}
