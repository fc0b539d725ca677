using System;

namespace WelbeVan
{
    class Value
    {
        /// <summary>
        /// Only used when the global index is stored in its own database.
        /// </summary>
        public int FieldId { get; set; }

        public Guid Guid { get; set; }
        public Guid FieldGuid { get; set; }

        public string Text { get; set; }
    }
}
