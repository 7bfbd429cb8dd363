/*
 * Wraps a lane definition's data object as a model object. A lane belongs to a business process
 * definition and holds process items. Type, nature and permissions are read straight from the
 * data. The owning process is made by the tickets model factory on each read, and the items
 * collection is created lazily by the members factory and cached in a weak-reference field.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public class LaneDefinition : ModelObject, ILaneDefinition
  {
    private readonly ITicketsModelRegistry _registry;
    private WeakReference<IStoredCollectionMember<IBusinessProcessItemDefinition>> _businessProcessItems;

    /// <summary>
    /// Static display strings for lane natures, taken from string resources; Nature is a free
    /// string from the data and is not checked against them.
    /// </summary>
    public static string NatureInitiation => StringResources.BusinessProcessDefinitionDevelopment;
    public static string NatureExecution => StringResources.BusinessProcessDefinitionPerfomance;
    public static string NatureApproving => StringResources.BusinessProcessDefinitionAgreement;
    public static string NatureFinish => StringResources.BusinessProcessDefinitionCompletion;
    public LaneDefinition(
      ILaneDefinitionData data,
      ISubscriptionsManager subscriptionsManager,
      ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
      _registry = registry;
    }
    public ILaneDefinitionData Data => (ILaneDefinitionData)base.Data;
    public LaneDefinitionType LaneDefinitionType => Data.LaneDefinitionType;
    public IBusinessProcessDefinition BusinessProcess => _registry.TicketsModelFactory.CreateBusinessProcessDefinition(Data.BusinessProcess);
    public string Nature => Data.Nature;
    /// <summary>
    /// The field is passed by ref so the factory can store the member it creates or reuses; the
    /// collection comes from that member.
    /// </summary>
    public IModelCollection<IBusinessProcessItemDefinition> BusinessProcessItems => _registry.MembersFactory.EnsureStoredCollectionMember(ref _businessProcessItems, Data.BusinessProcessItems, this, nameof(BusinessProcessItems)).Collection;
    public LanePermissions Permissions => Data.Permissions;
  }
}
