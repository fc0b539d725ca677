/*
 * An EventItem subtype for a form whose constructor sets Type to Form; CsvExporter writes Name,
 * escaped, into the Form Name column, and Fields starts as an empty dictionary rather than null.
 */
using System;
using System.Collections.Generic;

namespace WelbeVan
{
    class FormEvent : EventItem
    {
        private int _id;
        private string _name;
        private Dictionary<string, string> _fields = new Dictionary<string, string>();

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Dictionary<string, string> Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }

        public FormEvent()
        {
            Type = EventType.Form;
        }
    }
}
