/*
 * A COM-visible dual interface for a table row, exposing only its read-only position and its
 * owning table.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("F93B9D42-AE6C-47E8-8443-740A046222A3"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTableRow
    {
        [DispId(1)]
        int Index
        {
            get;
        }

        [DispId(2)]
        ISimpleTable Table
        {
            get;
        }
    }
}
