/*
 * Holds one field of a save event, with its ids, guids, name and list of Value entries, and
 * converts it to the older Field shape or to strings. ToLegacyField copies each value's text into
 * a new list. GetValuesAsString joins the texts with '|', the separator ExpressionParser splits
 * field entries on.
 */
using System;
using System.Collections.Generic;

namespace WelbeVan
{
    class NewField
    {
        public int Id { get; set; }
        public int SaveEventId { get; set; }

        public Guid Guid { get; set; }
        public Guid SaveEventGuid { get; set; }

        public string Name { get; set; }
        public List<Value> Values { get; } = new List<Value>();

        /// <summary>
        /// For legacy usage until re-factor is complete
        /// </summary>
        /// <returns></returns>
        public Field ToLegacyField()
        {
            var legacyField = new Field
            {
                Name = Name,
                Values = GetLegacyValues()
            };

            return legacyField;
        }

        public List<string> GetLegacyValues()
        {
            var values = new List<string>();

            foreach (var value in Values)
            {
                values.Add(value.Text);
            }

            return values;
        }

        /// <summary>
        /// Example: values a, b and c give "a|b|c", a single value gives its text alone, and no
        /// values give "".
        /// </summary>
        public string GetValuesAsString()
        {
            var result = "";

            for (int i = 0; i < Values.Count; i++)
            {
                result += Values[i].Text;
                if (i < Values.Count - 1)
                    result += "|";
            }

            return result;
        }

        public string GetFirstValue()
        {
            if (Values.Count > 0)
                return Values[0].Text;

            return "";
        }
    }
}
