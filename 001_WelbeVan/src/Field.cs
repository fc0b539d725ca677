/*
 * Holds a field name and its values as strings; Values starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace WelbeVan
{
    class Field
    {
        private string _name;
        public string Name 
        {
            get { return _name; }
			set { _name = value; }
        }

        public List<string> Values
        {
            get { return _values; }
			set { _values = value; }
        }
        private List<string> _values = new List<string>();
    }
}
