/*
 * Describes one class inside a substitutions block: its name, a line height, four script sources
 * kept as strings, an unbreakable flag and the ordered list of its attributes. The constructor
 * sets every string to empty and creates the attribute list, which has no setter and so can only
 * be filled in place. Line height stays 0 and IsUnbreakable stays false unless set.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Reports.DataModelsV7
{
    internal class SubstitutionsClass
    {
        public SubstitutionsClass()
        {
            Name = string.Empty;
            BeforeFillScript = string.Empty;
            AfterFillScript = string.Empty;
            BeforeItemFillScript = string.Empty;
            ParseAutoItemsScript = string.Empty;
            Attrs = new List<SubstitutionsClassAttr>();
        }

        public string Name { get; set; } = default!;
        public double LineHeight { get; set; } = default!;
        public string BeforeFillScript { get; set; } = default!;
        public string AfterFillScript { get; set; } = default!;
        public string BeforeItemFillScript { get; set; } = default!;
        public string ParseAutoItemsScript { get; set; } = default!;

        public bool IsUnbreakable { get; set; } = default!;
        /// <summary>
        /// Список атрибутов класса
        /// </summary>
        public List<SubstitutionsClassAttr> Attrs { get; }
    }
}
