/*
 * A COM-visible dual interface for a table's named cell styles, reachable by position or by name.
 * Add takes only a name and returns the new style. Contains, IndexOf and Remove each come in a
 * by-name form and a by-instance form.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("7CE824E8-569E-4E74-8E8C-DE197019ED31"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTableCellStyleCollection
    {
        [DispId(1)]
        int Count
        {
            get;
        }

        [DispId(2)]
        ISimpleTable Table
        {
            get;
        }

        [DispId(101)]
        ISimpleTableCellStyle this[int index]
        {
            get;
        }

        [DispId(102)]
        ISimpleTableCellStyle this[string name]
        {
            get;
        }

        [DispId(103)]
        ISimpleTableCellStyle Add(
            string name);

        [DispId(104)]
        bool Contains(string name);

        [DispId(105)]
        bool Contains(ISimpleTableCellStyle style);

        /// <summary>
        /// IndexOf returns an int position, which pairs with the positional indexer at DispId 101.
        /// </summary>
        [DispId(106)]
        int IndexOf(string name);

        [DispId(107)]
        int IndexOf(ISimpleTableCellStyle style);

        [DispId(108)]
        bool Remove(string name);

        [DispId(109)]
        bool Remove(ISimpleTableCellStyle style);
    }
}
