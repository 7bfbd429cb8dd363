/*
 * Models a table page element: one double per column and one per row, cells as a list of lists,
 * and a get-only marker list.
 */
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    internal class Table : PageElement
    {
        public Table()
        {
            Columns = [];
            Rows = [];
            Cells = [];
            Markers = [];
        }

        public List<double> Columns { get; set; }
        public List<double> Rows { get; set; }
        public List<List<TableCell>> Cells { get; set; }
        public List<string> Markers { get; }
    }
}
