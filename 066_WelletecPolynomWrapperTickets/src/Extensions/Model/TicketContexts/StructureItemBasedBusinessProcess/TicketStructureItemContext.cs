/*
 * Binds a ticket to a structure item and the business process built on it. The derived values form
 * a chain: StructureItem leads to Storage, which the registry supplies, and Storage feeds
 * CanEditBusinessProcess, ExecutorsContainer and ApproversContainers. Each of these is a
 * calculated member that is created on first read. Each is given a calculation function and a
 * function listing the publishers it depends on. SetStructureItem validates the new item, writes
 * it to the data and then rebuilds the business process.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

public class TicketStructureItemContext : ModelObject, ITicketStructureItemContext
{
    private readonly ITicketsModelRegistry _registry;
    private ICalculatedMember<bool>? _canEditBusinessProcess;
    private ICalculatedMember<ITicketStructureItemContextStorage> _storageMember;
    private ICalculatedMember<IAccountableSecurityElementsContainer> _executorsContainerMember;
    /// <summary>
    /// This field is passed by ref to EnsureCalculatedCollectionMember, which fills it or reuses
    /// what it holds.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IAccountableSecurityElementsContainer>> _approversContainersMember;

    public TicketStructureItemContext(ITicketStructureItemContextData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) :
        base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    public ITicketStructureItemContextData Data => (ITicketStructureItemContextData)base.Data;

    #region ITicketStructureItemContext

    /// <summary>
    /// The ??= creates the member once, and later reads reuse it to return Value.
    /// </summary>
    public bool CanEditBusinessProcess =>
        (_canEditBusinessProcess ??= _registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(this,
            CalculateCanEditBusinessProcess, nameof(CanEditBusinessProcess),
            GetPublishersCanEditBusinessProcess)).Value;

    private bool CalculateCanEditBusinessProcess()
    {
        // Without a storage, for example when no structure item is set, the result is false.
        return Storage?.CanEditBusinessProcess ?? false;
    }

    private IList<IPublisher> GetPublishersCanEditBusinessProcess()
    {
        // Storage is always a dependency, so a change of storage is seen even when the list below
        // is short.
        var result = new List<IPublisher>
        {
            new MemberProxy(this, nameof(Storage)),
        };

        // The storage's own flag is added only when a storage exists at the time the list is
        // built.
        if (Storage != null)
        {
            result.Add(new MemberProxy(Storage, nameof(ITicketStructureItemContextStorage.CanEditBusinessProcess)));
        }

        return result;
    }

    #endregion

    public IStructureItem? StructureItem
    {
        get => _registry.GetStructureItem(Data.StructureItem);
        // The data stores the item's data object, or null when the item is null.
        private set => Data.StructureItem = value?.Data;
    }
    public IBusinessProcess BusinessProcess =>
        _registry.TicketsModelFactory.CreateBusinessProcess(Data.BusinessProcess);
    
    public void SetStructureItem(IStructureItem? value, bool rebuildExecution, bool rebuildApproving)
    {
        // The check runs before the assignment, so an item it rejects is never written to the
        // data.
        TicketStructureItemContextStorage.CheckStructureItemIsCorrectForStructureItemBasedBusinessProcess(value);
        
        StructureItem = value;
        // The rebuild runs after the assignment so that it works from the new item, and the two
        // flags are passed through unchanged.
        BusinessProcess.RebuildBusinessProcess(rebuildExecution, rebuildApproving);
    }

    IBusinessProcessUsersSourceData IBusinessProcessContext.Data => Data;

    #region Storage

    private ITicketStructureItemContextStorage? Storage =>
        (_storageMember ??= _registry.MembersFactory.CreateCalculatedMember(this, CalculateStorage,
            nameof(Storage), SubscribeStorage)).Value;

    private ITicketStructureItemContextStorage? CalculateStorage()
    {
        return _registry.EnsureTicketAccountableUsersInfoStorage(StructureItem);
    }

    /// <summary>
    /// Storage depends on StructureItem alone.
    /// </summary>
    private IList<IPublisher> SubscribeStorage()
    {
        return new List<IPublisher>
        {
            new MemberProxy(this, nameof(StructureItem))
        };
    }

    #endregion

    #region ExecutorsContainer

    public IAccountableSecurityElementsContainer? ExecutorsContainer =>
        (_executorsContainerMember ??= _registry.PropertiesModelRegistry.CommonModelRegistry.MembersFactory
            .CreateCalculatedMember(this, CalculateExecutorsContainer, nameof(ExecutorsContainer),
                SubscribeExecutorsContainer)).Value;

    private IAccountableSecurityElementsContainer? CalculateExecutorsContainer()
    {
        // The cast to the owner interface reaches Container; a null storage yields a null
        // container.
        return ((IAccountableSecurityElementsContainerOwner?)Storage)?.Container;
    }

    private IList<IPublisher> SubscribeExecutorsContainer()
    {
        var result = new List<IPublisher>()
        {
            new MemberProxy(this, nameof(Storage))
        };

        if (Storage != null)
        {
            result.Add(new MemberProxy(Storage,
                nameof(IAccountableSecurityElementsContainerOwner.Container)));
        }

        return result;
    }

    #endregion
    
    #region ApproversContainers

    public IModelCollection<IAccountableSecurityElementsContainer> ApproversContainers =>
        _registry.PropertiesModelRegistry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(
            ref _approversContainersMember, this, CalculateApproversContainers, SubscribeApproversContainers,
            nameof(ApproversContainers)).Collection;

    /// <summary>
    /// With no storage the result is null, not an empty sequence.
    /// </summary>
    private IEnumerable<IAccountableSecurityElementsContainer>? CalculateApproversContainers()
    {
        var storage = Storage;
        if (storage == null) return null;
        // Select is lazy, so stages are projected to their containers only when the result is
        // enumerated.
        return storage.ApprovementStages.Select(stage =>
        {
            return ((IAccountableSecurityElementsContainerOwner)stage).Container;
        });
    }

    private IList<IPublisher> SubscribeApproversContainers()
    {
        var result = new List<IPublisher>()
        {
            new MemberProxy(this, nameof(Storage))
        };

        if (Storage != null)
        {
            // The stage collection itself is added as a publisher, so changes to the collection
            // count as a dependency.
            result.Add((IPublisher)Storage.ApprovementStages);
        }

        return result;
    }

    #endregion


    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        // Only StructureItem is re-raised as a property change.
        if (memberName == nameof(StructureItem))
        {
            OnPropertyChanged(nameof(StructureItem));
        }
    }
}
