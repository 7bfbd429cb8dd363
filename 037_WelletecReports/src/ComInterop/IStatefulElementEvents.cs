/*
 * Defines the state-change callback twice: as an internal .NET delegate and as a dispatch-only COM
 * event interface. Both pass the state from before the change.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Reports.ComInterop
{
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal delegate void StatefulElementStateChangedEventHandler(StatefulElementState oldState);

    [Guid("8FD1B498-DEAD-4072-A81B-D98EFB6FAE62")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IStatefulElementEvents
    {
        /// <summary>
        /// Only the old state is passed, and there is no argument for the new state.
        /// </summary>
        [DispId(101)]
        void OnStateChanged(StatefulElementState oldState);
    }
}
