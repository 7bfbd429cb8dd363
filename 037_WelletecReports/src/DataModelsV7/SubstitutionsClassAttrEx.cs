/*
 * Extended data-source settings for a substitution class attribute: three script or filter
 * strings, a level, a printed flag and a list of tuples of string, double and string. The
 * constructor empties the strings and creates the list, which has no setter.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModelsV7
{
    internal class SubstitutionsClassAttrEx
    {
        public SubstitutionsClassAttrEx()
        {
            BeforeFillScript = string.Empty;
            Filter = string.Empty;
            BeforeObjectScript = string.Empty;
            Items = new List<Tuple<string, double, string>>();
        }

        public string BeforeFillScript { get; set; }
        public string Filter { get; set; }
        public string BeforeObjectScript { get; set; }
        public int Level { get; set; } = default!;
        public bool IsPrinted { get; set; } = default!;
        public List<Tuple<string, double, string>> Items { get; }
    }
}
