/*
 * Declares the members a contract realization exposes: its data record, the contract it refers to,
 * two collections of related realizations, options, and a settable conceptual property owner. It
 * also exposes a settable OwnPropertyValues flag beside a read-only OwnPropertyValuesEnabled flag.
 * Each of the two collections is paired with Ensure, Get and Remove methods that take another
 * realization.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

public interface IContractRealization : IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable, IAbleToDie, IDeleteable, IObjectWithCalculatableRight
{
    IContractRealizationData Data { get; }

    bool OwnPropertyValues { get; set; }

    bool OwnPropertyValuesEnabled { get; }

    IContract Contract { get; }

    IModelCollection<IContractRealization> ClonedImpl { get; }

    IModelCollection<IContractRealization> OriginImpl { get; }

    ConceptImplementationOptions Options { get; set; }

    IPropertyOwner Conceptual { get; set; }

    bool HasOwnPropertyValues();

    void ChangeOwnPropertyValues();

    /// <summary>
    /// The Ensure and Get methods for both ClonedImpl and OriginImpl return the same
    /// IConceptClonedImpl link type.
    /// </summary>
    IConceptClonedImpl EnsureRoleClonedImpl(IContractRealization obj);

    IConceptClonedImpl GetRoleClonedImpl(IContractRealization obj);

    bool RemoveRoleClonedImpl(IContractRealization obj);

    IConceptClonedImpl EnsureRoleOriginImpl(IContractRealization obj);

    IConceptClonedImpl GetRoleOriginImpl(IContractRealization obj);

    bool RemoveRoleOriginImpl(IContractRealization obj);
}
