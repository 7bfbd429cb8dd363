/*
 * A COM-visible dual interface for a grid table. It exposes the table's columns, its rows and its
 * named cell styles, a cell lookup by row and column, and serialization in a chosen
 * SerializationFormat.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("E5316723-1C1F-4BB6-BA16-D8A0C226F3A9"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTable
    {
        [DispId(1)]
        ISimpleTableColumnCollection Columns
        {
            get;
        }

        [DispId(2)]
        ISimpleTableRowCollection Rows
        {
            get;
        }

        [DispId(3)]
        ISimpleTableCellStyleCollection Styles
        {
            get;
        }

        /// <summary>
        /// The row index comes first and the column index second; swapping them addresses a
        /// different cell.
        /// </summary>
        [DispId(101)]
        ISimpleTableCell this[
            int rindex, int cindex]
        {
            get;
        }

        [DispId(102)]
        void Deserialize(
            [In, MarshalAs(UnmanagedType.Struct)]
            object data);

        [DispId(203)]
        object Serialize(SerializationFormat format);
    }
}
