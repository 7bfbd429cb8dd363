/*
 * Data contract for a container of security elements with a single owner. Elements are added,
 * looked up and removed through role methods that return link objects, and those link objects are
 * also listed in their own collection.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public interface IAccountableSecurityElementsContainerData : ICoreObject
  {
    IAccountableSecurityElementsContainerOwnerData ContainerOwner { get; set; }
    ICoreObjectWrapperCollection<ISecurityElementData> SecurityElements { get; }
    ISecurityElementsToContainerData EnsureRoleSecurityElements(ISecurityElementData obj);

    ISecurityElementsToContainerData GetRoleSecurityElements(ISecurityElementData obj);

    /// <summary>
    /// Returns a bool instead of throwing, so callers can tell whether a link was removed.
    /// </summary>
    bool RemoveRoleSecurityElements(ISecurityElementData obj);
    ICoreObjectWrapperCollection<ISecurityElementsToContainerData> SecurityElementsToContainerData { get; }
  }
}
