/*
 * Writes values computed from changing-page objects into blank rows of marked tables on a report
 * page. The changing pages are looked up once when the filler is built. Fill(Page) then keeps the
 * pages whose page_id matches the page's PageEssentialsId and gathers the blank rows of tables
 * marked ChangeBlock in index order, each turned to reading orientation. It keeps only as many
 * trailing pages as there are rows, and evaluates one OCL expression per column for each page into
 * a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.ComplexValues;

namespace Welletec.Reports.Builder
{
    internal class ChangeBlocksFiller
    {
        private readonly ReportBuilder _ReportBuilder;
        /// <summary>
        /// The expression for column c of a row is at position c; blank entries leave that column
        /// untouched, and entries past the row's width are ignored.
        /// </summary>
        private readonly string[] _ChangeBlockOclCollection;
        private readonly IReadOnlyList<ProcessableObject> _ChangingPages;

        public ChangeBlocksFiller(ReportBuilder reportBuilder, string[] changeBlockOclCollection)
        {
            _ReportBuilder = reportBuilder;
            _ChangeBlockOclCollection = changeBlockOclCollection;
            // Looked up once here, so objects added to the tree afterwards are not seen by Fill.
            _ChangingPages = _ReportBuilder.DataSource.ObjectsTree.FindInstancesOf("changing_page");
        }

        public void Fill(Page page)
        {
            if (!_ChangeBlockOclCollection.Any() || !_ChangingPages.Any())
                return;

            List<ProcessableObject> orderedChangingPages = GetOrderedChangingPages(page);
            if (!orderedChangingPages.Any())
                return;

            List<List<TableCell>> rowsForWriting = GetRowsForWriting(page);

            if (!rowsForWriting.Any())
                return;

            // Drops pages from the front, so with 5 pages and 3 rows only the last 3 pages are
            // written.
            while (rowsForWriting.Count < orderedChangingPages.Count)
                orderedChangingPages.RemoveAt(0);

            Fill(rowsForWriting, orderedChangingPages);
        }
        
        /// <summary>
        /// Returns the fully blank rows of all marked tables, table by table in ascending marker
        /// index, with each table's cells first reoriented by their common text angle.
        /// </summary>
        private static List<List<TableCell>> GetRowsForWriting(Page page)
        {
            List<List<TableCell>> result = new();

            Dictionary<int, Table> tables = new();
            foreach (Table table in page.MarkableEntities.OfType<Table>())
            {
                string marker = table.Markers.FirstOrDefault(item => item.StartsWith("ChangeBlock"));

                // The character right after the prefix is skipped as a separator, so
                // "ChangeBlock_2" gives index 2; when two tables share an index, the first one
                // found is kept.
                if (marker != null && marker.Length > "ChangeBlock".Length && int.TryParse(marker[("ChangeBlock".Length + 1)..], out int changeBlockIndex) && !tables.ContainsKey(changeBlockIndex))
                {
                    tables[changeBlockIndex] = table;
                }
            }

            List<Table> orderedTables = tables.OrderBy(item => item.Key).Select(item => item.Value).ToList();

            if (!orderedTables.Any())
                return result;

            foreach (Table table in orderedTables)
            {
                // Rows are collected bottom to top; for angle 0, or any angle not listed in the
                // switch, this stays the final order.
                List<List<TableCell>> cellsRow = [];

                //перевернуть
                for (int row = table.Rows.Count - 1; row >= 0; row--)
                {
                    List<TableCell> cellRow = [];
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        cellRow.Add(table[row,col]);
                    }
                    cellsRow.Add(cellRow);
                }

                List<double> angles = cellsRow.SelectMany(item => item).Select(item => item.Text.Angle).Distinct().ToList();
                // A table whose cells disagree on text angle is skipped entirely.
                if (angles.Count > 1)
                    continue;

                double angle = angles[0];
                
                switch (angle)
                {
                    case 90 or -270:
                        foreach (List<TableCell> row in cellsRow)
                        {
                            row.Reverse();
                        }
                        cellsRow = Transpose(cellsRow);
                        break;
                    case 180 or -180:
                        cellsRow.Reverse();
                        foreach (List<TableCell> row in cellsRow)
                        {
                            row.Reverse();
                        }
                        break;
                    case 270 or -90:
                        cellsRow = Transpose(cellsRow);

                        foreach (List<TableCell> row in cellsRow)
                        {
                            row.Reverse();
                        }
                        break;
                }

                // Only rows with no text and no image in any cell remain writable.
                cellsRow.RemoveAll(row => row.Any(item => !item.Text.IsEmpty || !item.Image.IsEmpty));
                result.AddRange(cellsRow);
            }
            return result;
        }

        /// <summary>
        /// Item j of every row goes into new row j; ragged input gives shorter rows for the
        /// trailing columns.
        /// </summary>
        private static List<List<TableCell>> Transpose(IEnumerable<List<TableCell>> source) 
            => source.SelectMany((inner, i) => inner.Select((item, j) => new { item, j }))
                .GroupBy(i => i.j, i => i.item)
                .Select(g => g.ToList())
                .ToList();

        /// <summary>
        /// Pages are taken from the front of changingPages, which is emptied as it goes.
        /// </summary>
        private void Fill(IReadOnlyList<List<TableCell>> rows, ICollection<ProcessableObject> changingPages)
        {
            int row = 0;

            while (changingPages.Any() && row < rows.Count)
            {
                List<TableCell> currentRow = rows[row];
                ProcessableObject page = changingPages.First();
                
                changingPages.Remove(page);
                
                for (int c = 0; c < _ChangeBlockOclCollection.Length; c++)
                {
                    if (c >= currentRow.Count)
                        break;

                    string ocl = _ChangeBlockOclCollection[c];
                    if (!string.IsNullOrWhiteSpace(ocl))
                    {
                        try
                        {
                            currentRow[c].Text.Value = _ReportBuilder.OclEngine.GetStringByOcl(ocl, page);
                        }
                        catch (Exception ex)
                        {
                            // A failing expression is logged and leaves that cell as it was, while
                            // the remaining columns still run.
                            _ReportBuilder.Logger.Warn(ex.Message);
                        }
                    }
                }

                // If every cell stays blank, the row is not used up, so the next page is written
                // into the same row.
                if (currentRow.Any(item => !string.IsNullOrWhiteSpace(item.Text.Value)))
                    row++;
                
            }
        }

        /// <summary>
        /// Keeps tree order and excludes pages whose page_id or page_status holds another value
        /// type, as well as those with status 3.
        /// </summary>
        private List<ProcessableObject> GetOrderedChangingPages(Page page)
        {
            var pageEssentialsId = page.Attributes["PageEssentialsId"].Value as string;
            
            return _ChangingPages.Where(obj =>
                obj.Attributes["page_id"].Value is StringValue value &&
                value.Value == pageEssentialsId &&
                obj.Attributes["page_status"].Value is IntegerValue status &&
                status.Value != 3).ToList();
        }
    }
}
