/*
 * Holds a property's evaluation settings: the UsePropertyValue flag, the formula set directly on
 * the owner, and the formula appointed automatically to it. Each value is computed lazily from the
 * property owner and cached. After each computation, a handler subscribes to the publishers that
 * value depends on. When one of them fires, the cache flag is cleared and a NeedCalculateProperty
 * event is emitted, so the next read recomputes. Setters write through to the owner's formula role
 * object, creating it when needed, then emit PropertyChanged. Evaluate uses the direct formula, or
 * else the appointed one, and assigns the result to the owner's property.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;

public class EvaluationPropertyInfo : IEvaluationPropertyInfo
{
    #region Constructors

    public EvaluationPropertyInfo(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
    {
        SubscriptionsManager = subscriptionsManager;
        _registry = registry;

        // The registry's generator gives each instance its own type and object ids under the
        // "EvaluationPropertyInfo" key.
        var generateObjectId = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("EvaluationPropertyInfo");
        TypeId = generateObjectId.TypeId;
        ObjectId = generateObjectId.Id;
    }

    #endregion

    #region Readonly Fields

    private readonly IPropertiesModelRegistry _registry;

    #endregion

    #region Private Fields

    /// <summary>
    /// Cached values; each is valid only while its matching _is*Calculated flag below is true.
    /// </summary>
    private IAppointedFormula _appointedFormula;
    private IFormula _formula;

    private MemberEventHandler _handlerAppointedFormula;
    private MemberEventHandler _handlerFormula;
    private MemberEventHandler _handlerUsePropertyValue;

    /// <summary>
    /// Cleared by the Reset* callbacks when a subscribed publisher fires.
    /// </summary>
    private bool _isAppointedFormulaCalculated;
    private bool _isFormulaCalculated;
    private bool _isUsePropertyValueCalculated;

    private bool _usePropertyValue;

    #endregion

    #region Private Properties

    /// <summary>
    /// Created on the first Sign* call at BelowNormal priority; its callback marks the cached value
    /// stale instead of recomputing it at once.
    /// </summary>
    private MemberEventHandler HandlerAppointedFormula =>
        _handlerAppointedFormula ??= new MemberEventHandler(
            SubscriptionsManager,
            new SubscriptionInfo(SubscriptionPriority.BelowNormal),
            ResetCalculatedAppointedFormula);

    private MemberEventHandler HandlerFormula =>
        _handlerFormula ??= new MemberEventHandler(
            SubscriptionsManager,
            new SubscriptionInfo(SubscriptionPriority.BelowNormal),
            ResetCalculatedFormula);

    private MemberEventHandler HandlerUsePropertyValue =>
        _handlerUsePropertyValue ??= new MemberEventHandler(
            SubscriptionsManager,
            new SubscriptionInfo(SubscriptionPriority.BelowNormal),
            ResetCalculatedUsePropertyValue);

    #endregion

    #region Implementation of ICoreObject

    public ISubscriptionsManager SubscriptionsManager { get; }

    #endregion

    #region Implementation of IStoreable

    public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;

    #endregion

    #region Implementation of IEvaluationPropertyInfo

    public bool UsePropertyValue
    {
        get
        {
            // Example: first read when the owner has no formula role object gives false, caches
            // it, and subscribes only to the owner's DirectFormulaSource.
            if (!_isUsePropertyValueCalculated)
            {
                var result = false;
                DeriveUsePropertyValue(ref result);
                _usePropertyValue = result;
                _isUsePropertyValueCalculated = true;
                SignUsePropertyValue();
            }

            return _usePropertyValue;
        }
        set
        {
            // ReverseDeriveUsePropertyValue returns true on every path, so each set caches the
            // value, raises PropertyChanged and rebuilds the subscriptions.
            if (ReverseDeriveUsePropertyValue(ref value))
            {
                _usePropertyValue = value;
                OnPropertyChanged("UsePropertyValue");
                SignUsePropertyValue();
            }
        }
    }

    /// <summary>
    /// Read-only; it changes only through the owner's AutoAppointedFormulas, which
    /// SignAppointedFormula subscribes to.
    /// </summary>
    public IAppointedFormula AppointedFormula
    {
        get
        {
            if (!_isAppointedFormulaCalculated)
            {
                IAppointedFormula result = null;
                DeriveAppointedFormula(ref result);
                _appointedFormula = result;
                _isAppointedFormulaCalculated = true;
                SignAppointedFormula();
            }

            return _appointedFormula;
        }
    }

    public IFormula Formula
    {
        get
        {
            if (!_isFormulaCalculated)
            {
                IFormula result = null;
                DeriveFormula(ref result);
                _formula = result;
                _isFormulaCalculated = true;
                SignFormula();
            }

            return _formula;
        }
        set
        {
            // ReverseDeriveFormula also returns true on every path, so the branch always runs.
            if (ReverseDeriveFormula(ref value))
            {
                _formula = value;
                OnPropertyChanged("Formula");
                SignFormula();
            }
        }
    }

    public IContractProperty Property { get; set; }
    public IPropertyDefinition PropertyDefinition => Property.Definition;

    /// <summary>
    /// A direct formula takes precedence; it is null when there is neither a direct formula nor an
    /// appointed one.
    /// </summary>
    public IFormula ActualFormula => Formula ?? AppointedFormula?.Formula;

    #region Implementation of IStoreable

    public int ObjectId { get; }

    public short TypeId { get; }

    /// <summary>
    /// Most members read through Property, so Property must be assigned before they are used.
    /// </summary>
    public bool WriteAccess => ((IStoreable)Property).WriteAccess;

    #endregion

    #endregion

    #region Implementation of IDynamicPropertyInfo

    public IPropertyOwner PropertyOwner => Property.PropertyOwner;

    public IContractPropertySource ContractPropertySource => Property.ContractPropertySource;

    public void Evaluate([DisallowNull] ICheckProtectionCallback callback)
    {
        // When the stored value is to be used, nothing is evaluated and the property value is left
        // unchanged.
        if (UsePropertyValue)
        {
            return;
        }

        var formula = ActualFormula;
        if (!CanEvaluate(formula))
        {
            return;
        }
        
        // The overload repeats CanEvaluate, but the formula itself may still yield null, which is
        // then assigned.
        var propertyValueCommon = Evaluate(formula);

        // The owner property is fetched or created with DefaultNoEvents options, and the result is
        // stored persistently.
        _registry.OwnershipPackageRegistry.CreateProperty(PropertyOwner, Property.Qualifier, OwnerPropertyOptions.DefaultNoEvents)
            .Assign(propertyValueCommon, null, CoreObjectStorageType.Persistent);
    }

    /// <summary>
    /// Returns null instead of evaluating when CanEvaluate refuses the formula.
    /// </summary>
    public IPropertyValueCommon? Evaluate(IFormula formula)
    {
        if (!CanEvaluate(formula))
        {
            return null;
        }

        return formula.Evaluate(PropertyOwner, PropertyDefinition);
    }

    private bool CanEvaluate(IFormula formula)
    {
        if (formula == null)
        {
            return false;
        }

        var contract = Property.Contract;
        if (contract == null)
        {
            return false;
        }

        // Evaluation is refused when the owner realizes the contract through a role that has no
        // property values of its own; a null realization lets it go ahead.
        var contractRealization = PropertyOwner.GetRoleRealizedContract(contract);
        if (contractRealization != null && !contractRealization.HasOwnPropertyValues())
        {
            return false;
        }

        return true;
    }

    #endregion

    #region Private methods

    #region AppointedFormula

    private void ResetCalculatedAppointedFormula()
    {
        _isAppointedFormulaCalculated = false;
        OnNeedCalculateProperty("AppointedFormula");
    }

    /// <summary>
    /// The publisher list is rebuilt on every call, so the subscriptions follow whichever owner
    /// formula object exists now.
    /// </summary>
    protected void SignAppointedFormula()
    {
        var publishers = new List<IPublisher>();
        SubscribeAppointedFormula(publishers);
        HandlerAppointedFormula.SetPublishers(publishers);
    }

    #endregion

    #region Formula

    private void ResetCalculatedFormula()
    {
        _isFormulaCalculated = false;
        OnNeedCalculateProperty("Formula");
    }

    protected void SignFormula()
    {
        var publishers = new List<IPublisher>();
        SubscribeFormula(publishers);
        HandlerFormula.SetPublishers(publishers);
    }

    #endregion

    #region UsePropertyValue

    private void ResetCalculatedUsePropertyValue()
    {
        _isUsePropertyValueCalculated = false;
        OnNeedCalculateProperty("UsePropertyValue");
    }

    protected void SignUsePropertyValue()
    {
        var publishers = new List<IPublisher>();
        SubscribeUsePropertyValue(publishers);
        HandlerUsePropertyValue.SetPublishers(publishers);
    }

    #endregion

    #region Derive

    private void DeriveAppointedFormula(ref IAppointedFormula result)
    {
        if (PropertyOwner is ITablePropertyRow tablePropertyRow)
        {
            // For table rows, the first contract property value of the table gives the containing
            // source. The filter below keeps formulas whose qualifier is not a nested wrapper, or
            // whose nested wrapper points at that containing source and at this property's source.
            var conceptPropValue = tablePropertyRow.TablePropertyValue.ContractPropValues.FirstOrDefault();

            //Сначало ищем связанные формулы с вложенными ContractPropertySources
            var appointedTableFormulas = PropertyOwner.AutoAppointedFormulas
                .Where(
                    appointedFormula => 
                        appointedFormula.FormulaTargetQualifier is not INestedContractPropertySourceWrapper nestedSource ||
                            (nestedSource.ContainingItem == conceptPropValue?.ContractPropertySource && nestedSource.NestedItem == ContractPropertySource
                ))
                .ToList();

            // An exact qualifier match wins over a nested-wrapper match, even when the nested one
            // comes earlier in the list.
            var formula = appointedTableFormulas.FirstOrDefault(formula => formula.FormulaTargetQualifier == ContractPropertySource);
            if (formula != null)
            {
                result = formula;
                return;
            }

            //Если не нашли то ищем наследника
            result = appointedTableFormulas.FirstOrDefault(formula => formula.FormulaTargetQualifier is INestedContractPropertySourceWrapper);
        }
        else
        {
            // Outside tables only an exact qualifier match counts; the result is null when none is
            // found.
            result = PropertyOwner.AutoAppointedFormulas.FirstOrDefault(t => t.FormulaTargetQualifier == ContractPropertySource);
        }
    }

    private void DeriveFormula(ref IFormula result)
    {
        IOwnerFormula ownerFormula = GetOwnerFormula();
        result = ownerFormula?.Formula;
    }

    private void DeriveUsePropertyValue(ref bool result)
    {
        var roleOwnerFormula = GetOwnerFormula();
        // Comparing with true turns a missing owner formula into false.
        result = roleOwnerFormula?.UsePropValue == true;
    }

    #endregion

    #region ReverseDerive

    private bool ReverseDeriveFormula(ref IFormula value)
    {
        var roleOwnerFormula = GetOwnerFormula();
        if (value == null)
        {
            // Clearing a formula when there is no role object changes nothing.
            if (roleOwnerFormula == null)
            {
                return true;
            }

            // The role object is kept while it still carries the UsePropValue flag; otherwise it
            // is deleted.
            if (roleOwnerFormula.UsePropValue)
            {
                roleOwnerFormula.Formula = null;
            }
            else
            {
                roleOwnerFormula.Delete();
            }
        }
        else
        {
            // A non-null formula creates the role object if it is missing, after validation in
            // EnsureOwnerFormula.
            roleOwnerFormula ??= EnsureOwnerFormula();
            roleOwnerFormula.Formula = value;
        }

        return true;
    }

    private bool ReverseDeriveUsePropertyValue(ref bool value)
    {
        // Any set, even to false, ensures that a role object exists.
        var roleOwnerFormula = GetOwnerFormula() ?? EnsureOwnerFormula();
        roleOwnerFormula.UsePropValue = value;
        return true;
    }

    #endregion

    #region Subcribe

    private void SubscribeAppointedFormula(List<IPublisher> publishers)
    {
        publishers.Add(PropertyOwner.AutoAppointedFormulas);
    }

    private void SubscribeFormula(List<IPublisher> publishers)
    {
        // Subscribing to DirectFormulaSource makes the creation or removal of the role object
        // reset the cache. The member proxy covers changes to an existing object.
        publishers.Add(PropertyOwner.DirectFormulaSource);
        var roleOwnerFormula = GetOwnerFormula();
        if (roleOwnerFormula != null)
        {
            publishers.Add(new MemberProxy(roleOwnerFormula, "Formula"));
        }
    }

    private void SubscribeUsePropertyValue(List<IPublisher> publishers)
    {
        publishers.Add(PropertyOwner.DirectFormulaSource);
        var roleOwnerFormula = GetOwnerFormula();
        if (roleOwnerFormula != null)
        {
            publishers.Add(new MemberProxy(roleOwnerFormula, "UsePropValue"));
        }
    }

    #endregion

    private IOwnerFormula? GetOwnerFormula()
    {
        // Role objects of type OwnerFormulaData are fetched for the owner before the lookup by
        // source.
        _registry.FetchRoleObjects(
            new [] { PropertyOwner },
            (IRunTimeRole)PropertyOwner.Data.TypeInfo["OwnerFormulaData"]);

        return PropertyOwner.GetRoleDirectFormulaSource(ContractPropertySource);
    }

    private IOwnerFormula EnsureOwnerFormula()
    {
        // Validation runs before the role object is created.
        _registry.FormulasPackageRegistry.ValidateFormulaProperty(ContractPropertySource);
        return PropertyOwner.EnsureRoleDirectFormulaSource(ContractPropertySource);
    }

    private void OnNeedCalculateProperty(string propertyName)
    {
        EmitEvent(new NeedCalculatePropertyEvent(propertyName));
    }

    private void OnPropertyChanged(string propertyName)
    {
        EmitEvent(new PropertyChangedEvent(propertyName));
    }

    #endregion

    #region Implementation of ISubscriber

    public bool CanEmit
    {
        get => true;
        // CanEmit always reads true, and the setter ignores its value.
        set { }
    }
    public IEnumerable<ISubscriber> Subscribers { get; set; }

    public void EmitEvent(Event anEvent)
    {
        SubscriptionsManager?.EmitEvent(this, anEvent);
        // After a Deleted state change has been emitted, every subscriber is removed.
        if (anEvent is StateChangedEvent stateChanged && stateChanged.NewState == Engine.Common.Interfaces.ObjectState.Deleted)
        {
            this.UnSubscribeAllSubscribers();
        }
    }

    /// <summary>
    /// False when the owner does not implement IAbleToDie.
    /// </summary>
    public bool IsAlive => (PropertyOwner as IAbleToDie)?.IsAlive ?? false;

    #endregion
}
