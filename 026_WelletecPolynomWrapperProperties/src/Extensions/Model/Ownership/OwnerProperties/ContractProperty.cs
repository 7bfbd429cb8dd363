/*
 * Exposes a property whose value comes from a contract property value assigned on its owner, and
 * falls back to a template default when no live value exists and the source allows it. Reads go
 * through CalculateValue, which uses the lazily cached AssignedContractPropValue; that cache is
 * dropped whenever evaluation is requested again. Writes and deletes go to the owner's
 * StaticAssign and StaticDelete, and assigning a value equal to the default deletes the stored
 * value instead. Subscription registers the owner, the source and the members of the assigned
 * value as publishers. The unique-value helpers re-evaluate first and then attach or remove the
 * unique value.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties
{
    /// <summary>
    /// Always writable and never own; display name, linking and uniqueness are read from
    /// ContractPropertySource, which must be set and non-null.
    /// </summary>
    public abstract class ContractProperty : Property, IContractProperty
    {
        /// <summary>
        /// Cached lookup result; null is a valid cached result, which is why a separate flag
        /// records whether the lookup ran.
        /// </summary>
        private IContractPropValue _assignedContractPropValue;
        /// <summary>
        /// Set once the owner lookup has run and cleared when SetNeedEvaluateOverride receives
        /// true.
        /// </summary>
        private bool _isAssignedConceptPropValueCalculated;
        /// <summary>
        /// Created on first read from the formulas registry and reused afterwards.
        /// </summary>
        private IEvaluationPropertyInfo _evaluationPropertyInfo;
        private ILinkedPropertyInfo _linkedPropertyInfo;
        /// <summary>
        /// Changed through Qualifier or the protected setter; a null value makes Validate throw.
        /// </summary>
        private IContractPropertySource _contractPropertySource;

        #region Override methods of Property

        protected override void InnerSubscribe(IDictionary<SubscriptionInfo, List<IPublisher>> publishersDictionary)
        {
            // The dictionary indexer throws KeyNotFoundException if the default subscription key
            // has not been added.
            List<IPublisher> publishersFirst = publishersDictionary[DefaultSubscriptionInfo];
            publishersFirst.Add(PropertyOwner.RealizedContract);
            SubscribeContractProperty(publishersFirst);
        }

        private void SubscribeContractProperty(ICollection<IPublisher> publishers)
        {
            // DisplayName is watched even when values are ignored, because the DisplayName
            // override reads it from the source.
            publishers.Add(new MemberProxy(ContractPropertySource, nameof(ContractPropertySource.DisplayName), SubscriptionMode.Hard));

            // With IgnoreValues set, only the realized contract and the display name are
            // published.
            if (IgnoreValues)
                return;

            publishers.Add(PropertyOwner.PropDef);
            publishers.Add(new MemberProxy(ContractPropertySource, nameof(ContractPropertySource.IsDefaultIfEmpty), SubscriptionMode.Hard));
            // The default property is added only while IsDefaultIfEmpty is true; the proxy above
            // lets a change of that flag be observed.
            if (ContractPropertySource.IsDefaultIfEmpty)
                publishers.Add(ContractPropertySource.DefaultPropertyValueProperty);
            publishers.Add(PropertyOwner.ContractPropValueData);
            // Reading this runs the lazy owner lookup; when nothing is assigned yet, only
            // ContractPropValueData covers the value.
            if (AssignedContractPropValue != null)
            {
                publishers.Add(new MemberProxy(AssignedContractPropValue, nameof(AssignedContractPropValue.PropertyValue), SubscriptionMode.Hard));
                // The measure unit is watched only for doubles, matching CalculateValue, which
                // returns no unit otherwise.
                if (IsDouble)
                    publishers.Add(new MemberProxy(AssignedContractPropValue, nameof(AssignedContractPropValue.MeasureUnit), SubscriptionMode.Hard));
            }
        }
        
        /// <inheritdoc />
        /// <summary> Method to present property value assignment logic. </summary>
        protected override void InnerAssign(IPropertyValue propertyValue, IMeasureUnit measureUnit)
        {
            // For example, with a default of 5, assigning 5 deletes the stored value so the
            // property goes back to following the default. object.Equals also matches two nulls,
            // so with no default property a null assignment deletes too.
            if (ContractPropertySource.IsDefaultIfEmpty && object.Equals(propertyValue, ContractPropertySource.DefaultPropertyValueProperty?.Value))
            {
                InnerDeleteValue();
                return;
            }
            
            InnerAssignOverride(propertyValue, measureUnit);
        }

        /// <summary> Assigns to the <paramref name="propertyValue"/> only, does not validate the single value property uniqueness in the tables. </summary>
        protected virtual void InnerAssignOverride(IPropertyValue propertyValue, IMeasureUnit measureUnit)
        {
            // Writes straight to the owner for this source without checking uniqueness in tables;
            // derived types may override this step.
            PropertyOwner.StaticAssign(ContractPropertySource, propertyValue, measureUnit, null);
        }
        
        /// <inheritdoc />
        protected override (IPropertyValue Value, IMeasureUnit MeasureUnit) CalculateValue()
        {
            IPropertyValue value;
            IMeasureUnit measureUnit;
            
            // True only when a value is assigned and it reports IsAlive; a dead assigned value is
            // treated like a missing one.
            bool isNotNullContractPropValueAlive = AssignedContractPropValue is { IsAlive: true };
            // Three cases in order: no live value with defaults allowed takes the template's value
            // and unit, a live value wins over any default, and otherwise both results are null.
            if (!isNotNullContractPropValueAlive && ContractPropertySource.IsDefaultIfEmpty)
            {
                IProperty templateProperty = ContractPropertySource.DefaultPropertyValueProperty;
                value = templateProperty.Value;
                measureUnit = templateProperty.MeasureUnit;
            }
            else if (isNotNullContractPropValueAlive)
            {
                value = AssignedContractPropValue.PropertyValue;
                // Values that are not doubles get no unit, even if the assigned value carries one.
                measureUnit = IsDouble ? DetectMeasureUnit(AssignedContractPropValue.MeasureUnit) : null;
            }
            else
            {
                value = null;
                measureUnit = null;
            }

            // Clears the flag raised by SetUniqueValue, ResetUniqueValue and the Definition
            // setter.
            NeedRefreshCache = false;

            // Write access is evaluated again on every calculation.
            EvaluateWriteAccess();

            return (value, measureUnit);
        }

        /// <inheritdoc />
        protected override void InnerDeleteValue()
        {
            PropertyOwner.StaticDelete(ContractPropertySource, null);
        }

        /// <inheritdoc />
        protected override void OnProcessWriteAccessChangedEvent(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
        }

        #endregion

        #region Properties of ContractProperty

        /// <inheritdoc />
        public override bool WriteAccess => true;
        
        /// <summary> Property owner. </summary>
        public IPropertyOwner PropertyOwner => (IPropertyOwner)PropertyValueOwner;

        /// <inheritdoc />
        public IContractPropValue ContractPropValue => AssignedContractPropValue;

        /// <summary> Contract property value. </summary>
        protected IContractPropValue AssignedContractPropValue
        {
            get
            {
                if (!_isAssignedConceptPropValueCalculated)
                {
                    // The as cast gives null when the owner returns a value that is not an
                    // IContractPropValue, and that null is cached.
                    _assignedContractPropValue = PropertyOwner.GetAssignedPropValue(ContractPropertySource) as IContractPropValue;
                    _isAssignedConceptPropValueCalculated = true;
                }

                return _assignedContractPropValue;
            }
        }

        /// <inheritdoc />
        /// <summary> Resets the cached assigned contract property value when evaluation is needed. </summary>
        protected override void SetNeedEvaluateOverride(bool newNeedEvaluate)
        {
            base.SetNeedEvaluateOverride(newNeedEvaluate);
            // Only a request to evaluate drops the cache; passing false leaves the cached value in
            // place.
            if (newNeedEvaluate)
                _isAssignedConceptPropValueCalculated = false;
        }

        /// <summary> Sets <see cref="IUniqueValue"/> of calculated value. </summary>
        public void SetUniqueValue()
        {
            // Forcing a refresh and evaluation makes the Value hash and signature used below
            // current.
            NeedRefreshCache = true;
            InnerEvaluate();
            if (AssignedContractPropValue != null)
                SetUniqueValueOverride();
        }

        /// <summary> Gets the table value to attach the unique value to. </summary>
        protected ITablePropertyValue GetTablePropertyValueForUniqueValue()
        {
            ITablePropertyValue result = null;
            ITablePropertyRow contractPropertyValueRow = Owner as ITablePropertyRow;
            // Short-circuiting means the column cast is evaluated only when Owner is a table row;
            // the result stays null when the column is not unique in its table.
            if (contractPropertyValueRow is not null && ((ITablePropertyDefinitionColumn)ContractPropertySource).IsUniqueInTable)
                result = contractPropertyValueRow.OwningValue;
            return result;
        }

        /// <summary> <see cref="SetUniqueValue"/> that relies on the certain conditions being met only. </summary>
        protected virtual void SetUniqueValueOverride()
        {
            ITablePropertyValue tablePropertyValue = GetTablePropertyValueForUniqueValue();
            // Hash and signature come from the freshly evaluated Value; a null table value means
            // the unique value is not tied to a table.
            AssignedContractPropValue.InnerSetUniqueValue(ContractPropertySource, Value.Hash, Value.GetSignature(), tablePropertyValue);
        }

        /// <summary> Resets <see cref="IUniqueValue"/> of calculated value. </summary>
        public void ResetUniqueValue()
        {
            NeedRefreshCache = true;
            InnerEvaluate();
            // Does nothing when no value is assigned or it has no unique value.
            AssignedContractPropValue?.UniqueValue?.Delete();
        }

        /// <inheritdoc cref="IProperty.Definition" />
        public override IPropertyDefinition Definition
        {
            get
            {
                return InnerPropertyDefinition;
            }
            set
            {
                // Assigning the same instance again does not request a cache refresh.
                if (ReferenceEquals(InnerPropertyDefinition, value))
                    return;
                InnerPropertyDefinition = value;
                NeedRefreshCache = true;
            }
        }

        /// <inheritdoc />
        public override string DisplayName => ContractPropertySource.DisplayName;

        /// <inheritdoc />
        public override bool IsLinked => ContractPropertySource.IsLinked;
        
        /// <inheritdoc />
        public override bool IsUnique => ContractPropertySource.IsUnique;

        /// <inheritdoc />
        public override bool IsOwn => false;

        /// <inheritdoc />
        public override IEvaluationPropertyInfo EvaluationPropertyInfo
        {
            get
            {
                if (_evaluationPropertyInfo is not null)
                    return _evaluationPropertyInfo;

                _evaluationPropertyInfo = Registry.FormulasPackageRegistry.CreateEvaluationInfo();
                _evaluationPropertyInfo.Property = this;
                return _evaluationPropertyInfo;
            }
        }

        /// <inheritdoc />
        public override ILinkedPropertyInfo LinkedPropertyInfo
        {
            get
            {
                // Non-linked properties always return null, even if an info object was created
                // earlier.
                if (!IsLinked)
                    return null;
                
                if (_linkedPropertyInfo is not null)
                    return _linkedPropertyInfo;

                _linkedPropertyInfo = Registry.FormulasPackageRegistry.CreateLinkedPropertyInfo();
                _linkedPropertyInfo.Property = this;
                return _linkedPropertyInfo;
            }
        }

        #endregion

        /// <inheritdoc />
        protected ContractProperty(IPropertyOwner propertyOwner, IPropertiesModelRegistry registry, OwnerPropertyOptions options) : base(propertyOwner, registry, options)
        {
        }

        #region Properties for contract

        /// <inheritdoc />
        public override IPropertyQualifier Qualifier
        {
            get => ContractPropertySource;
            // A value that is not an IConceptPropertySource causes an InvalidCastException; null
            // passes the cast and then fails Validate.
            set => ContractPropertySource = (IConceptPropertySource)value;
        }

        /// <summary> Contract property source. </summary>
        public override IContractPropertySource ContractPropertySource
        {
            get
            {
                return _contractPropertySource;
            }
            protected set
            {
                // Re-setting the same instance skips validation.
                if (ReferenceEquals(_contractPropertySource, value))
                    return;
                _contractPropertySource = value;
                Validate();
            }
        }

        private void Validate()
        {
            // The message uses the contract and definition names for context.
            if (ContractPropertySource == null)
                throw new System.InvalidOperationException(string.Format(StringResources.ContractPropertySourceEmpty, Contract.Name, Definition.Name));
        }

        #endregion

        /// <inheritdoc />
        protected override IPropertyValueProxy PrevalidatePropertyChanging(IPropertyValueProxy propertyValueProxy)
        {
            // Validation before a change is delegated to the MDM manager, which returns the proxy
            // to use.
            return Registry.MdmPackageRegistry.MdmManager.PrevalidatePropertyChanging(this, propertyValueProxy);
        }
    }
}
