/*
 * Holds one save of a form, with its ids, guids, author, times and NewField entries; Fields has no
 * setter but starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace WelbeVan
{
    class SaveEvent
    {
        public int Id { get; set; }
        public int FormId { get; set; }

        public Guid Guid { get; set; }
        public Guid FormGuid { get; set; }

        public string Author { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateAdded { get; set; }

        public List<NewField> Fields { get; } = new List<NewField>();
    }
}
