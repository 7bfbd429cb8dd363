/*
 * A COM-visible dual interface for a table's rows. It offers positional access, membership and
 * IndexOf. Inserting and removing by index each pair with a CanInsert or CanRemove check.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("E40D2A80-6C54-495D-9443-37CCA00309B8"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTableRowCollection
    {
        /// <summary>
        /// Here Table has DispId 1 and Count has DispId 2, the reverse of the column collection, so
        /// late-bound callers must not assume the numbers match.
        /// </summary>
        [DispId(1)]
        ISimpleTable Table
        {
            get;
        }

        [DispId(2)]
        int Count
        {
            get;
        }

        [DispId(101)]
        ISimpleTableRow this[int index]
        {
            get;
        }

        [DispId(102)]
        bool Contains(ISimpleTableRow row);
        [DispId(103)]
        int IndexOf(ISimpleTableRow row);
        [DispId(104)]
        bool CanInsert(int index);
        [DispId(105)]
        ISimpleTableRow Insert(int index);
        [DispId(106)]
        bool CanRemove(int index);
        [DispId(107)]
        bool Remove(int index);
    }
}
