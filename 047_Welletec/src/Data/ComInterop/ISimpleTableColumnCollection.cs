/*
 * A COM-visible dual interface for a table's columns, addressed by position only. Insert and
 * Remove each take an index and pair with a boolean CanInsert or CanRemove check. Remove itself
 * also returns a bool.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("75A5F508-9EB3-49C6-9766-C5A5591C6CEF"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTableColumnCollection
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
        ISimpleTableColumn this[int index]
        {
            get;
        }

        [DispId(102)]
        bool CanInsert(int index);

        [DispId(103)]
        bool CanRemove(int index);

        [DispId(104)]
        bool Contains(ISimpleTableColumn col);

        [DispId(105)]
        int IndexOf(ISimpleTableColumn col);

        /// <summary>
        /// Insert takes only an index and returns the column; there is no member for adding an
        /// existing column object.
        /// </summary>
        [DispId(106)]
        ISimpleTableColumn Insert(int index);

        [DispId(107)]
        bool Remove(int index);
    }
}
