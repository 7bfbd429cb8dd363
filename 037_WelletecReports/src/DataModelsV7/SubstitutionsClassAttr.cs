/*
 * One attribute of a substitution class: a name, script source, column width, integer Align value,
 * indentation, line number and a DenyCarry flag, plus an extended data-source object and a text
 * object. The constructor creates both nested objects and empties both strings, so none of them
 * start null.
 */
using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7
{
    internal class SubstitutionsClassAttr
    {
        public SubstitutionsClassAttr()
        {
            Name = string.Empty;
            Script = string.Empty;
            DataSourceEx = new SubstitutionsClassAttrEx();
            Text = new Welletec.Reports.DataModels.Text();
        }

        public string Name { get; set; }
        public double ColumnWidth { get; set; } = default!;
        public int Align { get; set; } = default!;
        public SubstitutionsClassAttrEx DataSourceEx { get; set; }
        public Welletec.Reports.DataModels.Text Text { get; }
        public string Script { get; set; }
        public double Indentation { get; set; }
        public int Line { get; set; }
        public bool DenyCarry { get; set; }
    }
}
