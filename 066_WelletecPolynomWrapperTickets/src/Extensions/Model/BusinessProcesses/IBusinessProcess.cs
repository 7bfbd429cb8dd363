/*
 * Describes a live business process tied to one ticket. It exposes its definition, context, start
 * and finish events, lanes and items. Path queries return items as lists, and a rebuild can be run
 * for parts of the process.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
public interface IBusinessProcess : IModelObject
{
    IBusinessProcessData Data { get; }
    IBusinessProcessDefinition Definition { get; }
    IBusinessProcessContext Context { get; }
    IStartEvent StartEvent { get; }
    IFinishEvent FinishEvent { get; }
    ITicket Ticket { get; }
    /// <summary>
    /// Nullable and settable, so callers must handle a process that has no current item.
    /// </summary>
    IBusinessProcessItem? CurrentNode { get; set; }
    IModelCollection<ILane> Lanes { get; }
    IModelCollection<IBusinessProcessItem> Items { get; }
    IList<IBusinessProcessItem> GetPath(IBusinessProcessItem startItem, IBusinessProcessItem finishItem);
    IList<IBusinessProcessItem> GetPathToCurrentNode();
    IList<IBusinessProcessItem> GetPathToFinish();
    /// <summary>
    /// The two flags are separate, so the execution part and the approving part can each be rebuilt
    /// without the other.
    /// </summary>
    void RebuildBusinessProcess(bool rebuildExecution, bool rebuildApproving);
    void AddApprovementStage();
    /// <summary>
    /// Both users are nullable, so a lane can change from having no user or to having none.
    /// </summary>
    void OnLaneUserChanged(ILane lane, IUser? oldUser, IUser? newUser);
}
