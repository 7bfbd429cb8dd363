/*
 * A COM-visible dual interface for one named attribute of an ISimpleObject. The name and owner are
 * read-only, while Value can also be set through COM.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("79E3918B-8652-412C-8CC1-54F00C2A1C00"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleObjectAttribute
    {
        [DispId(1)]
        string Name
        {
            get;
        }

        [DispId(2)]
        ISimpleObject Owner
        {
            get;
        }

        [DispId(3)]
        string Value
        {
            get; set;
        }
    
    }
}
