using System;
using System.Collections.Generic;

namespace WelbeVan
{
    /// <summary>
    /// FormInstance stored a completed instance of any custom form completed in the database.
    /// </summary>
    internal class FormInstance
    {
        #region Members
        #endregion

        #region Properties
        /// <summary>
        /// Id and TemplateId are row ids within one database; the Guid properties identify the form
        /// and its template across databases.
        /// </summary>
        public int Id { get; set; }
        public int TemplateId { get; set; }
        public Guid Guid { get; set; }
        public Guid TemplateGuid { get; set; }
        public int TemplateRevision { get; set; }

        public DateTime DateAdded { get; set; }

        /// <summary>
        /// The list is created empty and cannot be replaced, only filled.
        /// </summary>
        public List<SaveEvent> SaveEvents { get; } = new List<SaveEvent>();
        #endregion

        #region Public Functions
        #endregion
    }
}
