/*
 * Exposes to COM, as a dual interface, the current StatefulElementState of an element so that
 * callers can read it.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Reports.ComInterop
{
    [Guid("C084099A-81B2-4480-A423-2CB53234DAA0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IStatefulElement
    {
        [DispId(1)]
        StatefulElementState State { get; }
    }
}
