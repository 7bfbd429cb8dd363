/*
 * A COM-visible dual interface for a table column. Width can be set, while Index and the owning
 * Table are read-only.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("6A6EAA5B-536B-4C47-968F-CCEB8761D8B6"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTableColumn
    {
        [DispId(1)]
        int Width
        {
            get; set;
        }

        [DispId(2)]
        int Index
        {
            get;
        }

        [DispId(3)]
        ISimpleTable Table
        {
            get;
        }

    }
}
