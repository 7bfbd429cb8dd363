/*
 * Data contract for one item of a running business process, holding its process, lane, definition
 * and links to the next and previous items. Each link is a link object kept in one of the two
 * NextNodesToPrevNodes collections. The Ensure, Get and Remove role methods manage a link per
 * neighbour item, so the plain NextNodes and PrevNodes collections list the neighbours themselves.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public interface IBusinessProcessItemData : ICoreObject
  {
    IBusinessProcessData BusinessProcess { get; set; }
    ICoreObjectWrapperCollection<IBusinessProcessItemNextNodesToPrevNodesData> BusinessProcessItemNextNodesToPrevNodesData_NextNodes { get; }
    ICoreObjectWrapperCollection<IBusinessProcessItemNextNodesToPrevNodesData> BusinessProcessItemNextNodesToPrevNodesData_PrevNodes { get; }
    /// <summary>
    /// Kept apart from BusinessProcess, so an item's own process and the process it is current node
    /// of are separate settable references.
    /// </summary>
    IBusinessProcessData CurrentNodeBusinessProcess { get; set; }
    IBusinessProcessItemDefinitionData Definition { get; set; }
    ILaneData Lane { get; set; }
    ICoreObjectWrapperCollection<IBusinessProcessItemData> NextNodes { get; }
    IBusinessProcessItemNextNodesToPrevNodesData EnsureRoleNextNodes(IBusinessProcessItemData obj);
    IBusinessProcessItemNextNodesToPrevNodesData GetRoleNextNodes(IBusinessProcessItemData obj);
    /// <summary>
    /// The Remove role methods return a bool instead of throwing, so callers can tell whether a
    /// link existed.
    /// </summary>
    bool RemoveRoleNextNodes(IBusinessProcessItemData obj);
    ICoreObjectWrapperCollection<IBusinessProcessItemData> PrevNodes { get; }
    IBusinessProcessItemNextNodesToPrevNodesData EnsureRolePrevNodes(IBusinessProcessItemData obj);
    IBusinessProcessItemNextNodesToPrevNodesData GetRolePrevNodes(IBusinessProcessItemData obj);
    bool RemoveRolePrevNodes(IBusinessProcessItemData obj);
  }
}
