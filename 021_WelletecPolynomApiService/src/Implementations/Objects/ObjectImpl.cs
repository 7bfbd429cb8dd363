/*
 * Base class for server-side API objects. It dispatches incoming operations by metadata index
 * (property read, property write, delete, collection read) and builds attribute lists by walking a
 * 64-bit mask bit by bit. Computed attributes are cached per index in a dictionary held through a
 * weak reference, so the garbage collector may drop the cache and force recomputation. Property
 * and state change notifications enqueue API events, then evict the affected cache entries and
 * reset the manager's extern mask. Subclasses supply values through GetValue and SetValue, but the
 * Manual variants are tried first. _attrLocker guards the cache and _dataMaskLocker guards the
 * required mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Базовая реализация объекта для взаимодействия на сервере
/// </summary>
internal abstract class ObjectImpl : EntityImpl, IObjectImpl, ISubscriber
{
    /// <summary>
    /// Реализация объекта для взаимодействия на сервере
    /// </summary>
    /// <param name="objectManager">менеджер объектов</param>
    /// <param name="objectMeta">метаданные сущности</param>
    /// <param name="identifier">уникальный в сессии пользователя идентификатор</param>
    /// <param name="acceptMessages">признак необходимости подписки на события</param>
    protected ObjectImpl(ObjectManager objectManager, ApiObjectMeta objectMeta, ApiObjectIdentifier identifier, bool acceptMessages) : base(objectManager, objectMeta, identifier)
    {
        // The required mask starts from the metadata default, and the setter can only add bits to
        // it.
        _requiredMask = objectMeta.DefaultAttributesMask;
        // EventProcessing is assigned only here, and OnRelease treats a non-null handler as the
        // sign that publisher subscriptions exist.
        if (acceptMessages)
            EventProcessing = OnEventProcessing;
    }

    public ulong RequiredMask
    {
        get { lock (_dataMaskLocker) return _requiredMask; }
        // The setter ORs rather than assigns. For example, default 0b011 plus a request of 0b101
        // gives 0b111, and a request of 0 leaves the mask unchanged.
        private set { lock (_dataMaskLocker) _requiredMask |= value; }
    }

    /// <summary>
    /// Dropping the weak reference discards the whole attribute cache, so any later read starts
    /// with an empty dictionary.
    /// </summary>
    public override void OnRelease()
    {
        lock (_attrLocker)
        {
            _apiObjectAttributes = null;
        }
        if (EventProcessing != null)
            this.UnSubscribeAllPublishers();
    }

    public abstract object InnerObject { get; }

    public ISubscriptionsManager SubscriptionsManager => CoreObjectManager.SubscriptionsManager;
    public IReadOnlyCollection<IPublisher> Publishers { get; set; }
    public EventProcessing EventProcessing { get; }
    protected virtual void OnProcessPropertyChangedEvent(IPublisher publisher, string propertyName) { }
    public virtual void OnProcessNonMemberEvent(IPublisher publisher, Event anEvent) { }
    public virtual void Delete() { }

    /// <summary>
    /// Returns false when the index matches none of the four operations, so overrides can chain to
    /// this method and then handle their own indices.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (Meta.ApiObject.PropertyGetter.Match(index))
            return PropertyGetter(operationImpl);

        if (Meta.ApiObject.PropertySetter.Match(index))
            return PropertySetter(operationImpl);

        if (Meta.ApiObject.Delete.Match(index))
        {
            Delete();
            return operationImpl.ReturnVoid();
        }

        if (Meta.ApiObject.CollectionGetter.Match(index))
        {
            // Parameter 0 is the member index and parameter 1 is the link identifier. An unknown
            // collection throws instead of returning false, because the operation index itself was
            // recognised.
            var memberIndex = operationImpl.GetParam<byte>(0);
            var linkId = operationImpl.GetParam<ApiObjectIdentifier>(1);
            if (GetMemberCollection(operationImpl, memberIndex, linkId))
                return operationImpl.ReturnVoid();

            throw new ArgumentOutOfRangeException($"{this}.GetCollection : unknown collection {memberIndex}.");
        }

        return false;
    }

    private bool PropertySetter(SyncOverAsyncOperationImpl operationImpl)
    {
        // Writes are applied through SetValues, so invalid objects and null attribute lists are
        // ignored, while an unknown index throws.
        var objectData = operationImpl.GetParam<ApiObjectData>(0);
        SetValues(objectData.Attributes);
        return operationImpl.ReturnVoid();
    }

    private bool PropertyGetter(SyncOverAsyncOperationImpl operationImpl)
    {
        var mask = operationImpl.GetParam<ulong>(0);
        // Evicts the cached entry for every requested bit before the manager builds the result, so
        // a client read does not return a stale cached value for the attributes it asked for.
        ResetExternMask(mask);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectAttributes(this, mask));
    }

    /// <summary>
    /// Guards the weak attribute cache. Every call to the cache helpers below happens while this
    /// lock is held.
    /// </summary>
    private readonly object _attrLocker = new object();
    // Кэшируемые атрибуты объекта перед отправкой клиенту
    private WeakReference<Dictionary<byte, ApiObjectAttribute>> _apiObjectAttributes;

    private void RemoveAttributeData(byte index)
    {
        // A missing or already collected cache means there is nothing to evict.
        if (_apiObjectAttributes != null && _apiObjectAttributes.TryGetTarget(out var apiObjectAttributes))
            apiObjectAttributes.Remove(index);
    }

    /// <summary>
    /// Returns the live cache dictionary. When there is no weak reference yet, or its target was
    /// collected, it creates a new empty dictionary and points the weak reference at it.
    /// </summary>
    private Dictionary<byte, ApiObjectAttribute> EnsureApiObjectAttributes()
    {
        Dictionary<byte, ApiObjectAttribute> result;
        if (_apiObjectAttributes != null)
        {
            if (_apiObjectAttributes.TryGetTarget(out result))
                return result;
            result = new Dictionary<byte, ApiObjectAttribute>();
        }
        else
            result = new Dictionary<byte, ApiObjectAttribute>();
                
        _apiObjectAttributes = new WeakReference<Dictionary<byte, ApiObjectAttribute>>(result);
        return result;
    }

    private void SetAttributeData(byte index, ApiObjectAttribute attribute)
    {
        var apiObjectAttributes = EnsureApiObjectAttributes();
        apiObjectAttributes[index] = attribute;
    }

    private bool TryGetAttributeData(byte index, out ApiObjectAttribute apiObjectAttribute)
    {
        // A collected cache behaves like a miss for every index, and the out value is
        // EmptyAttribute.
        if (_apiObjectAttributes != null && _apiObjectAttributes.TryGetTarget(out var apiObjectAttributes))
            return apiObjectAttributes.TryGetValue(index, out apiObjectAttribute);

        apiObjectAttribute = ApiObjectAttribute.EmptyAttribute;
        return false;
    }

    private readonly object _dataMaskLocker = new object();
    private ulong _requiredMask;

    /// <summary>
    /// Notifies the manager first, then walks the mask. Here digit is the current bit, index is its
    /// position, and each set bit is cleared until none remain. For mask 0b1010 the loop runs four
    /// times and evicts indices 1 and 3.
    /// </summary>
    private void ResetExternMask(ulong mask)
    {
        ObjectManager.ResetExternMask(Identifier, mask);
        ulong digit = 1;
        byte index = 0;

        lock (_attrLocker)
        {
            while (mask != 0)
            {
                if ((mask & digit) == digit)
                    RemoveAttributeData(index);

                mask &= ~digit;
                digit <<= 1;
                index++;
            }
        }
    }

    /// <summary>
    /// Maps core object states onto API states. The three not-persisted states collapse to New, the
    /// two persisted states to Editing, and any other value throws.
    /// </summary>
    protected static ObjectState FromCoreObjectState(Engine.Common.Interfaces.ObjectState state)
    {
        switch (state)
        {
            case Engine.Common.Interfaces.ObjectState.New:
            case Engine.Common.Interfaces.ObjectState.NotPersisted:
            case Engine.Common.Interfaces.ObjectState.NotPersistedPurged:
                return ObjectState.New;
            case Engine.Common.Interfaces.ObjectState.PartiallyPersisted:
            case Engine.Common.Interfaces.ObjectState.Persisted:
                return ObjectState.Editing;
            case Engine.Common.Interfaces.ObjectState.ReadOnly:
                return ObjectState.ReadOnly;
            case Engine.Common.Interfaces.ObjectState.Removed:
                return ObjectState.ToBeDeleted;
            case Engine.Common.Interfaces.ObjectState.Deleted:
                return ObjectState.Deleted;
            case Engine.Common.Interfaces.ObjectState.Inconsistent:
                return ObjectState.Inconsistent;
            default:
                throw new ArgumentOutOfRangeException(nameof(state), state, null);
        }
    }

    protected void EnqueueStateChangeEvent(ObjectState newState)
    {
        // The ObjectInfo entry is evicted after the event is queued, so the next read recomputes
        // it with the new state.
        ObjectManager.EnqueueEvent(new ObjectStateApiEvent(Identifier, (int)newState));
        
        lock (_attrLocker)
        {
            RemoveAttributeData(Meta.ApiObject.ObjectInfo.Index);
        }
    }

    protected virtual bool ProcessStateChangeEvent(Event anEvent)
    {
        if (anEvent is not StateChangedEvent stateChangedEvent)
            return false;

        // A New state produces no client event. Deleted enqueues its event first and then releases
        // the object, so the notification is queued before the cache is dropped.
        var newState = GetState(stateChangedEvent.NewState);
        if (newState != ObjectState.New)
            EnqueueStateChangeEvent(newState);

        if (newState == ObjectState.Deleted)
            Release();

        return true;
    }

    /// <summary>
    /// Установка атрибута Api-объекта
    /// </summary>
    /// <param name="index">Индекс атрибута</param>
    /// <param name="value">Устанавливаемое значение</param>
    /// <returns>Признак получения индекса атрибута</returns>
    protected virtual bool SetValue(byte index, object value)
    {
        // Claims the identifier, object info and id indices without storing anything, so writes to
        // them are accepted and have no effect here.
        return Meta.ApiObject.Identifier.Match(index) ||
               // ReSharper disable once RedundantLogicalConditionalExpressionOperand
               Meta.ApiObject.ObjectInfo.Match(index) ||
               Meta.IntfAbleToHaveId.Id.Match(Meta.ApiObject, index);
    }

    /// <summary>
    /// Получение значения атрибута Api-объекта
    /// </summary>
    /// <param name="index">Индекс атрибута</param>
    /// <param name="value">Полученное значение</param>
    /// <returns>Признак получения индекса атрибута</returns>
    protected virtual bool GetValue(byte index, out object value)
    {
        // At this level only the Identifier is readable. Overrides call this first and add their
        // own indices, as the named scope class does.
        if (Meta.ApiObject.Identifier.Match(index))
        {
            value = Identifier;
            return true;
        }
        value = null;
        return false;
    }

    /// <summary>
    /// Установка атрибута Api-объекта (обработка пользовательского атрибута)
    /// </summary>
    /// <param name="index">Индекс атрибута</param>
    /// <param name="value">Устанавливаемое значение</param>
    /// <returns>Признак получения индекса атрибута</returns>
    protected virtual bool SetValueManual(byte index, object value) => false;

    /// <summary>
    /// Получение значения атрибута Api-объекта (обработка пользовательского атрибута)
    /// </summary>
    /// <param name="index">Индекс атрибута</param>
    /// <param name="value">Полученное значение</param>
    /// <returns>Признак получения индекса атрибута</returns>
    protected virtual bool GetValueManual(byte index, out object value)
    {
        value = null;
        return false;
    }

    /// <summary>
    /// Метод-обработчик изменения объекта во внешней области (обработка пользовательского атрибута)
    /// </summary>
    /// <param name="publisher">делегат публикующего событие объекта</param>
    /// <param name="propertyName">имя измененного атрибута</param>
    protected virtual void ProcessPropertyChangedEventManual(IPublisher publisher, string propertyName)
    {
    }

    /// <summary>
    /// Метод получения значения атрибута по его индексу
    /// </summary>
    /// <param name="index">Индекс атрибута</param>
    /// <param name="value">Полученное значение</param>
    private void SafeGetValue(byte index, out object value)
    {
        bool isValueSet;
        // The Manual variant wins when it claims the index. If neither variant claims it, the
        // method throws, so every bit of a requested mask must be served by some override.
        if (GetValueManual(index, out value))
            isValueSet = true;
        else isValueSet = GetValue(index, out value);

        if (!isValueSet)
            throw new ArgumentOutOfRangeException($"{this}.GetValues: unknown index {index}.");
    }
    
    /// <summary>
    /// Метод установки значения атрибута для Api-объекта
    /// </summary>
    /// <param name="objectAttributes">Устанавливаемые атрибуты объекта</param>
    private void SetValues(IEnumerable<ApiObjectAttribute> objectAttributes)
    {
        // Empty attributes are skipped. An unknown index throws partway through the list, after
        // the earlier attributes have already been applied.
        if (!IsValidObject() || objectAttributes == null)
            return;

        foreach (var objAttr in objectAttributes)
        {
            if (objAttr.IsEmpty) continue;

            var index = objAttr.Index;
            bool isValueSet;
            if (SetValueManual(index, objAttr.Value))
                isValueSet = true;
            else isValueSet = SetValue(index, objAttr.Value);

            if (!isValueSet)
                throw new ArgumentOutOfRangeException($"{this}.SetValues: unknown index {index}.");
        }
    }

    /// <summary>
    /// Метод получения данных объекта
    /// </summary>
    /// <param name="attributeMask">Требуемые атрибуты маски</param>
    /// <returns>Данные объекта</returns>
    public ApiObjectData GetData(ulong attributeMask = 0)
    {
        // The requested mask is merged into RequiredMask. The subscription is made only once, and
        // only when the manager uses subscriptions. The returned data carries the type and
        // identifier only, with no attribute values.
        RequiredMask = attributeMask;
        if (ObjectManager.UseSubscriptions && !Subscribed)
            Subscribe();

        return new ApiObjectData(ObjectMeta.ObjectType, Identifier);
    }

    /// <summary>
    /// Метод получения параметров объекта по заданной маске атрибутов
    /// </summary>
    /// <param name="attributeMask">Требуемые атрибуты маски</param>
    /// <returns>Массив атрибутов объекта с типизированными значениями</returns>
    public IReadOnlyList<ApiObjectAttribute> GetApiObjectAttributes(ulong attributeMask)
    {
        lock (_attrLocker)
        {
            // An invalid object ignores the requested mask and serves only the ApiObject default
            // attributes.
            if (!IsValidObject())
                attributeMask = Meta.ApiObject.DefaultAttributesMask;

            EnsureApiObjectAttributes();
            // The list comes from the object manager and is sized by the number of set bits in the
            // mask.
            var list = ObjectManager.EnsureAttributesList(ApiObjectData.GetAttributeArrayCount(attributeMask));
            ulong digit = 1;
            byte index = 0;

            // Uses the same bit walk as ResetExternMask, so the list is ordered by ascending
            // attribute index.
            while (attributeMask != 0)
            {
                if ((attributeMask & digit) == digit)
                {
                    if (!TryGetAttributeData(index, out var attrData))
                    {
                        SafeGetValue(index, out var value);
                        attrData = new ApiObjectAttribute(index, value);
                        // Values that are API object data are never cached and are recomputed on
                        // every request. All other values are stored for later reads.
                        if (!attrData.IsApiObjectData)
                            SetAttributeData(index, attrData);
                    }
                    list.Add(attrData);
                }

                attributeMask &= ~digit;
                digit <<= 1;
                index++;
            }

            return list;
        }
    }

    /// <summary>
    /// Функция добавления события об изменении атрибута объекта в очередь обработки событий
    /// </summary>
    /// <param name="attributeMeta">Метаданные атрибута</param>
    public void EnqueuePropertyEvent(MemberMeta attributeMeta)
    {
        // The event is queued before the cache entry is evicted. ResetExternMask takes _attrLocker
        // itself, so it runs after the locked block.
        ObjectManager.EnqueueEvent(new PropertyApiEvent(Identifier, attributeMeta.Uid));

        lock (_attrLocker)
        {
            RemoveAttributeData(attributeMeta.Index);
        }
        ResetExternMask(attributeMeta.Mask);
    }

    /// <summary>
    /// Функция добавления события об изменении атрибута объекта в очередь обработки событий
    /// </summary>
    /// <param name="classMeta">Метаданные класса содержащего атрибут</param>
    /// <param name="attributeMeta">Метаданные атрибута</param>
    public void EnqueuePropertyEvent(ClassMeta classMeta, MemberMeta attributeMeta)
    {
        // Same as the overload above, except that the index and mask are resolved against the
        // given class metadata rather than taken directly from the member.
        ObjectManager.EnqueueEvent(new PropertyApiEvent(Identifier, attributeMeta.Uid));

        lock (_attrLocker)
        {
            RemoveAttributeData(attributeMeta.GetIndex(classMeta));
        }

        ResetExternMask(attributeMeta.GetMask(classMeta));
    }

    /// <summary>
    /// Subscribes to the publisher with object-level subscription priority.
    /// </summary>
    public void SubscribeTo(IPublisher publisher) => this.SubscribeTo(publisher, new SubscriptionInfo(SubscriptionPriority.Object));
}
