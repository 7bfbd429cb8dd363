/*
 * Base shape of every node in a process: its data and definition, the owning process and lane, and
 * the outgoing nodes that AddNextNode and RemoveNextNode edit.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface IBusinessProcessItem : IModelObject
{
    IBusinessProcessItemData Data { get; }
    IBusinessProcessItemDefinition Definition { get; }

    IBusinessProcess BusinessProcess { get; }
    ILane Lane { get; }
    IModelCollection<IBusinessProcessItem> NextNodes { get; }
    void AddNextNode(IBusinessProcessItem nextNode);
    void RemoveNextNode(IBusinessProcessItem nextNode);
    /// <summary>
    /// Commands that lead into this item, returned as a plain IList.
    /// </summary>
    IList<IBusinessProcessCommand> InputCommands { get; }
}
