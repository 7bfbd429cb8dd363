/*
 * Wraps a stored data record that links a cloned contract realization to the concept and the
 * realization it came from. Each getter obtains a model object for the stored data through the
 * registry's package factories, and each setter stores only the wrapped data, or null. Change
 * notifications from the data arrive by member name and are raised again as property change
 * events, so bound listeners see the three links update.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public class ConceptClonedImpl : ModelObject, IConceptClonedImpl
{
    private readonly IPropertiesModelRegistry _registry;

    public ConceptClonedImpl(IConceptClonedImplData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) :
        base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    public new IConceptClonedImplData Data => (IConceptClonedImplData)base.Data;

    public IContractRealization ClonedImpl
    {
        get => _registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractRealization(Data.ClonedImpl);
        set => Data.ClonedImpl = value?.Data;
    }

    public IConcept OriginConcept
    {
        get => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConcept(Data.OriginConcept);
        set => Data.OriginConcept = value?.Data;
    }

    public IContractRealization OriginImpl
    {
        get => _registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractRealization(Data.OriginImpl);
        set => Data.OriginImpl = value?.Data;
    }

    /// <summary>
    /// Runs the base handling first, then maps the data member name to the matching wrapper
    /// property; names of other members get only the base handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        switch (memberName)
        {
            case nameof(ClonedImpl):
                OnPropertyChanged(nameof(ClonedImpl));
                break;
            case nameof(OriginConcept):
                OnPropertyChanged(nameof(OriginConcept));
                break;
            case nameof(OriginImpl):
                OnPropertyChanged(nameof(OriginImpl));
                break;
        }
    }
}
