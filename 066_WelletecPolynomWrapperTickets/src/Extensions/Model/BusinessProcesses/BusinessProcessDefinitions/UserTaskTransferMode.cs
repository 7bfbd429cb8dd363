/*
 * Lists the user-task transfer modes, stored as uint: none, push or pull.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public enum UserTaskTransferMode : uint
    {
        None = 0,
        Push = 1,
        Pull = 2
    }
}
