/*
 * Wraps stored approvement-stage data as a model object. Name reads and writes go straight through
 * to the data, and a Name member change is re-raised as a property change. Container builds a
 * security-container wrapper from the data on each read. Delete is handed to the data. The right
 * is taken from the tickets manager's data, with a change subscription set up on the first
 * calculation.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

public class ApprovementStageStored : ModelObject, IApprovementStageStored
{
    private readonly ITicketsModelRegistry _registry;
    private ModelObjectRightChangedEventProvider? _rightChangedEventProvider;

    public ApprovementStageStored(IApprovementStageData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) :
        base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    #region IAbleToHaveChangeableName impl

    public string? Name
    {
        get => Data.Name;
        set => Data.Name = value;
    }

    #endregion

    /// <summary>
    /// The cast holds because the constructor only accepts IApprovementStageData, so base.Data is
    /// always that type.
    /// </summary>
    public IApprovementStageData Data => (IApprovementStageData)base.Data;
    IAccountableSecurityElementsContainerOwnerData IAccountableSecurityElementsContainerOwnerStored.Data => Data;

    /// <summary>
    /// Nothing is cached here: each read asks the factory again with the current Data.Container.
    /// </summary>
    public IAccountableSecurityElementsContainerStored Container =>
        _registry.TicketsModelFactory.CreateAccountableSecurityElementsContainerStored(Data.Container);

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        // Only Name is re-raised as a property change; every other member name gets only the base
        // handling.
        if (memberName == nameof(Name))
        {
            OnPropertyChanged(nameof(Name));
        }
    }

    #region IAbleToDie impl

    public void Delete()
    {
        Data.PrivateDelete();
    }

    #endregion

    #region IObjectWithCalculatableRight impl

    /// <summary>
    /// The stage's own data is never consulted, so the right always equals the tickets manager's
    /// right. The provider is created on the first call only, so repeated calls add no further
    /// subscriptions. It stays bound to the manager data read at that first call.
    /// </summary>
    public Right? CalculateRight()
    {
        ITicketsManager manager = _registry.TicketsManager;

        if (_rightChangedEventProvider == null)
        {
            _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
            _rightChangedEventProvider.SubscribeFor(manager.Data);
        }

        return manager.Data.Right;
    }

    #endregion
}
