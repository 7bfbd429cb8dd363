/*
 * Numbers the sources that can report a pending restart, with zero meaning none.
 */
namespace Welletec.GARVANEX.DCTX.Executers.Windows;

public enum PendingRestartSource
{
    NoRestart = 0,
    ComponentBasedServicing = 1,
    WindowsUpdate = 2,
    PendingFileRenameOperations = 3,
    RenameComputer=4,
    SystemCenterConfigurationManager=5
}
