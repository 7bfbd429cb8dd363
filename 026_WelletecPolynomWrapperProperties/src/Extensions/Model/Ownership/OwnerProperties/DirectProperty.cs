/*
 * Models a property whose value is stored directly on its owner, in a role record that the owner
 * looks up or creates for the current definition. The record is looked up lazily and cached. The
 * cache is dropped when the definition changes or re-evaluation is requested. Assigning or
 * deleting writes to the record, refreshes the cached value and notifies the owner, then repeats
 * the same operation on every clone the owner's qualifier lists. Subscriptions watch the owner's
 * definition, the record's value and unit, and the definition's name.
 */
using System.Collections.Generic;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties
{
	public class DirectProperty : Property, IDirectProperty
	{
		private readonly IPropertiesModelRegistry _registry;
		/// <summary>
		/// A separate flag lets a null lookup result be cached too, so GetRolePropDef is not called
		/// again on every read while no record exists.
		/// </summary>
		private bool _isDirectPropValueCalculated;
		private IDirectPropValue? _directPropValue;

		public DirectProperty(
			IPropertyValueOwner propertyValueOwner,
			IPropertyDefinition propertyDefinition,
			IPropertiesModelRegistry registry,
			OwnerPropertyOptions options) : base(propertyValueOwner, registry, options)
		{
			_registry = registry;
			InnerPropertyDefinition = propertyDefinition;
		}

		public IDirectPropValue? DirectPropValue
		{
			get
			{
				if (!_isDirectPropValueCalculated)
				{
					_directPropValue = Definition == null ? null : PropertyValueOwner.GetRolePropDef(Definition);
					_isDirectPropValueCalculated = true;
				}

				return _directPropValue;
			}

			private set
			{
				_directPropValue = value;
				_isDirectPropValueCalculated = true;
			}
		}

		public override IContract Contract => _registry.ConceptsPackageRegistry.OwnConcept;

		public override IPropertyDefinition Definition
		{
			get => InnerPropertyDefinition;
			set
			{
				// Setting the same definition object keeps the stored record. A different one
				// deletes the old value first, then forces a fresh lookup on the next read.
				if (ReferenceEquals(InnerPropertyDefinition, value))
				{
					return;
				}

				InnerDeleteValue();
				InnerPropertyDefinition = value;
				_isDirectPropValueCalculated = false;
			}
		}

		public override IContractPropertySource ContractPropertySource { get; protected set; }

		public override string? DisplayName => ((IAbleToHaveChangeableName?)Definition)?.Name;

		private IPropertyOwner? PropertyOwner => PropertyValueOwner as IPropertyOwner;

		public override bool IsLinked => false;

		public override bool IsUnique => false;

		public override bool IsOwn => true;

		public override IEvaluationPropertyInfo? EvaluationPropertyInfo => null;

		public override ILinkedPropertyInfo? LinkedPropertyInfo => null;

		/// <summary>
		/// The setter casts, so assigning a qualifier that is not an IPropertyDefinition throws
		/// InvalidCastException.
		/// </summary>
		public override IPropertyQualifier? Qualifier { get => Definition; set => Definition = (IPropertyDefinition)value; }

		protected override void SetNeedEvaluateOverride(bool newNeedEvaluate)
		{
			base.SetNeedEvaluateOverride(newNeedEvaluate);

			if (newNeedEvaluate)
			{
				// Only a request to re-evaluate clears the cache, so the next read asks the owner
				// again for a record that may have been created or removed meanwhile.
				_isDirectPropValueCalculated = false;
			}
		}

		public override bool WriteAccess => PropertyValueOwner.WriteAccess;

		protected override (IPropertyValue? Value, IMeasureUnit? MeasureUnit) CalculateValue()
		{
			var value = DirectPropValue?.PropertyValue;
			// With no record both value and unit are null; otherwise the stored unit passes
			// through DetectMeasureUnit.
			IMeasureUnit? measureUnit = DirectPropValue == null ? null : DetectMeasureUnit(DirectPropValue.MeasureUnit);
			return (value, measureUnit);
		}

		protected virtual void EvaluatePartial()
		{
		}

		protected override void InnerDeleteValue()
		{
			// With nothing stored, no change event is raised and no clone is touched.
			if (DirectPropValue == null)
			{
				return;
			}

			var oldPropertyValue = DirectPropValue.PropertyValue;

			((IDeleteable)DirectPropValue).Delete();
			// The private setter also marks the cache as calculated, so the getter will not query
			// the owner again for this definition.
			DirectPropValue = null;
			UpdateValueInCache();
			PropertyValueOwner.OnPropertyValueChanged(oldPropertyValue, null, Contract, Definition);

			//если есть копии, запустить удаление у них
			var propertiesQualifier = PropertyOwner?.GetRolePropertyQualifier(Definition);
			if (propertiesQualifier == null)
			{
				return;
			}

			// Each clone's owner deletes its own copy; the whole qualifier is cast to
			// IContractPropertySource.
			foreach (var clone in propertiesQualifier.ClonedImpls)
			{
				clone.PropOwnerImpl.StaticDelete((IContractPropertySource)clone.PropertyQualifier, null);
			}
		}

		protected override void InnerAssign(IPropertyValue propertyValue, IMeasureUnit? measureUnit)
		{
			InnerEvaluate();
			// A missing record is created on demand. An existing record holding the very same
			// value and unit objects, compared by reference, is left alone and no event fires.
			if (DirectPropValue == null)
			{
				DirectPropValue = PropertyValueOwner.EnsureRolePropDef(Definition);
				if (DirectPropValue == null)
				{
					// If the owner cannot provide a record, the assignment is dropped silently.
					return;
				}
			}
			else if (ReferenceEquals(DirectPropValue.PropertyValue, propertyValue) &&
				ReferenceEquals(DirectPropValue.MeasureUnit, measureUnit))
			{
				return;
			}
			
			var oldPropertyValue = DirectPropValue.PropertyValue;
			DirectPropValue.PropertyValue = propertyValue;
			DirectPropValue.MeasureUnit = measureUnit;
			UpdateValueInCache();
			PropertyValueOwner.OnPropertyValueChanged(oldPropertyValue, propertyValue, Contract, Definition);

			//если есть копии, запустить присваивание у них
			var propertiesQualifier = PropertyOwner?.GetRolePropertyQualifier(Definition);
			if (propertiesQualifier == null)
			{
				return;
			}

			// Clones receive the same value and unit objects, not copies made here.
			foreach (var clone in propertiesQualifier.ClonedImpls)
			{
				clone.PropOwnerImpl.StaticAssign((IContractPropertySource)clone.PropertyQualifier, propertyValue, measureUnit, null);
			}
		}

		protected override void InnerSubscribe(IDictionary<SubscriptionInfo, List<IPublisher>> publishersDictionary)
		{
			// The indexer runs before the IgnoreValues check, so the dictionary must always
			// contain DefaultSubscriptionInfo or KeyNotFoundException is thrown.
			List<IPublisher> generalPublishers = publishersDictionary[DefaultSubscriptionInfo];
			if (IgnoreValues)
			{
				return;
			}

			generalPublishers.Add(PropertyValueOwner.PropDef);

			if (DirectPropValue != null)
			{
				generalPublishers.Add(new MemberProxy(DirectPropValue, nameof(DirectPropValue.PropertyValue)));
				// Only double-valued properties watch the unit, since only those are affected by a
				// unit change.
				if (IsDouble)
				{
					generalPublishers.Add(new MemberProxy(DirectPropValue, nameof(DirectPropValue.MeasureUnit)));
				}
			}

			if (Definition != null)
			{
				generalPublishers.Add(new MemberProxy(Definition, nameof(Definition.Name)));
			}
		}

		/// <summary>
		/// Changes pass through unaltered; no prevalidation is applied to direct properties.
		/// </summary>
		protected override IPropertyValueProxy PrevalidatePropertyChanging(IPropertyValueProxy propertyValueProxy)
		{
			return propertyValueProxy;
		}

		protected override void OnProcessWriteAccessChangedEvent(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
		{
		}
	}
}
