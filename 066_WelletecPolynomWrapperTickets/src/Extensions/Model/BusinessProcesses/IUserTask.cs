/*
 * User task node of a process, narrowing Data and Definition to user-task types and listing stored
 * display items, each of which also names its user task.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface IUserTask : IBusinessProcessItem
{
    IUserTaskData Data { get; }
    IUserTaskDefinition Definition { get; }
    IModelCollection<IBusinessProcessDisplayItemStored> BusinessProcessDisplayStoredItems { get; }
}
