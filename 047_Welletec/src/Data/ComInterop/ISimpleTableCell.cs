/*
 * A COM-visible dual interface for one table cell: its id, style, value, row and column, span
 * sizes and merge state. Merging is directed by an Edge value. CanMergeWith and CanUnMerge are
 * boolean checks that pair with MergeWith and UnMerge.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("F1A86EA6-1309-4155-B169-0D8306E8ADB5"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTableCell
    {
        [DispId(1)]
        string Id
        {
            get;
        }

        [DispId(2)]
        ISimpleTableCellStyle Style
        {
            get; set;
        }

        [DispId(3)]
        int RowSpan
        {
            get;
        }

        [DispId(4)]
        int ColumnSpan
        {
            get;
        }

        [DispId(5)]
        string Value
        {
            get; set;
        }

        [DispId(6)]
        ISimpleTableRow Row
        {
            get;
        }

        [DispId(7)]
        ISimpleTableColumn Column
        {
            get;
        }

        [DispId(8)]
        bool IsMerged
        {
            get;
        }

        [DispId(101)]
        ISimpleTableCell GetMergingCell();

        /// <summary>
        /// Edge is a COM-visible enum whose values start at 1, so a COM caller passing 0 names no
        /// direction.
        /// </summary>
        [DispId(102)]
        bool CanMergeWith(Edge direction);
        [DispId(103)]
        void MergeWith(Edge direction);
        [DispId(104)]
        bool CanUnMerge();
        [DispId(105)]
        void UnMerge();
    }
}
