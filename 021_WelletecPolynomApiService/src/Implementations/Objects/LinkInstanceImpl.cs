/*
 * Adapts a link instance from the FullMdm layer to the API service's object model, serving
 * numbered operations, member collections, value reads and change notifications from the wrapped
 * ILinkInstance. A caller passes a byte index, and each dispatcher tests it against metadata
 * descriptors in a fixed order. It then reads parameters from the operation by slot and swaps
 * API-side implementation objects for their FullMdm counterparts. After calling the link instance,
 * it converts the result back through ObjectManager. Each dispatcher asks the base class first, so
 * an index the base handles never reaches the link-specific checks. The capability properties all
 * return the one stored LinkInstance, only typed as different interfaces.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using IWrapperPropertyOwner = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
using IWrapperPropertyValueOwner = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner;
using IPropertyQualifier = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier;
using IProperty = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty;
using IOwnerProperties = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties;
using IWrapperPropertyDefinition = Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	/// <summary>
	/// Every delegated call in this class goes to the link instance given to the constructor,
	/// either directly or through one of the interface-typed properties below.
	/// </summary>
	internal class LinkInstanceImpl : ModelObjectImpl,
		ILinkInstanceImpl
	{
		/// <summary>
		/// The base gets the LinkInstance metadata descriptor, and the same descriptor is passed to
		/// Match for the interface-inherited TileImage and Id members.
		/// </summary>
		internal LinkInstanceImpl(ObjectManager objectManager,
			ILinkInstance fullMdmLinkInstance):
			base(objectManager, Meta.Meta.LinkInstance, fullMdmLinkInstance, true)
		{
			// The typed reference is kept here so that link-specific members such as SourceLink
			// and GetContractRealization can be called without casting.
			LinkInstance = fullMdmLinkInstance;
		}

		public ILinkInstance LinkInstance { get; }


		/// <summary>
		/// Handlers call property-owner operations through this property, but it returns the same
		/// object as LinkInstance.
		/// </summary>
		public IPropertyOwner PropertyOwner
		{
			get { return LinkInstance; }
		}


		public IPropertyValueOwner PropertyValueOwner
		{
			get { return LinkInstance; }
		}


		public IAbleToHaveId AbleToHaveId
		{
			get { return LinkInstance; }
		}

		/// <summary>
		/// Used only by the Delete handler in ExecuteOperation.
		/// </summary>
		public IDeleteableApiObject DeleteableApiObject
		{
			get { return LinkInstance; }
		}

		/// <summary>
		/// Returns the value of ReturnResult or ReturnVoid for the first matching descriptor, or
		/// false when no descriptor matches.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			// The base is asked first, so a descriptor it matches takes precedence over every
			// check below.
			if(base.ExecuteOperation(operationImpl, index)) return true;
			if(Meta.Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
			{
				// Every object parameter follows one pattern: null is allowed, a non-null value is
				// checked by EnsureValidOrNull under its parameter name, and then it is unwrapped.
				// For example, a null group becomes a null BaseGroup argument, while a valid group
				// passes its BaseGroup on.
				var contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
				if(contextGroupImpl != null)
					contextGroupImpl.EnsureValidOrNull("contextGroup");
				// The int in slot 1 is cast straight to PropertyCollectionOptions, so flag values
				// pass through unchanged.
				var options = operationImpl.GetParam<int>((byte) (1));
				var propertyCollectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
				// The caller's collection identifier is forwarded to the helper together with this
				// object and the link instance.
				var apiPropertyCollectionId = PropertyCollectionHelper.GetProperties(this, LinkInstance, ObjectManager, propertyCollectionId, (contextGroupImpl != null)? contextGroupImpl.BaseGroup:null, (PropertyCollectionOptions) (options));
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) apiPropertyCollectionId);
			}
			// Reads the same parameters as the handler above but calls
			// GetPropertiesOnlyFromContextGroup.
			if(Meta.Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
			{
				var contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
				if(contextGroupImpl != null)
					contextGroupImpl.EnsureValidOrNull("contextGroup");
				var options = operationImpl.GetParam<int>(1);
				var propertyCollectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
				var apiPropertyCollectionId = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, LinkInstance, ObjectManager, propertyCollectionId, (contextGroupImpl != null)? contextGroupImpl.BaseGroup:null, (PropertyCollectionOptions) (options));
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) apiPropertyCollectionId);
			}
			// The protection value is narrowed to byte by way of int, so it arrives unchanged only
			// in the range 0..255. In an unchecked context, 300 would arrive as 44.
			if(Meta.Meta.IntfPropertyOwner.GetProtection.Match(index))
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) (byte) (int) PropertyOwner.GetProtection());
			if(Meta.Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
			{
				var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				if(propertyDefinitionImpl != null)
					propertyDefinitionImpl.EnsureValidOrNull("propertyDefinition");
				// A null definition is passed on as null and is not rejected here.
				PropertyOwner.CreateOwnProperty((propertyDefinitionImpl != null)? propertyDefinitionImpl.PropertyDefinition:null);
				return operationImpl.ReturnVoid();
			}
			if(Meta.Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
			{
				// A null list leaves definitions empty, and CreateOwnProperties is still called
				// with an empty sequence.
				var propertyDefinitions = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
				var definitions = new List<IPropertyDefinition>();
				if(propertyDefinitions != null)
				{
					foreach(var definition in propertyDefinitions)
					{
						// An entry that does not resolve to a definition adds null through the
						// null-conditional. For example, three entries with one unresolved give
						// two non-null definitions after the filter below.
						definitions.Add(ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(definition, true)?.PropertyDefinition);
					}
				}

				// The filter is lazy, so it runs only when CreateOwnProperties enumerates the
				// sequence.
				var collection = definitions.Where(item=>item != null);
				PropertyOwner.CreateOwnProperties(collection);
				return operationImpl.ReturnVoid();
			}
			if(Meta.Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
			{
				var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				if(propertyDefinitionImpl != null)
					propertyDefinitionImpl.EnsureValidOrNull("propertyDefinition");
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) PropertyOwner.DeleteOwnProperty((propertyDefinitionImpl != null)? propertyDefinitionImpl.PropertyDefinition:null));
			}
			// Slot 0 holds the definition, slot 1 the contract and slot 2 the optional value data.
			if(Meta.Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
			{
				var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				if(definitionImpl != null)
					definitionImpl.EnsureValidOrNull("definition");
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				// Stays null when no value data is passed, and then AssignPropertyValue receives
				// null.
				IPropertyValueData valueData = null;
				var valueData1 = operationImpl.GetParam<ApiPropValueData>(2);
				if(valueData1 != null)
				{
					// The proxy needs the wrapper definition, which GetWrapperPropertyDefinition
					// reads again from slot 0, so this path expects a definition whenever value
					// data is supplied.
					var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager,
						GetWrapperPropertyDefinition(operationImpl), valueData1);
					// The flag is true only when ValueData is present. Hash is dereferenced
					// without a check, so supplied value data must carry a Hash.
					valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, valueData1.ValueData != null, valueData1.Hash.Hash, valueData1.Hash.Signature);
				}
				// The assigned value is converted back to API object data before it is returned.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwner.AssignPropertyValue((definitionImpl != null)? definitionImpl.PropertyDefinition:null, (contractImpl != null)? contractImpl.Contract:null, valueData)));
			}
			if(Meta.Meta.IntfPropertyOwner.Evaluate.Match(index))
			{
				PropertyOwner.Evaluate();
				return operationImpl.ReturnVoid();
			}
			// Unpacks its parameters exactly like the assign handler, but calls
			// IsValueValidByUniqueness on LinkInstance directly.
			if(Meta.Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
			{
				var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				if(definitionImpl != null)
					definitionImpl.EnsureValidOrNull("definition");
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				IPropertyValueData valueData = null;
				var valueData1 = operationImpl.GetParam<ApiPropValueData>(2);
				if(valueData1 != null)
				{
					var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager,
						GetWrapperPropertyDefinition(operationImpl), valueData1);
					valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, valueData1.ValueData != null, valueData1.Hash.Hash, valueData1.Hash.Signature);
				}
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) LinkInstance.IsValueValidByUniqueness((definitionImpl != null)? definitionImpl.PropertyDefinition:null, (contractImpl != null)? contractImpl.Contract:null, valueData));
			}
			if(Meta.Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
			{
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				// The realization returned by RealizeContract is converted to API object data,
				// while DerealizeContract below returns its result as a plain object.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwner.RealizeContract((contractImpl != null)? contractImpl.Contract:null)));
			}
			if(Meta.Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
			{
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) PropertyOwner.DerealizeContract((contractImpl != null)? contractImpl.Contract:null));
			}
			if(Meta.Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
			{
				var contractPropertySourceImpl = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
				if(contractPropertySourceImpl != null)
					contractPropertySourceImpl.EnsureValidOrNull("contractPropertySource");
				PropertyOwner.AddDynamicProperty((contractPropertySourceImpl != null)? contractPropertySourceImpl.ContractPropertySource:null);
				return operationImpl.ReturnVoid();
			}
			// Matched against the IntfDeleteableApiObject descriptor rather than the
			// property-owner one.
			if(Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
			{
				DeleteableApiObject.Delete();
				return operationImpl.ReturnVoid();
			}
			if(Meta.Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
			{
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) PropertyOwner.CanRealizeContract((contractImpl != null)? contractImpl.Contract:null));
			}
			if(Meta.Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
			{
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) PropertyOwner.CanDerealizeContract((contractImpl != null)? contractImpl.Contract:null));
			}
			if(Meta.Meta.IntfPropertyOwner.RealizesByContract.Match(index))
			{
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) PropertyOwner.Realizes((contractImpl != null)? contractImpl.Contract:null));
			}
			// Has no context-group parameter, so options sits in slot 0 and the collection
			// identifier in slot 1.
			if(Meta.Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
			{
				var options = operationImpl.GetParam<int>(0);
				var propertyCollectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
				var apiPropertyCollectionId = PropertyCollectionHelper.GetProperties(this, LinkInstance, ObjectManager, propertyCollectionId, (PropertyCollectionOptions) (options));
				// ReSharper disable once RedundantCast
				return operationImpl.ReturnResult((object) apiPropertyCollectionId);
			}
			if(Meta.Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
			{
				var propDefCode = operationImpl.GetParam<string>(0);
				// The cast binds the call to the IPropertyOwner member GetPropertyValue. The code
				// string is passed as given, including null.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((IPropertyOwner)LinkInstance).GetPropertyValue(propDefCode)));
			}
			// The ignoreEvents flag in slot 2 is forwarded unchanged to GetProperty.
			if(Meta.Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
			{
				var propDefCode = operationImpl.GetParam<string>(0);
				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				if(contract != null)
					contract.EnsureValidOrNull("contract");
				var ignoreEvents = operationImpl.GetParam<bool>(2);
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(LinkInstance.GetProperty(propDefCode, (contract != null)? contract.Contract:null, ignoreEvents)));
			}
			if(Meta.Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
			{
				var propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
				if(propertyQualifier != null)
					propertyQualifier.EnsureValidOrNull("propertyQualifier");
				var ignoreEvents = operationImpl.GetParam<bool>(1);
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(LinkInstance.GetProperty((propertyQualifier != null)? propertyQualifier.PropertyQualifier:null, ignoreEvents)));
			}
			if(Meta.Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
			{
				var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
				if(contractImpl != null)
					contractImpl.EnsureValidOrNull("contract");
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(LinkInstance.GetContractRealization((contractImpl != null)? contractImpl.Contract:null)));
			}
			return false;
		}

		/// <summary>
		/// Each matched member wraps a link instance sequence in a new collection object under the
		/// caller's identifier and returns IsAlive() for it. Properties goes through
		/// PropertyCollectionHelper instead.
		/// </summary>
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if(base.GetMemberCollection(operationImpl, index, collectionId)) return true;
			if(Meta.Meta.IntfPropertyOwner.RealizedContracts.Match(index))
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkInstance.RealizedContracts, collectionId).IsAlive();
			if(Meta.Meta.IntfPropertyOwner.AllContracts.Match(index))
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkInstance.AllContracts, collectionId).IsAlive();
			if(Meta.Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkInstance.InheritedConcepts, collectionId).IsAlive();
			if(Meta.Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkInstance.AutoAppointedConcepts, collectionId).IsAlive();
			if(Meta.Meta.IntfPropertyOwner.Properties.Match(index))
				return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, LinkInstance, collectionId).IsAlive();
			// The casts do not change behaviour, so this branch builds the collection the same way
			// as the ones above.
			if(Meta.Meta.IntfPropertyOwner.Scopes.Match(index))
				// ReSharper disable once RedundantCast
				return ((CollectionImpl)new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, (ObjectImpl)this, LinkInstance.Scopes, collectionId)).IsAlive();
			return false;
		}

		/// <summary>
		/// Object-valued members are converted with GetApiObjectData, and Id is returned as its raw
		/// value. TileImage and Id come from interfaces, so their Match calls also take the
		/// LinkInstance descriptor.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if(base.GetValue(index, out value)) return true;
			if(Meta.Meta.IntfPropertyOwner.TileImage.Match(Meta.Meta.LinkInstance, index))
			{
				value = ObjectManager.GetApiObjectData(LinkInstance.TileImage);
				return true;
			}
			if(Meta.Meta.LinkInstance.SourceLinkableItem.Match(index))
			{
				value = ObjectManager.GetApiObjectData(LinkInstance.SourceLinkableItem);
				return true;
			}
			if(Meta.Meta.LinkInstance.DestinationLinkableItem.Match(index))
			{
				value = ObjectManager.GetApiObjectData(LinkInstance.DestinationLinkableItem);
				return true;
			}
			if (Meta.Meta.LinkInstance.SourceLink.Match(index))
			{
				value = ObjectManager.GetApiObjectData(LinkInstance.SourceLink);
				return true;
			}
			if (Meta.Meta.LinkInstance.DestinationLink.Match(index))
			{
				value = ObjectManager.GetApiObjectData(LinkInstance.DestinationLink);
				return true;
			}
			if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.LinkInstance, index))
			{
				value = LinkInstance.Id;
				return true;
			}
			return false;
		}

		/// <summary>
		/// No link-specific member can be written here, so any index the base rejects returns
		/// false.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if(base.SetValue(index, value)) return true;
			return false;
		}

		/// <summary>
		/// Maps wrapper property names to metadata descriptors. Names not listed in the switch are
		/// handled only by the base. The interface-inherited names TileImage and Id also pass the
		/// LinkInstance descriptor, as in GetValue.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
			switch(propertyName)
			{
				case "TileImage":
					EnqueuePropertyEvent(Meta.Meta.LinkInstance, Meta.Meta.IntfPropertyOwner.TileImage);
					break;
				case "SourceLinkableItem":
					EnqueuePropertyEvent(Meta.Meta.LinkInstance.SourceLinkableItem);
					break;
				case "DestinationLinkableItem":
					EnqueuePropertyEvent(Meta.Meta.LinkInstance.DestinationLinkableItem);
					break;
				case "SourceLink":
					EnqueuePropertyEvent(Meta.Meta.LinkInstance.SourceLink);
					break;
				case "DestinationLink":
					EnqueuePropertyEvent(Meta.Meta.LinkInstance.DestinationLink);
					break;
				case "Id":
					EnqueuePropertyEvent(Meta.Meta.LinkInstance, Meta.Meta.IntfAbleToHaveId.Id);
					break;
			}
		}

		/// <summary>
		/// Reads slot 0 as the concrete PropertyDefinitionImpl and walks two levels down to the
		/// wrapper-layer definition.
		/// </summary>
		private IWrapperPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
		{
			return operationImpl.GetParamImpl<PropertyDefinitionImpl>(0).PropertyDefinition
				.WrapperPropertyDefinition;
		}

		/// <summary>
		/// Unlike PropertyValueOwner, which returns the FullMdm object, this returns the
		/// wrapper-layer link instance.
		/// </summary>
		public IWrapperPropertyValueOwner ModelPropertyValueOwner
		{
			get { return LinkInstance.WrapperLinkInstance; }
		}
		public IWrapperPropertyOwner ModelPropertyOwner
		{
			get { return LinkInstance.WrapperLinkInstance; }
		}

		/// <summary>
		/// Returns the collection already registered under this identifier if there is one, and
		/// creates a new one only when the lookup yields null.
		/// </summary>
		public PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
		{
			return ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ?? new PropertyCollectionImpl(ObjectManager, this, LinkInstance, collectionId);
		}
		/// <summary>
		/// Looks the qualifier up in the owner properties from GetTemporalOwnerProperties, passing
		/// true for both flags.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
		{
			return GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
		}

		/// <summary>
		/// Obtains the owner properties from the wrapper link instance through
		/// IWrapperPropertyOwner, with true as the argument.
		/// </summary>
		public IOwnerProperties GetTemporalOwnerProperties()
		{
			return ((IWrapperPropertyOwner)LinkInstance.WrapperLinkInstance).GetOwnerProperties(true);
		}
		/// <summary>
		/// Returns false for every name, including null.
		/// </summary>
		public bool CheckSimilarName(string name)
		{
			return false;
		}
	}
}
