/*
 * Exposes an in-process concept property source to API clients. It does this by handling
 * index-based operations, property reads and writes, and by turning its change notifications into
 * property events. Each override first lets the contract property source base handle the index,
 * and only reaches this type's own members when the base returns false, so base-defined members
 * take precedence. Object-valued results, such as the owning concept and the statistic items, are
 * converted through the object manager before they are returned. The constructor stores the same
 * inner object it hands to the base, so both levels act on one instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <inheritdoc cref="IConceptPropertySourceImpl" />
internal class ConceptPropertySourceImpl : ContractPropertySourceImpl, IConceptPropertySourceImpl
{
    #region Constructors

    /// <summary>
    /// Конструктор для создания имплементации IConceptPropertySource.
    /// </summary>
    /// <param name="objectManager">Объект-менеджер, который контролирует данную ApiСущность.</param>
    /// <param name="fullMdmConceptPropertySource">Внутренняя сущность IConceptPropertySource.</param>
    internal ConceptPropertySourceImpl(ObjectManager objectManager, IConceptPropertySource fullMdmConceptPropertySource)
    : base(objectManager, Meta.Meta.ConceptPropertySource, fullMdmConceptPropertySource)
    {
        // Kept typed as IConceptPropertySource so the members below can reach concept-specific API
        // without casting the object already given to the base.
        ConceptPropertySource = fullMdmConceptPropertySource;
    }

    #endregion


    #region Properties

    #region Internal
    /// <summary>
    /// Получить внутреннюю сущность IConceptPropertySource.
    /// </summary>
    public IConceptPropertySource ConceptPropertySource { get; }
    #endregion

    #endregion

    /// <inheritdoc />
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        // This index takes two parameters: position 0 is the other end and position 1 is this end
        // of the link.
        if (Meta.Meta.ConceptPropertySource.AssignLinkedPropertyByOtherEndLinkableItemAndThisEndLinkableItem.Match(index))
        {
            var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
            // Either end may be null: a non-null end is validated first, and a null end reaches
            // AssignLinkedProperty as null through the null-conditional access.
            otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));

            var thisEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(1);
            thisEndLinkableItem?.EnsureValidOrNull(nameof(thisEndLinkableItem));
            ConceptPropertySource.AssignLinkedProperty(otherEndLinkableItem?.Linkable, thisEndLinkableItem?.Linkable);
            return operationImpl.ReturnVoid();
        }

        // The string parameter is passed to the inner call unchanged, with no check here; the
        // rename also reaches inheritors.
        if (Meta.Meta.ConceptPropertySource.SetDisplayNameIncludingInheritorsByNewDisplayName.Match(index))
        {
            var newDisplayName = operationImpl.GetParam<string>(0);
            ConceptPropertySource.SetDisplayNameIncludingInheritors(newDisplayName);
            return operationImpl.ReturnVoid();
        }
        return false;
    }

    /// <inheritdoc />
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        // IsInherited is returned as a plain bool, while Concept below is converted through
        // GetApiObjectData so the client receives its API representation, not the inner object.
        if (Meta.Meta.ConceptPropertySource.IsInherited.Match(index))
        {
            value = ConceptPropertySource.IsInherited;
            return true;
        }
        if (Meta.Meta.ConceptPropertySource.Concept.Match(index))
        {
            value = ObjectManager.GetApiObjectData(ConceptPropertySource.Concept);
            return true;
        }
        return false;
    }

    /// <inheritdoc />
    protected override bool SetValue(byte index, object value)
    {
        // This type adds no writable members: every write is decided by the base, and an index the
        // base rejects is reported as unhandled.
        if (base.SetValue(index, value))
            return true;
        return false;
    }

    /// <inheritdoc />
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        // The base runs first so inherited property events are still enqueued; property names
        // other than the two below produce no extra event here.
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        switch (propertyName)
        {
            case nameof(IConceptPropertySource.IsInherited):
                EnqueuePropertyEvent(Meta.Meta.ConceptPropertySource.IsInherited);
                break;
            case nameof(IConceptPropertySource.Concept):
                EnqueuePropertyEvent(Meta.Meta.ConceptPropertySource.Concept);
                break;
        }
    }

    /// <inheritdoc />
    public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperationManualRealization(operationImpl, index))
            return true;

        // Statistic is served as a manually realized operation rather than a property value. Each
        // item is converted in list order into an array, so an empty list yields an empty array.
        if (Meta.Meta.ConceptPropertySource.Statistic.Match(index))
        {
            IReadOnlyList<IStatisticItem> items = ConceptPropertySource.Statistic;
            return operationImpl.ReturnResult(items.Select(t => ObjectManager.GetApiObjectData(t)).ToArray());
        }

        return false;
    }
}
