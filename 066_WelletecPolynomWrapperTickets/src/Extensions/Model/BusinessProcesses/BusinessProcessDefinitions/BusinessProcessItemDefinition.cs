/*
 * Wraps a stored item-definition data object as a model object and exposes its links to
 * neighbouring items, its lane and its option flags. Each property reads through to the data
 * object on access. The next and previous node collections are built lazily by the registry's
 * members factory and cached in weak-reference fields passed by ref. The lane wrapper is made by
 * the tickets model factory on every read.
 */
using System;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public abstract class BusinessProcessItemDefinition : ModelObject, IBusinessProcessItemDefinition
  {
    protected readonly ITicketsModelRegistry Registry;
    private WeakReference<IStoredCollectionMember<IBusinessProcessItemDefinition>> _nextNodesMember;
    private WeakReference<IStoredCollectionMember<IBusinessProcessItemDefinition>> _prevNodesMember;

    protected BusinessProcessItemDefinition(
      IBusinessProcessItemDefinitionData data,
      ISubscriptionsManager subscriptionsManager,
      ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
      Registry = registry;
    }
    public IBusinessProcessItemDefinitionData Data => (IBusinessProcessItemDefinitionData)base.Data;
    public IModelCollection<IBusinessProcessItemDefinition> NextNodes => Registry.MembersFactory.EnsureStoredCollectionMember(ref _nextNodesMember, Data.NextNodes, this, nameof(NextNodes)).Collection;
    public IModelCollection<IBusinessProcessItemDefinition> PrevNodes => Registry.MembersFactory.EnsureStoredCollectionMember(ref _prevNodesMember, Data.PrevNodes, this, nameof(PrevNodes)).Collection;
    /// <summary>
    /// A new lane wrapper is requested from the factory on each read; nothing is cached here.
    /// </summary>
    public ILaneDefinition Lane => Registry.TicketsModelFactory.CreateLaneDefinition(Data.Lane);
    public void AddToNextNodes(IBusinessProcessItemDefinition item)
    {
      // A null item is ignored silently instead of reaching the data layer.
      if (item == null)
        return;
      // The link is made on the data objects, not on the NextNodes wrapper collection.
      Data.EnsureRoleNextNodes(item.Data);
    }
    public BusinessProcessItemDefinitionOptions Options => Data.Options;
  }
}
