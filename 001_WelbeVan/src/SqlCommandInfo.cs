/*
 * One SQL statement and its named parameters, run in order by ExecuteTransaction.
 */
using System.Collections.Generic;

namespace WelbeVan
{
    internal class SqlCommandInfo
    {
        public string SqlText { get; set; }
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
    }
}
