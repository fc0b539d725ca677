using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telranor.Forms
{
    /// <summary>
    /// A form as an HL7 v2.5 observation message: MSH, an OBR naming the form, and one text OBX per
    /// field with its current value.
    /// </summary>
    internal static class Hl7Message
    {
        public static string Create(FormInfo formInfo, DateTime time)
        {
            string timestamp = time.ToString("yyyyMMddHHmmss");
            StringBuilder message = new StringBuilder();
            message.Append("MSH|^~\\&|FormViewer||||" + timestamp + "||ORU^R01|" + Escape(formInfo.Data.Guid.ToString()) + "|P|2.5\r");
            message.Append("OBR|1|" + Escape(formInfo.Data.Guid.ToString()) + "||^" + Escape(formInfo.Template.FormName) + "|||" + timestamp + "\r");

            Dictionary<string, string> values = formInfo.GetCurrentValues();
            int index = 1;
            foreach (string fieldName in formInfo.GetFieldNames())
            {
                values.TryGetValue(fieldName, out string value);
                message.Append("OBX|" + index++ + "|TX|^" + Escape(fieldName) + "||" + string.Join("~", (value ?? "").Split('|').Select(Escape)) + "||||||F\r");
            }

            return message.ToString();
        }

        /// <summary>
        /// HL7's escape sequences for its own delimiters.
        /// </summary>
        private static string Escape(string text)
        {
            return (text ?? "").Replace("\\", "\\E\\").Replace("|", "\\F\\").Replace("^", "\\S\\").Replace("~", "\\R\\").Replace("&", "\\T\\");
        }
    }
}
