/*
 * Abstract base for a property held by a property value owner: it keeps a cached value and measure
 * unit and recomputes them lazily. Reading Value or MeasureUnit goes through InnerEvaluate, and
 * when NeedRefreshCache is set, UpdateValueInCache runs Subscribe, CalculateValue, the change
 * event and EvaluateWriteAccess in that order. The Assign overloads all pass through
 * PrevalidateAssign, which marks the cache stale. They then reduce their input to a property value
 * whose storage matches the owner, and hand it to the subclass's InnerAssign. Events from
 * subscribed publishers only set NeedRefreshCache and emit ObjectChangedEvent, so recalculation
 * waits for the next read.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

/// <summary>
///     Owner property.
/// </summary>
public abstract class Property: IProperty
{
    private const int DefaultTag = 0;
    private const int WriteAccessTag = 1;
    private const SubscriptionPriority DefaultSubscriptionPriority = SubscriptionPriority.OwnerProperty;
	/// <summary>
	/// Both subscriptions share one priority and differ only by tag, which lets the default channel
	/// and the write-access channel hold separate publisher lists.
	/// </summary>
	protected static readonly SubscriptionInfo DefaultSubscriptionInfo = new (DefaultSubscriptionPriority, DefaultTag);
    protected static readonly SubscriptionInfo WriteAccessSubscriptionInfo = new (DefaultSubscriptionPriority, WriteAccessTag);
    
    
    public bool CanEmit { get; set; } = true;

    /// <summary>
    /// Routes events from publishers in the default list to OnProcessDefaultEvent. The publishers
    /// are set on each refresh by SubscribePublishers.
    /// </summary>
    private readonly MemberEventHandler _defaultMemberEventHandler;
    protected readonly IPropertiesModelRegistry Registry;
    private readonly MemberEventHandler _writeAccessMemberEventHandler;

    /// <summary>
    ///     Protected readonly property definition.
    /// </summary>
    protected IPropertyDefinition InnerPropertyDefinition;

    /// <summary>
    /// The cached unit and value are written only by SetValueToCache and read only through
    /// GetValueFromCache, so they are null until the first refresh.
    /// </summary>
    private IMeasureUnit _internalMeasureUnit;
    private IPropertyValue _internalPropertyValue;

    /// <summary>
    ///     Protected property state.
    /// </summary>
    protected PropertyState State;

    /// <summary>
    ///     Создает экземпляр объекта.
    /// </summary>
    /// <param name="propertyValueOwner">Реальный владелец свойства (контракт или значение свойства).</param>
    /// <param name="registry"></param>
    /// <param name="options">Параметры владельца свойства</param>
    protected Property(IPropertyValueOwner propertyValueOwner, IPropertiesModelRegistry registry, OwnerPropertyOptions options)
    {
        Registry = registry;
        // TypeId and ObjectId both come from the identifier generated under the "Property" key.
        var generatedId = Registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("Property");
        TypeId = generatedId.TypeId;
        ObjectId = generatedId.Id;
        PropertyValueOwner = propertyValueOwner;
        // This must come before the handlers are built, because SubscriptionsManager dereferences
        // PropertyValueOwner, and a null owner should fail with PropertyException.
        ValidateOwner();
        // Setting Options through its setter marks the cache stale, so the first read of Value
        // calculates it. Because SetNeedEvaluateOverride is virtual, a derived override runs here
        // before the derived constructor body.
        Options = options;
        _defaultMemberEventHandler = new MemberEventHandler(SubscriptionsManager, DefaultSubscriptionInfo, OnProcessDefaultEvent);
        _writeAccessMemberEventHandler = new MemberEventHandler(SubscriptionsManager, WriteAccessSubscriptionInfo, OnProcessWriteAccessChangedEvent);
    }

    #region Interface implementation

    #region IStoreable

    public int ObjectId { get; }

    public short TypeId { get; }

    /// <summary>
    /// A property object is always transient, whatever the storage of its owner.
    /// </summary>
    public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

    #endregion

    public IPropertyValueOwner PropertyValueOwner { get; }

    /// <summary>
    ///     Gets the property owner.
    /// </summary>
    public IPropertyOwner Owner => PropertyValueOwner as IPropertyOwner;

    /// <summary>
    ///     Gets property owner options.
    /// </summary>
    public OwnerPropertyOptions Options
    {
        get => _options;
        private set
        {
            _options = value;
            // Any change of options forces the next read to recalculate, since IgnoreEvents and
            // IgnoreValues depend on them.
            NeedRefreshCache = true;
        }
    }

    private OwnerPropertyOptions _options;

    /// <summary>
    ///     Gets snapshot.
    /// </summary>
    public IPropertySnapshot Snapshot => new PropertySnapshot(DisplayName, Definition, Value, MeasureUnit, WriteAccess);

    /// <summary>
    /// When set, Subscribe returns at once, so no publishers are attached and only explicit
    /// invalidation refreshes the cache.
    /// </summary>
    public bool IgnoreEvents => Options.HasFlag(OwnerPropertyOptions.IgnoreEvents);

    /// <summary>
    /// When set, InnerEvaluate clears the stale flag itself and returns the cache as last stored,
    /// without calling CalculateValue.
    /// </summary>
    protected bool IgnoreValues => Options.HasFlag(OwnerPropertyOptions.IgnorePropertyValues);

    public bool IsDouble => Definition is IDoublePropertyDefinition;

    /// <summary>
    /// Null for a non-double definition or a definition without a measure entity.
    /// </summary>
    protected IMeasureUnit BasicUnit => (Definition as IDoublePropertyDefinition)?.MeasureEntity?.BasicUnit;

    /// <summary>
    /// Every read runs InnerEvaluate, so it may subscribe, recalculate and emit a change event.
    /// </summary>
    public IPropertyValue Value => GetPropValue();

    public IMeasureUnit MeasureUnit => GetMeasureUnit();

    /// <summary>
    ///     Gets flag <see cref="PropertyState.NeedEvaluate" />.
    /// </summary>
    public bool NeedRefreshCache
    {
        get => (State & PropertyState.NeedEvaluate) != 0;
        set
        {
            // The hook is called before the flag changes, for both true and false, even when the
            // flag already has that value.
            SetNeedEvaluateOverride(value);

            if (value)
            {
                State |= PropertyState.NeedEvaluate;
            }
            else
            {
                State &= ~PropertyState.NeedEvaluate;
            }
        }
    }

    /// <summary>
    ///     SetNeedEvaluate override.
    /// </summary>
    /// <param name="newNeedEvaluate">The new value of the NeedEvaluate flag.</param>
    protected virtual void SetNeedEvaluateOverride(bool newNeedEvaluate)
    {
    }

    public abstract IPropertyQualifier Qualifier { get; set; }

    public abstract IContract Contract { get; }

    public abstract IPropertyDefinition Definition { get; set; }

    public abstract IContractPropertySource ContractPropertySource { get; protected set; }

    public abstract string DisplayName { get; }

    public abstract bool IsLinked { get; }

    public abstract bool IsUnique { get; }

    public abstract bool IsOwn { get; }

    public abstract IEvaluationPropertyInfo EvaluationPropertyInfo { get; }

    public abstract ILinkedPropertyInfo LinkedPropertyInfo { get; }

    /// <inheritdoc cref="CanWrite" />
    public abstract bool WriteAccess { get; }

    /// <summary>
    ///     Определяет единицу измерения для свойства с типом double.
    /// </summary>
    /// <param name="inMeasureUnit">Переданная единица измерения.</param>
    public virtual IMeasureUnit DetectMeasureUnit(IMeasureUnit inMeasureUnit)
    {
        if (IsDouble)
        {
            // For example, a double property given a null unit gets the basic unit, while a
            // non-double property always gets null whatever was passed.
            return inMeasureUnit ?? BasicUnit;
        }

        return null;
    }

    public void Evaluate()
    {
        // The returned pair is discarded; this only refreshes the cache if it is stale.
        InnerEvaluate();
    }

    public void DeleteValue()
    {
        // Linked properties cannot be deleted here, and they cannot be assigned either (see
        // PrevalidateAssign).
        if (IsLinked)
        {
            throw new PropertyException(string.Format(StringResources.LinkPropertyCannotBeDeletedDirectly, DisplayName));
        }

        // Forcing a refresh re-subscribes and recalculates, and may emit a change event, before
        // the subclass removes the value.
        NeedRefreshCache = true;
        _ = InnerEvaluate(); //обновляем кэш, чтобы не сломалась подписка
        InnerDeleteValue();
    }

    /// <summary>
    ///     Присваивает значение свойству.
    /// </summary>
    /// <param name="propertyValue">Присваиваемое значение свойства.</param>
    /// <param name="measureUnit"></param>
    public void Assign(IPropertyValue propertyValue, IMeasureUnit measureUnit = null)
    {
        // Validation runs before the null check, so a linked property or a permanent owner throws
        // even when deletion was requested.
        PrevalidateAssign(measureUnit);

        if (propertyValue == null)
        {
            DeleteValue();
            return;
        }

        // The type must match Definition.Type exactly before any conversion to a proxy.
        PrevalidateType(propertyValue.GetPropertyValueType());

        //временно: приводим к proxy, чтобы не дублировать в каждой реализации InnerAssign проверку свойства на unique
        //а также на соответствие типа (хотя type мы и проверили ранее)
        PropertyValueProxy tempProxy = propertyValue.ToProxy();
        // The subclass may return a different proxy. An unequal result is reassigned through the
        // proxy overload, which builds a fresh value from it.
        var newValueProxy = PrevalidatePropertyChanging(tempProxy);

        //новое значение отличается от переданного, в таком случае переданное значение нам не подходит, и мы будем использовать новое (созданное из прокси)
        if (!Equals(tempProxy, newValueProxy))
        {
            Assign(newValueProxy, measureUnit);
            return;
        }

        //проверяем, связана ли сущность владельца и переданное значение свойства или они находятся в разных хранилищах -  тогда мы создаем новый объект,
        //копируем в него прокси и присваиваем этому свойству
        //например, когда мы в скриптах на cs в сущности, которая находится в runtimeModel вызываем присваивание результата свойству: order.Remark = orderQuery.Select(...)
        var actualOwnerIsNotPermanent = PropertyValueOwner.StorageType == CoreObjectStorageType.Transient;
        // For example, a transient owner given a persistent value goes to the proxy overload,
        // where EnsurePropValue creates a value whose storage follows the owner.
        var passedValueIsNotPermanent = propertyValue.StorageType == CoreObjectStorageType.Transient;
        if (actualOwnerIsNotPermanent != passedValueIsNotPermanent)
        {
            Assign(newValueProxy, measureUnit); //теперь попадаем в другой блок кода - с подменой владельца значения свойства
            return;
        }

        // Reached only when the proxy was kept unchanged and both sides have the same storage
        // kind, so the passed object is assigned as it is.
        InnerAssign(propertyValue, measureUnit);
    }
    
    /// <summary>
    ///     Присваивает значение свойству.
    /// </summary>
    /// <param name="proxy">Присваиваемое прокси свойства.</param>
    /// <param name="measureUnit"></param>
    /// <param name="storageType"></param>
    public void Assign(IPropertyValueProxy proxy, IMeasureUnit measureUnit = null, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
    {
        PrevalidateAssign(measureUnit);

        // A null proxy and a proxy that reports IsNull both delete the value.
        if (proxy == null ||proxy.IsNull)
        {
            DeleteValue();
            return;
        }

        PrevalidateType(proxy.PropertyDefinitionType);

        proxy = PrevalidatePropertyChanging(proxy);
        // A null unit on a double property becomes the basic unit here. That detected unit, not
        // the argument, is what InnerAssign receives.
        measureUnit = DetectMeasureUnit(measureUnit);

        if (proxy is DoublePropertyValueProxy doublePropertyValueProxy)
        {
            // Double proxies are rebuilt with the detected unit so the stored value refers to the
            // basic measure unit.
            proxy = DoublePropertyDefinition.CreateProxyToBasicMeasureUnit(doublePropertyValueProxy, measureUnit, Registry);
        }

        // A transient owner always gets a transient value; otherwise the storageType argument
        // applies, which defaults to Persistent.
        var propertyValue = Definition.EnsurePropValue(this,
            PropertyValueOwner.StorageType == CoreObjectStorageType.Transient ? CoreObjectStorageType.Transient : storageType,
            proxy);
        InnerAssign(propertyValue, measureUnit);
    }

    /// <summary>
    ///     Присваивает значение свойству.
    /// </summary>
    /// <param name="propertyValue">Присваиваемое значение свойства.</param>
    /// <param name="measureUnit"></param>
    /// <param name="storageType"></param>
    public void Assign(IPropertyValueCommon propertyValue, IMeasureUnit measureUnit = null, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
    {
        // Proxies go to the proxy overload. Anything else is cast to IPropertyValue, and an object
        // that is neither fails that cast with InvalidCastException.
        if (propertyValue is PropertyValueProxy prValProxy)
        {
            if (prValProxy is DoublePropertyValueProxy dblPmtr)
            {
                // An explicit unit wins; otherwise the unit is looked up in the measurements
                // registry by the proxy's MeasureUnitId, and a lookup that is not an IMeasureUnit
                // leaves it null.
                measureUnit = measureUnit ?? (Registry.MeasurementsModelRegistry.GetObject(dblPmtr.MeasureUnitId) as IMeasureUnit);

                if (measureUnit != null)
                {
                    // The unit must belong to the same measure entity as the basic unit. On a
                    // non-double property BasicUnit is null, so any unit with a non-null entity
                    // throws here.
                    if (!Equals(BasicUnit?.MeasureEntity, measureUnit.MeasureEntity))
                    {
                        throw new PropertyException(string.Format(StringResources.MeasureUnitDoesNotBelongToMeasureEntity, measureUnit.Name, BasicUnit?.MeasureEntity.Name));
                    }
                }
            }

            Assign(prValProxy, measureUnit, storageType);
        }
        else
        {
            Assign((IPropertyValue)propertyValue, measureUnit);
        }
    }

    /// <summary>
    ///     Копирует свойство в владельца.
    /// </summary>
    /// <param name="dstOwner">Новый владелец.</param>
    public void AddSelfCopyTo(IPropertyOwner dstOwner)
    {
        // The hook runs first, even for linked or unique properties, which are not copied below.
        AddSelfCopyToOverride(dstOwner);

        if (!IsLinked && !IsUnique)
        {
            // The copy is created with DefaultNoEvents options and takes this property's current
            // unit.
            var prop = Registry.OwnershipPackageRegistry.CreateProperty(dstOwner, Qualifier, OwnerPropertyOptions.DefaultNoEvents);
            var dstValue = Value;
            // Reference-type values are copied with MakeCopy so the two owners do not share one
            // value object.
            if (Value?.IsReferenceType ?? false)
            {
                dstValue = Value.MakeCopy();
            }
            prop.Assign(dstValue, MeasureUnit);
        }
    }

    public bool IsValueValidByUniqueness(IPropertyValueProxy proxy, IMeasureUnit measureUnit = null)
    {
        // An empty value never breaks uniqueness.
        if (proxy == null || proxy.IsNull)
        {
            return true;
        }

        // The unit is normalized in the same way as in the proxy Assign, so the check compares
        // values in the basic unit.
        measureUnit = DetectMeasureUnit(measureUnit);

        if (proxy is DoublePropertyValueProxy doublePropertyValueProxy)
        {
            proxy = DoublePropertyDefinition.CreateProxyToBasicMeasureUnit(doublePropertyValueProxy, measureUnit, Registry);
        }

        // The value is always transient here, because it exists only for the comparison.
        var propertyValue = Definition.EnsurePropValue(this, CoreObjectStorageType.Transient, proxy);

        // When the source falls back to a default if empty, a value equal to that default is
        // accepted without asking the owner.
        if (ContractPropertySource.IsDefaultIfEmpty &&
            Equals(propertyValue, ContractPropertySource.DefaultPropertyValueProperty?.Value))
        {
            return true;
        }

        return Owner.IsValueValidByUniqueness(ContractPropertySource, propertyValue, measureUnit);
    }

    /// <summary>
    ///     Оверрайд для <see cref="AddSelfCopyTo" />.
    /// </summary>
    /// <param name="dstOwner">Новый владелец.</param>
    protected virtual void AddSelfCopyToOverride(IPropertyOwner dstOwner)
    {
    }

    #endregion

    protected abstract IPropertyValueProxy PrevalidatePropertyChanging(IPropertyValueProxy propertyValueProxy);

    protected abstract void OnProcessWriteAccessChangedEvent(IPublisher publisher, ISubscriber subscriber,
        SubscriptionInfo info, Event anEvent);

    protected abstract (IPropertyValue Value, IMeasureUnit MeasureUnit) CalculateValue();

    protected abstract void InnerDeleteValue();

    protected abstract void InnerAssign(IPropertyValue propertyValue, IMeasureUnit measureUnit);

    private void Subscribe()
    {
        if (IgnoreEvents)
        {
            return;
        }

        // Both keys must be present, because SubscribePublishers indexes them directly.
        // InnerSubscribe only fills the lists.
        var dictionary = new Dictionary<SubscriptionInfo, List<IPublisher>>(
        )
        {
            { DefaultSubscriptionInfo, new List<IPublisher>() },
            { WriteAccessSubscriptionInfo, new List<IPublisher>() }
        };
        InnerSubscribe(dictionary);
        // The publisher lists are replaced on every refresh, so they follow whatever
        // InnerSubscribe reports at that time.
        SubscribePublishers(dictionary);
    }

    #region ISubscriber

    public IEnumerable<ISubscriber> Subscribers { get; set; }

	/// <summary>
	/// The property has no manager of its own; it uses the one of its value owner.
	/// </summary>
	public ISubscriptionsManager SubscriptionsManager => PropertyValueOwner.SubscriptionsManager;

    public void EmitEvent(Event anEvent)
    {
        SubscriptionsManager.EmitEvent(this, anEvent);
    }

    protected abstract void InnerSubscribe(IDictionary<SubscriptionInfo, List<IPublisher>> publishersDictionary);

    #endregion

    /// <summary>
    ///     Проверка родителя на наличие значения
    /// </summary>
    private void ValidateOwner()
    {
        if (PropertyValueOwner == null)
        {
            throw new PropertyException(StringResources.PropertyValueOwnerEmpty);
        }
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"[Property] {ObjectId} Name={DisplayName}";
    }

    /// <summary>
    ///     Пересчитывает внутреннее состояние объекта (значение и единица измерения для свойств с типом double).
    /// </summary>
    protected (IPropertyValue PropertyValue, IMeasureUnit MeasureUnit) InnerEvaluate()
    {
        // Clearing the flag here makes the branch below return the cache without recalculating.
        if (IgnoreValues)
        {
            NeedRefreshCache = false;
        }

        if (!NeedRefreshCache)
        {
            return GetValueFromCache();
        }

        UpdateValueInCache();

        return GetValueFromCache();
    }

    protected void UpdateValueInCache()
    {
        // Subscribing before CalculateValue keeps the publisher lists current for the values the
        // calculation reads.
        Subscribe();

        // The old pair is captured before SetValueToCache overwrites it, so
        // EmitPropertyChangedEvent receives both the old and the new pair.
        var (oldPropValue, oldMeasureUnit) = GetValueFromCache();
        var (newPropValue, newMeasureUnit) = CalculateValue();

        SetValueToCache(newPropValue, newMeasureUnit);
        EmitPropertyChangedEvent(oldPropValue, oldMeasureUnit, newPropValue, newMeasureUnit);

        // The flag is cleared only after the new value is stored and the event is emitted.
        // EvaluateWriteAccess then runs on the fresh cache.
        NeedRefreshCache = false;

        EvaluateWriteAccess();
    }

    private (IPropertyValue PropertyValue, IMeasureUnit MeasureUnit) GetValueFromCache()
    {
        return (_internalPropertyValue, _internalMeasureUnit);
    }

    private void SetValueToCache(IPropertyValue value, IMeasureUnit measureUnit)
    {
        _internalPropertyValue = value;
        _internalMeasureUnit = measureUnit;
    }

    /// <summary>
    /// Empty hooks; subclasses supply write-access evaluation and change events.
    /// </summary>
    protected virtual void EvaluateWriteAccess()
    {
    }

    protected virtual void EmitPropertyChangedEvent(IPropertyValue oldPropertyValue, IMeasureUnit oldMeasureUnit,
        IPropertyValue newPropertyValue, IMeasureUnit newMeasureUnit)
    {
    }

    private void PrevalidateAssign(IMeasureUnit newUnit)
    {
        if (Definition == null)
        {
            throw new PropertyException(StringResources.PropertyDefinitionEmpty);
        }

        // A null unit passes. A unit from another measure entity throws, for example one from a
        // different entity than the definition's on a double property.
        if (Definition is IDoublePropertyDefinition doubleDefinition &&
            newUnit != null &&
            doubleDefinition.MeasureEntity != newUnit.MeasureEntity)
        {
            throw new PropertyException(StringResources.MeasureUnitIsWrong);
        }

        if (IsLinked)
        {
            throw new PropertyException(StringResources.AttemptingAssingToLinkProperty);
        }

        if (PropertyValueOwner.StorageType == CoreObjectStorageType.Permanent)
        {
            throw new ChangePermanentObjectException();
        }

        // A contract property source whose contract is permanent is read-only, like a permanent
        // owner.
        if (PropertyValueOwner is IContractPropertySource propertySource &&
            propertySource.Contract.StorageType == CoreObjectStorageType.Permanent)
        {
            throw new ChangePermanentObjectException();
        }

        // The cache is marked stale only after every check passes, so a rejected assignment leaves
        // it untouched.
        NeedRefreshCache = true;
    }

    #region Common

    private void PrevalidateType(PropertyDefinitionType propertyDefinitionType)
    {
        // The match must be exact; no conversion between definition types is tried.
        if (propertyDefinitionType != Definition.Type)
        {
            throw new PropertyException(string.Format(StringResources.PropertyDefinitionTypeNotEqual, Definition, propertyDefinitionType));
        }
    }

    /// <summary>
    ///     Gets actual property value.
    /// </summary>
    /// <returns></returns>
    private IPropertyValue GetPropValue()
    {
        // Value and MeasureUnit each run a separate InnerEvaluate, so reading both may refresh
        // twice if the property is invalidated in between.
        return InnerEvaluate().PropertyValue;
    }

    /// <summary>
    ///     Gets actual property measure unit.
    /// </summary>
    /// <returns></returns>
    private IMeasureUnit GetMeasureUnit()
    {
        return InnerEvaluate().MeasureUnit;
    }

    #endregion

    private void SubscribePublishers(IDictionary<SubscriptionInfo, List<IPublisher>> publishersDictionary)
    {
        _defaultMemberEventHandler.SetPublishers(publishersDictionary[DefaultSubscriptionInfo]);
        _writeAccessMemberEventHandler.SetPublishers(publishersDictionary[WriteAccessSubscriptionInfo]);
    }

    private void OnProcessDefaultEvent(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
        // Unimportant state changes neither invalidate the cache nor notify subscribers.
        if (anEvent.IsUnimportantStateChangedEvent())
        {
            return;
        }

        // Only the flag is set; the value is recalculated on the next read, and subscribers learn
        // of the change through ObjectChangedEvent.
        NeedRefreshCache = true;
        EmitEvent(new ObjectChangedEvent(this));
    }
}
