/*
 * Represents a viewpoint table definition as a model object that acts as a property value owner.
 * Nearly all owner work is handed to a behavior object that the ownership registry's model objects
 * factory creates for this instance in the constructor. A few owner members are fixed here
 * instead: formulas and scopes come back empty, the tile image is null, rights come from this
 * object's own data, and value changes are ignored. Auto-appointed concepts are a calculated
 * collection that the concepts registry derives from an empty built-in list, with no publishers
 * that would trigger a new derivation. The element factory is resolved from data on every access,
 * and CalculateRight reads the right of that factory's group and starts watching the group for
 * right changes on the first call that finds one.
 */
#nullable enable
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
	public class ViewpointTableDefinition : ModelObject, IViewpointTableDefinition
	{
		public ViewpointTableDefinition(IViewpointTableDefinitionData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
			: base(data, subscriptionsManager, registry)
		{
			// This must be assigned before the next line, because the behavior is created through
			// this registry; the base constructor receives the same registry.
			_registry = registry;
			// The behavior gets this instance as its owner and is set only here. Almost every
			// IPropertyValueOwner and IDirectPropValueOwner member below forwards to it, so it
			// must be non-null once construction ends.
			_propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
		}

		/// <summary>
		/// This is a get-only auto-property, so it can be assigned only in the constructor and
		/// keeps the same registry for the object's lifetime.
		/// </summary>
		private IPropertiesModelRegistry _registry { get; }
		private IPropertyValueOwnerBehavior _propertyValueOwnerBehavior { get; }
		/// <summary>
		/// The members factory is looked up through the registry on each access rather than cached.
		/// </summary>
		protected IMembersFactory MembersFactory { get => _registry.CommonModelRegistry.MembersFactory; }

		#region IPropertyValueOwner

		/// <summary>
		/// Both the getter and the setter go straight to the behavior, so this object keeps no copy
		/// of the hash.
		/// </summary>
		public int Hash { get { return _propertyValueOwnerBehavior.Hash; } set { _propertyValueOwnerBehavior.Hash = value; } }
		public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;
		public IModelCollection<IContract> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;
		public IModelCollection<IContract> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;
		/// <summary>
		/// The weak-reference field is passed by ref so the members factory can store the member it
		/// ensures. Because the field holds only a weak reference, this object alone does not keep
		/// that member alive. DeriveAutoAppointedConcepts produces the collection contents, and
		/// SubscribeAutoAppointedConcepts supplies the publishers that would cause a new
		/// derivation.
		/// </summary>
		public IModelCollection<IConcept> AutoAppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts, SubscribeAutoAppointedConcepts).Collection;
		/// <summary>
		/// Unlike the surrounding collections, appointed formulas are not taken from the behavior;
		/// they come from the base class's empty collection, and Scopes below works the same way.
		/// </summary>
		public IModelCollection<IAppointedFormula> AutoAppointedFormulas => GetEmptyCollection<IAppointedFormula>();
		public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;
		public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;
		public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;
		public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;
		public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;
		public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;
		public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;
		public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;
		public IModelCollection<IOwnerScope> Scopes => GetEmptyCollection<IOwnerScope>();
		public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;
		public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
		{
			return _propertyValueOwnerBehavior.GetProperties(options);
		}
		/// <summary>
		/// Prefetched is a plain auto-property stored on this object, not forwarded to the
		/// behavior.
		/// </summary>
		public bool Prefetched { set; get; }
		/// <summary>
		/// A viewpoint table definition has no tile image property, so this always returns null.
		/// </summary>
		public IProperty TileImage => null;

		public IContractRealization RealizeContract(IContract contract)
		{
			return _propertyValueOwnerBehavior.RealizeContract(contract);
		}

		public bool DerealizeContract(IContract contract)
		{
			return _propertyValueOwnerBehavior.DerealizeContract(contract);
		}
		public bool CanRealizeContract(IContract contract)
		{
			return _propertyValueOwnerBehavior.CanRealizeContract(contract);
		}

		public bool CanDerealizeContract(IContract contract)
		{
			return _propertyValueOwnerBehavior.CanDerealizeContract(contract);
		}
		public IContractRealization EnsureRoleRealizedContract(IContract obj)
		{
			return _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);
		}
		public IContractRealization GetRoleRealizedContract(IContract obj)
		{
			return _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);
		}
		public bool RemoveRoleRealizedContract(IContract obj)
		{
			return _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);
		}
		public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj)
		{
			return _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);
		}
		public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj)
		{
			return _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);
		}
		public bool RemoveRoleContractPropertySource(IContractPropertySource obj)
		{
			return _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);
		}
		public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj)
		{
			return _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);
		}
		public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj)
		{
			return _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);
		}
		public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj)
		{
			return _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);
		}
		public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj)
		{
			return _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);
		}
		public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj)
		{
			return _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);
		}
		public bool RemoveRolePropertyQualifier(IPropertyQualifier obj)
		{
			return _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);
		}
		public IOwnerProperties GetOwnerProperties(bool ignoreEvents)
		{
			return _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);
		}
		public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
		{
			return _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);
		}
		public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
		{
			return _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();
		}
		public IPropertyValue GetPropertyValue(string propDefCode)
		{
			return _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);
		}
		public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents)
		{
			return _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);
		}

		public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents)
		{
			return _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);
		}
		public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
		{
			return _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);
		}

		/// <summary>
		/// The contract property source argument is ignored: every property of this owner gets the
		/// right stored on this object's own data.
		/// </summary>
		public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
		{
			return Data.Right;
		}

		/// <summary>
		/// To match the method above, the only publisher returned is this object's data, whatever
		/// source is passed, so right changes are signalled by changes to that data.
		/// </summary>
		public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
		{
			return new[] { Data };
		}
		
		public void SetProtection(byte protection)
		{
			_propertyValueOwnerBehavior.SetProtection(protection);
		}
		public bool TryGetProtection(out byte protection)
		{
			return _propertyValueOwnerBehavior.TryGetProtection(out protection);
		}
		public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null)
		{
			return _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);
		}
		public void ClonePropertyValue(IConceptPropertySource conceptPropertySource)
		{
			_propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);
		}
		public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier)
		{
			return _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);
		}
		public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null)
		{
			_propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);
		}
		public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit)
		{
			return _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);
		}

		public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
		{
			return _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);
		}
		public void ClonePropertyValues(IContract contract)
		{
			_propertyValueOwnerBehavior.ClonePropertyValues(contract);
		}
		public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null)
		{
			_propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);
		}
		public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
		{
			return _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);
		}
		public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier)
		{
			return _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);
		}
		public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner)
		{
			_propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);
		}
		public void CopyPropertyValues(IPropertyOwner dstOwner)
		{
			_propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);
		}
		public void AddDynamicProperty(IContractPropertySource contractPropertySource)
		{
			_propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);
		}
		/// <summary>
		/// The public name differs from the call: the realization returned is the behavior's manual
		/// contract realization for the contract.
		/// </summary>
		public IContractRealization GetContractRealization(IContract contract)
		{
			return _propertyValueOwnerBehavior.GetManualContractRealization(contract);
		}
		public byte GetProtection()
		{
			return _propertyValueOwnerBehavior.GetProtection();
		}
		public ISet<IContract> GetRealizedContracts()
		{
			return _propertyValueOwnerBehavior.GetRealizedContracts();
		}
		public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
		{
			_propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);
		}
		public bool Realizes(IContract contract)
		{
			return _propertyValueOwnerBehavior.Realizes(contract);
		}

		/// <summary>
		/// The optional contract realization defaults to null and is passed on unchanged, so any
		/// uniqueness rules are those of the behavior.
		/// </summary>
		public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit,
			 IContractRealization contractRealization = null)
		{
			return _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);
		}
		#endregion

		/// <summary>
		/// The built-in concept list is always empty, so the derivation below asks the concepts
		/// registry for the high independent concepts of an empty input.
		/// </summary>
		private IList<IConcept> BuiltInConcepts()
		{
			return Array.Empty<IConcept>();
		}
		/// <summary>
		/// This is the derivation function handed to the calculated collection member in
		/// AutoAppointedConcepts; it runs whenever that member computes its contents.
		/// </summary>
		private IEnumerable<IConcept> DeriveAutoAppointedConcepts()
		{
			return _registry.ConceptsPackageRegistry.GetHighIndependentConcepts(BuiltInConcepts());
		}

		/// <summary>
		/// An empty publisher list means no event source is registered that would cause the
		/// auto-appointed concepts to be derived again.
		/// </summary>
		private IList<IPublisher> SubscribeAutoAppointedConcepts()
		{
			return new List<IPublisher>();
		}

		/// <summary>
		/// This explicit interface implementation returns the same Data object, typed as the
		/// interface expects. It compiles because IViewpointTableDefinitionData converts to
		/// ICustomPropertyValueOwnerData by reference.
		/// </summary>
		ICustomPropertyValueOwnerData IPropertyValueOwner.Data
		{
			get
			{
				return Data;
			}
		}

		/// <summary>
		/// As above, this returns the same Data object under the IPropertyOwner view, relying on
		/// IViewpointTableDefinitionData converting to IPropertyValueOwnerData.
		/// </summary>
		IPropertyValueOwnerData IPropertyOwner.Data
		{
			get
			{
				return Data;
			}
		}

		/// <summary>
		/// This field is null until AutoAppointedConcepts is first read; it is written only through
		/// the ref argument in that property.
		/// </summary>
		WeakReference<ICalculatedCollectionMember<IConcept>> _autoAppointedConceptsMember;

		#region IDirectPropValueOwner

		/// <summary>
		/// The direct property values and the property definitions below both come from the
		/// behavior, like the IPropertyValueOwner members.
		/// </summary>
		public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

		public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;

		/// <summary>
		/// The body is empty, so property value changes reported to this owner have no effect here.
		/// </summary>
		public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue,
			IContract concept, IPropertyDefinition propDef)
		{
		}

		/// <summary>
		/// The ensure, get and remove methods for the PropDef role forward to the behavior with
		/// their argument unchanged.
		/// </summary>
		public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
		{
			return _propertyValueOwnerBehavior.EnsureRolePropDef(obj);
		}

		public IDirectPropValue GetRolePropDef(IPropertyDefinition obj)
		{
			return _propertyValueOwnerBehavior.GetRolePropDef(obj);
		}

		public bool RemoveRolePropDef(IPropertyDefinition obj)
		{
			return _propertyValueOwnerBehavior.RemoveRolePropDef(obj);
		}

		/// <summary>
		/// The proxy is passed through untouched, and the value the behavior assigns is returned.
		/// </summary>
		public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy)
		{
			return _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);
		}
		#endregion

		/// <summary>
		/// On every access this asks the model objects factory to create an object for the stored
		/// factory data and casts the result. If the result is not an IElementFactory, the cast
		/// throws an InvalidCastException.
		/// </summary>
		public IElementFactory ElementFactory
		{
			get => (IElementFactory)_registry.ModelObjectsFactory.Create(Data.ElementFactory);
		}
		/// <summary>
		/// This hides the base Data with the more specific type. It casts on every read and throws
		/// if the base data is not an IViewpointTableDefinitionData.
		/// </summary>
		public new IViewpointTableDefinitionData Data { get => (IViewpointTableDefinitionData)base.Data; }

		/// <summary>
		/// Deletion goes through the data object's PrivateDelete; this object does no cleanup of
		/// its own.
		/// </summary>
		public void Delete()
		{
			Data.PrivateDelete();
		}

		/// <summary>
		/// Returns the right of the factory's group, or null when there is no factory, no group or
		/// no group data. The first call that finds the group also starts watching it for right
		/// changes, so callers should call this once before they rely on change events.
		/// </summary>
		public Right? CalculateRight()
		{
			// The null-conditional chain makes group null when the factory, its group or the
			// group's data is missing. ElementFactory is evaluated once here, so the factory
			// lookup above runs once per call.
			var group = ElementFactory?.Group?.Data;
			// The provider is created only once per instance, on the first call that resolves a
			// group. Later calls reuse it and do not subscribe again, even if the factory's group
			// has changed since then.
			if (_rightChangedEventProvider == null && group != null)
			{
				// The provider receives this object as its source, and keeping it in a field lets
				// the subscription last as long as this instance.
				_rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);

				// The group passed here is whatever was resolved on this first call.
				_rightChangedEventProvider.SubscribeFor(group);
			}

			// With no group resolved, the result is null even when a provider already exists from
			// an earlier call.
			return group?.Right;
		}

		/// <summary>
		/// This field is null until CalculateRight first resolves a group; no shown code resets it.
		/// </summary>
		ModelObjectRightChangedEventProvider _rightChangedEventProvider;

		/// <summary>
		/// Both reading and writing the identifier go directly through to the data object.
		/// </summary>
		public Guid Id { get => Data.Id; set => Data.Id = value; }
	}
}
