/*
 * Keeps an API property collection in step with the wrapper owner's property set. The constructor
 * builds the first list lazily by converting each wrapper property through the factory, then
 * subscribes to the owner properties. When an owner-properties event arrives, the whole list is
 * rebuilt and, only if DefaultProcessMessage returns false, one Add, Remove or Composite
 * collection event is queued. After that, each changed property's registered implementation emits
 * its own value events. Any other event only flags the collection to the object manager, and
 * Calculate refreshes the wrapper owner properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

using WrapperTypes = Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Collections;

using IProperty = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty;

/// <summary>
/// Класс реализующий работу коллекции свойств.
/// </summary>
internal class PropertyCollectionImpl : CollectionImpl
{
    /// <summary>
    /// Wrapper owner-property set that feeds the lazy initial list, the rebuilt list in
    /// OnEventProcessing and Calculate's refresh, and that publishes the events this collection
    /// handles.
    /// </summary>
    private readonly IOwnerProperties _ownerProperties;

    /// <summary>
    /// Конструктор коллекции свойств.
    /// </summary>
    /// <param name="objectManager">Менеджер объектов.</param>
    /// <param name="ownerImpl">Реализация владельца коллекции.</param>
    /// <param name="propertyOwner">Владелец свойств.</param>
    /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
    public PropertyCollectionImpl(
        ObjectManager objectManager,
        IObjectImpl ownerImpl,
        IPropertyOwner propertyOwner,
        ApiObjectIdentifier collectionIdentifier
        ) : this(objectManager, ownerImpl, propertyOwner, propertyOwner.WrapperPropertyOwner.GetOwnerProperties(false), collectionIdentifier)
    {
    }

    /// <summary>
    /// Конструктор коллекции свойств.
    /// </summary>
    /// <param name="objectManager">Менеджер объектов.</param>
    /// <param name="ownerImpl">Реализация владельца коллекции.</param>
    /// <param name="propertyOwner">Владелец свойств.</param>
    /// <param name="ownerProperties">Обертка над коллекцией свойств.</param>
    /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
    public PropertyCollectionImpl(
        ObjectManager objectManager,
        IObjectImpl ownerImpl,
        IPropertyOwner propertyOwner,
        IOwnerProperties ownerProperties,
        ApiObjectIdentifier collectionIdentifier
        ) : base(
            objectManager,
            objectManager.PropertiesModelRegistry,
            ownerImpl,
            new Lazy<List<Welletec.Polynom.Api.IProperty>>(() => ownerProperties.Properties.Select(property => objectManager.FullMdmFactory.CreateProperty(property)).ToList()),
            collectionIdentifier
        )
    {
        PropertyOwner = propertyOwner;
        _ownerProperties = ownerProperties;
        // Both fields are assigned before subscribing because OnEventProcessing reads
        // _ownerProperties; the subscription uses critical priority and fires on apply.
        this.SubscribeTo(_ownerProperties, new SubscriptionInfo(SubscriptionPriority.Critical), SubscriptionMode.OnApply);
    }

    /// <summary>
    /// Полная модель владельца свойств.
    /// </summary>
    public IPropertyOwner PropertyOwner { get; }

    /// <inheritdoc />
    public override void Calculate()
    {
        // Passes the same false flag that the first constructor gives to GetOwnerProperties.
        _ownerProperties.Refresh(false);
    }

    /// <summary>
    /// Устанавливает свойства коллекции свойств.
    /// </summary>
    /// <param name="properties">Свойства.</param>
    private void SetProperties(List<Welletec.Polynom.Api.IProperty> properties)
    {
        // Replaces the base collection's contents with the freshly built list.
        SetCollection(properties);
    }

    /// <inheritdoc />
    protected override void OnEventProcessing(
        IPublisher publisher,
        ISubscriber subscriber,
        SubscriptionInfo info,
        Event anEvent
    )
    {
        // Only OwnerPropertiesEvent carries a diff of added, removed and changed properties; any
        // other event just flags this collection to the object manager and returns without
        // rebuilding or emitting anything.
        if (anEvent is not OwnerPropertiesEvent ownerOptionsEvent)
        {
            ObjectManager.NeedCalculate(this);
            return;
        }

        // Пересоздаем коллекцию свойств из владельца и отправляем соответствующие события в шину
        SetProperties(_ownerProperties.Properties.Select(CreateProperty).ToList());
        // The diff drives both the collection event below and the per-property events at the end.
        var modifiedProperties = ownerOptionsEvent.ModifiedProperties;
        // Отправляем в шину информацию о том, что объекты, которые дочерние коллекции владельца,
        // изменились
        if (DefaultProcessMessage(anEvent) == false)
        {
            // Добавлены свойства
            if (modifiedProperties.AddedProperties.Count > 0 && modifiedProperties.RemovedProperties.Count == 0)
            {
                // Chosen when properties were only added. For example, with 2 added and 0 removed,
                // one Add event carries two data items and a null removed array. If both sets are
                // empty, no collection event is queued, but changed properties are still
                // processed.
                ObjectManager.EnqueueEvent(new CollectionApiEvent(
                    Identifier,
                    NotifyCollectionChangedActionEnum.Add,
                    modifiedProperties.AddedProperties.Select(t => ObjectManager.GetApiObjectData(CreateProperty(t))).ToArray(), null)
                );
            }
            // Удалены свойства
            else if (modifiedProperties.AddedProperties.Count == 0 && modifiedProperties.RemovedProperties.Count > 0)
            {
                // Removed wrapper properties are turned into new API objects through
                // CreateProperty, so their data can still be sent in the Remove event.
                ObjectManager.EnqueueEvent(new CollectionApiEvent(
                    Identifier,
                    NotifyCollectionChangedActionEnum.Remove,
                    null,
                    modifiedProperties.RemovedProperties.Select(t => ObjectManager.GetApiObjectData(CreateProperty(t))).ToArray()));
            }
            // Одновременно добавлены и удалены свойства
            else if (modifiedProperties.AddedProperties.Count > 0 && modifiedProperties.RemovedProperties.Count > 0)
            {
                // With, say, 1 added and 3 removed, a single Composite event carries both arrays
                // instead of two separate events.
                ObjectManager.EnqueueEvent(new CollectionApiEvent(
                    Identifier,
                    NotifyCollectionChangedActionEnum.Composite,
                    modifiedProperties.AddedProperties.Select(t => ObjectManager.GetApiObjectData(CreateProperty(t))).ToArray(),
                    modifiedProperties.RemovedProperties.Select(t => ObjectManager.GetApiObjectData(CreateProperty(t))).ToArray()));
            }
        }

        // Отправляем в шину информацию об изменении свойств
        ProcessPropertyEvents(modifiedProperties.ChangedProperties);
    }

    /// <summary>
    /// Converts one wrapper property into its API form through the factory; it is used as a method
    /// group when the list is rebuilt.
    /// </summary>
    private Welletec.Polynom.Api.IProperty CreateProperty(IProperty property)
    {
        return ObjectManager.FullMdmFactory.CreateProperty(property);
    }

    /// <summary>
    /// Resolves each changed wrapper property to its live PropertyImpl and hands it the value
    /// difference.
    /// </summary>
    private void ProcessPropertyEvents(Dictionary<IProperty, PropertyValueDifference> changedProperties)
    {
        foreach (var (p, diff) in changedProperties)
        {
            // The identifier goes through three steps (core, full-model and wrapper API) to get
            // the key that the object manager uses for its implementations.
            var objectIdentifier = CoreObjectIdentifier.Create(p);
            var fullMdmId = ObjectManager.ObjectIdMapper.ToFullMdmApiObjectIdentifier(objectIdentifier);
            var wrapperId = ObjectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(fullMdmId);
            var propertyImpl = ObjectManager.GetObjectImpl<PropertyImpl>(wrapperId);
            // A property with no registered implementation yields null here and is skipped
            // silently.
            propertyImpl?.EmitPropertyEvents(diff);
        }
    }
}
