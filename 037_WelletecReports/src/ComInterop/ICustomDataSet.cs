/*
 * Exposes to COM, as a dual interface, a store of byte arrays keyed by string id, together with
 * the object that owns the store.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Reports.ComInterop
{
    [Guid("72BA8DB2-591F-4E25-8DAB-19F2F7A99B48")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICustomDataSet
    {
        [DispId(1)]
        object Owner { get; }

        [DispId(101)]
        byte[] Get(string id);

        [DispId(102)]
        void Set(string id, byte[] data);
    }
}
