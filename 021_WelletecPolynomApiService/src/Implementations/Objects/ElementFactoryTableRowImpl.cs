/*
 * Exposes a FullMdm element factory table row to the API service as a remote object. Operation,
 * collection and property requests arrive as a byte index. Each is matched against Meta
 * descriptors and turned into a call on the wrapped row. Results go back through
 * ObjectManager.GetApiObjectData or the operation's Return methods. Every override asks the
 * ModelObjectImpl base first and handles the index only when the base returns false. Change
 * notifications from the row are turned into queued property events whose names match the members
 * that GetValue serves.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Exposes one wrapped row under many interface types. Each interface-typed property below returns
/// that same row instance, so a call through any of them reaches the same object.
/// </summary>
internal class ElementFactoryTableRowImpl : 
	ModelObjectImpl, 
	IElementFactoryTableRowImpl,
	IPropertyOwnerImpl,
	IPropertyValueOwnerImpl,
	IObjectImpl,
	IEntityImpl,
	IAbleToHaveIdImpl,
	IDeleteableApiObjectImpl,
	IAbsoluteCodeableApiObjectImpl,
	ILinkableImpl,
	ILocateableApiObjectImpl
{
	/// <summary>
	/// Passes Meta.ElementFactoryTableRow as the metadata for the base class, so the base dispatch
	/// and the Match calls below work against the element factory table row descriptor.
	/// </summary>
	internal ElementFactoryTableRowImpl(ObjectManager objectManager, IElementFactoryTableRow fullMdmElementFactoryTableRow) : 
		base(
			objectManager, 
			Meta.ElementFactoryTableRow, 
			fullMdmElementFactoryTableRow,
			true)
	{
		this.ElementFactoryTableRow = fullMdmElementFactoryTableRow;
	}

	/// <summary>
	/// The wrapped row that every operation, collection and value branch in this class reads from
	/// or writes to.
	/// </summary>
	public IElementFactoryTableRow ElementFactoryTableRow { get; }

    public IPropertyOwner PropertyOwner
    {
        get
        {
            return this.ElementFactoryTableRow;
        }
    }

    public IPropertyValueOwner PropertyValueOwner
    {
        get
        {
            return this.ElementFactoryTableRow;
        }
    }

    public IAbleToHaveId AbleToHaveId
    {
        get
        {
            return this.ElementFactoryTableRow;
        }
    }

    public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject
    {
        get
        {
            return this.ElementFactoryTableRow;
        }
    }

    public IDeleteableApiObject DeleteableApiObject
    {
        get
        {
            return this.ElementFactoryTableRow;
        }
    }

    public ILinkable Linkable
    {
        get
        {
            return this.ElementFactoryTableRow;
        }
    }

    public ILocateableApiObject LocateableApiObject
    {
        get
        {
            // The cast is checked at run time, so reading this property throws
            // InvalidCastException if the row does not implement the Api ILocateableApiObject
            // interface.
            return (Welletec.Polynom.Api.ILocateableApiObject)this.ElementFactoryTableRow;
        }
    }

	/// <summary>
	/// Tries the base class first, then tests the index against one descriptor per branch in order.
	/// For any index no branch matches, it returns false. A matched branch returns whatever
	/// ReturnResult or ReturnVoid reports.
	/// </summary>
	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if (base.ExecuteOperation(operationImpl, index))
		{
			return true;
		}
		else if (Meta.IntfPropertyOwner.GetProtection.Match(index))
		{
			// The protection value is cast to byte before it is returned, so the result travels as
			// its numeric code.
			return operationImpl.ReturnResult((byte)ElementFactoryTableRow.GetProtection());
		}
		else if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
		{
			// Parameter 0 resolves to an impl or null. The null-conditional calls mean a null
			// group skips validation and reaches the helper as a null BaseGroup instead of failing
			// here.
			var contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);

			contextGroupImpl?.EnsureValidOrNull("contextGroup");

			var options = operationImpl.GetParam<int>(1);

			var operationTreeIdentifier = operationImpl.GetParam<ApiObjectIdentifier>(2);

			// The options arrive as an int and are cast to PropertyCollectionOptions. The object
			// array carries the group first and the options second, and the helper receives the
			// arguments in that order.
			var result = PropertyCollectionHelper.GetProperties(
				this,
				this.ElementFactoryTableRow,
				this.ObjectManager,
				operationTreeIdentifier,
				new object[]
				{ 
					contextGroupImpl?.BaseGroup,
					(PropertyCollectionOptions)options
				});

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
		{
			var contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);

			contextGroupImpl?.EnsureValidOrNull("contextGroup");

			var options = operationImpl.GetParam<int>(1);

			var operationTreeIdentifier = operationImpl.GetParam<ApiObjectIdentifier>(2);

			// Same parameter layout as the previous branch, but the helper limits the result to
			// properties taken only from the given context group.
			var result = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(
				this,
				this.ElementFactoryTableRow,
				this.ObjectManager,
				operationTreeIdentifier,
				new object[] 
				{ 
					contextGroupImpl?.BaseGroup,
					(PropertyCollectionOptions)options
				});

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
		{
			var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);

			propertyDefinitionImpl?.EnsureValidOrNull("propertyDefinition");

			this.ElementFactoryTableRow.CreateOwnProperty(
				propertyDefinitionImpl?.PropertyDefinition
			);

			return operationImpl.ReturnVoid();
		}
		else if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
		{
			// The definitions arrive as data contracts, not impls. Each one is resolved through
			// the ObjectManager, and a null list leaves the definition list empty.
			var propertyDefinitionDataContractList = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);

			var propertyDefinitionList = new List<IPropertyDefinition>();

			if (propertyDefinitionDataContractList != null)
			{
				foreach (var propertyDefinitionData in propertyDefinitionDataContractList)
				{
					var propertyDefinitionImpl = this.ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(propertyDefinitionData, true);

					propertyDefinitionList.Add(propertyDefinitionImpl?.PropertyDefinition);
				}
			}

			// Entries that did not resolve, or whose impl has no PropertyDefinition, are dropped
			// before the call. For example, three contracts where the second fails to resolve pass
			// two definitions. The Where is lazy, so it is evaluated when CreateOwnProperties
			// enumerates it.
			var propertyDefinitionSequence = propertyDefinitionList.Where(item => item != null);

			this.ElementFactoryTableRow.CreateOwnProperties(
				propertyDefinitionSequence
			);

			return operationImpl.ReturnVoid();
		}
		else if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
		{
			var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);

			propertyDefinitionImpl?.EnsureValidOrNull("propertyDefinition");

			var result = this.ElementFactoryTableRow.DeleteOwnProperty(
				propertyDefinitionImpl?.PropertyDefinition
			);

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
		{
			var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);

			propertyDefinitionImpl?.EnsureValidOrNull("definition");

			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);

			contractImpl?.EnsureValidOrNull("contract");

			// Stays null when parameter 2 is null, so AssignPropertyValue then receives null value
			// data.
			IPropertyValueData propertyValueData = null;
			var propertyValueDataContract = operationImpl.GetParam<ApiPropValueData>(2);

			if (propertyValueDataContract != null)
			{
				// Reads parameter 0 again, this time as the concrete PropertyDefinitionImpl, to
				// get the wrapper-level definition that the value proxy is built against.
				var wrapperPropertyDefinition = this.GetWrapperPropertyDefinition(operationImpl);

				var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
					this.ObjectManager,
					wrapperPropertyDefinition,
					propertyValueDataContract
				);

				// The second argument is true only when the contract carries ValueData. The hash
				// and its signature are copied from the contract's Hash member.
				propertyValueData = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(
					propertyValueProxy,
					propertyValueDataContract.ValueData != null,
					propertyValueDataContract.Hash.Hash,
					propertyValueDataContract.Hash.Signature);
			}

			var result = this.ElementFactoryTableRow.AssignPropertyValue(
				propertyDefinitionImpl?.PropertyDefinition,
				contractImpl?.Contract,
				propertyValueData
			);

			// The assign call returns a model object, which is converted to API data before it is
			// returned. The uniqueness check below returns its boolean as is.
			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
		}
		else if (Meta.IntfPropertyOwner.Evaluate.Match(index))
		{
			this.ElementFactoryTableRow.Evaluate();

			return operationImpl.ReturnVoid();
		}
		else if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
		{
			var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);

			propertyDefinitionImpl?.EnsureValidOrNull("definition");

			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);

			contractImpl?.EnsureValidOrNull("contract");

			// Builds the value data the same way as the assign branch, so both operations see the
			// candidate value in the same form.
			IPropertyValueData propertyValueData = null;
			var propertyValueDataContract = operationImpl.GetParam<ApiPropValueData>(2);

			if (propertyValueDataContract != null)
			{
				var wrapperPropertyDefinition = this.GetWrapperPropertyDefinition(operationImpl);

				var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
					this.ObjectManager,
					wrapperPropertyDefinition,
					propertyValueDataContract
				);

				propertyValueData = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(
					propertyValueProxy,
					propertyValueDataContract.ValueData != null,
					propertyValueDataContract.Hash.Hash,
					propertyValueDataContract.Hash.Signature);
			}

			var result = this.ElementFactoryTableRow.IsValueValidByUniqueness(
				propertyDefinitionImpl?.PropertyDefinition,
				contractImpl?.Contract,
				propertyValueData
			);

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
		{
			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);

			contractImpl?.EnsureValidOrNull("contract");

			// Realization returns a model object, which is converted to its API data form.
			// Derealization below returns its result directly.
			var realizedContractData = this.ElementFactoryTableRow.RealizeContract(
				contractImpl?.Contract
			);

			var realizedContractDataContract = this.ObjectManager.GetApiObjectData(
				realizedContractData
			);

			return operationImpl.ReturnResult(realizedContractDataContract);
		}
		else if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
		{
			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);

			contractImpl?.EnsureValidOrNull("contract");

			var result = this.ElementFactoryTableRow.DerealizeContract(
				contractImpl?.Contract
			);

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfDeleteableApiObject.Delete.Match(index))
		{
			// Deletes the wrapped row itself and returns void. The impl object is not changed
			// here.
			this.ElementFactoryTableRow.Delete();

			return operationImpl.ReturnVoid();
		}
		else if (Meta.ElementFactoryTableRow.CreateViewpoint2dFactoryTable.Match(index))
		{
			// Creates the 2D viewpoint factory table from this row and returns its API data. The
			// 3D branch below does the same for 3D.
			var result = this.ElementFactoryTableRow.CreateViewpoint2dFactoryTable();

			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
		}
		else if (Meta.ElementFactoryTableRow.CreateViewpoint3dFactoryTable.Match(index))
		{
			var result = this.ElementFactoryTableRow.CreateViewpoint3dFactoryTable();

			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
		}
		else if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
		{
			// A null source skips validation and is passed on as null.
			var contractPropertySourceImpl = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);

			contractPropertySourceImpl?.EnsureValidOrNull("contractPropertySource");

			this.ElementFactoryTableRow.AddDynamicProperty(
				contractPropertySourceImpl?.ContractPropertySource
			);

			return operationImpl.ReturnVoid();
		}
		else if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
		{
			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);

			contractImpl?.EnsureValidOrNull("contract");

			var result = this.ElementFactoryTableRow.CanRealizeContract(
				contractImpl?.Contract
			);

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
		{
			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);

			contractImpl?.EnsureValidOrNull("contract");

			var result = this.ElementFactoryTableRow.CanDerealizeContract(
				contractImpl?.Contract
			);

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
		{
			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);

			contractImpl?.EnsureValidOrNull("contract");

			var result = this.ElementFactoryTableRow.Realizes(
				contractImpl?.Contract
			);

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
		{
			// This overload has no context group, so the options sit at parameter 0 and the tree
			// identifier at parameter 1. The object array holds only the options.
			var options = operationImpl.GetParam<int>(0);

			var operationTreeIdentifier = operationImpl.GetParam<ApiObjectIdentifier>(1);

			var result = PropertyCollectionHelper.GetProperties(
				this,
				this.ElementFactoryTableRow,
				this.ObjectManager,
				operationTreeIdentifier,
				new object[]
				{
					(PropertyCollectionOptions)options
				});

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
		{
			// The code string is passed through without validation, and the returned value is
			// converted to API data.
			var propDefCode = operationImpl.GetParam<string>(0);

			var result = this.ElementFactoryTableRow.GetPropertyValue(
				propDefCode
			);

			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
		}
		else if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
		{
			var propertyDefCode = operationImpl.GetParam<string>(0);

			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);

			contractImpl?.EnsureValidOrNull("contract");

			// The ignoreEvents flag is forwarded unchanged to the row's GetProperty.
			var ignoreEvents = operationImpl.GetParam<bool>(2);

			var property = this.ElementFactoryTableRow.GetProperty(
				propertyDefCode,
				contractImpl?.Contract,
				ignoreEvents);

			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(property));
		}
		else if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
		{
			var propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);

			propertyQualifierImpl?.EnsureValidOrNull("propertyQualifier");

			var ignoreEvents = operationImpl.GetParam<bool>(1);

			var property = this.ElementFactoryTableRow.GetProperty(
				propertyQualifierImpl?.PropertyQualifier,
				ignoreEvents);

			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(property));
		}
		else if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
		{
			var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);

			contractImpl?.EnsureValidOrNull("contract");

			var realizedContractData = this.ElementFactoryTableRow.GetContractRealization(
				contractImpl?.Contract
			);

			var realizedContractDataContract = this.ObjectManager.GetApiObjectData(
				realizedContractData
			);

			return operationImpl.ReturnResult(realizedContractDataContract);
		}
		else if (Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
		{
			// Goes through the LocateableApiObject property, so the run-time cast above applies to
			// this call.
			var result = this.LocateableApiObject.GetDefaultLocation();

			return operationImpl.ReturnResult(result);
		}
		else if (Meta.IntfLinkable.GetLinkInstanceByLink.Match(index))
		{
			// The link parameter is resolved as the concrete LinkImpl. Its Link is passed to the
			// row, or null when the parameter is null.
			var linkImpl = operationImpl.GetParamImpl<LinkImpl>(0);

			linkImpl.EnsureValidOrNull("linkImpl");

			var link = linkImpl?.Link;

			var result = this.ElementFactoryTableRow.GetLinkInstance(link);

			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
		}
		else if (Meta.IntfLinkable.GetLinkByLinkDefinitionEnd.Match(index))
		{
			var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);

			linkDefinitionEndImpl.EnsureValidOrNull("linkDefinitionEndImpl");

			var linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;

			var result = this.ElementFactoryTableRow.GetLink(linkDefinitionEnd);

			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
		}
		else if (Meta.IntfLinkable.CreateLinkableEndsTreeByOptionsAndShowMultiplicities.Match(index))
		{
			var options = operationImpl.GetParam<int>(0);
			// Each int becomes a LinkEndMultiplicity, and the HashSet removes duplicates. For
			// example, [1, 1, 2] yields a set of two values. A null list leaves the set null
			// rather than empty.
			var multiplicities = operationImpl.GetParam<IReadOnlyCollection<int>>(1);

			HashSet<LinkEndMultiplicity> multiplicitiesSet = null;

			if (multiplicities != null)
			{
				multiplicitiesSet = multiplicities
					.Select(item => (LinkEndMultiplicity)item)
					.ToHashSet();
			}

			// The int is cast to LinkDefClassificationTreeOptions, and the call goes through the
			// Linkable property, which is the same row.
			var options_lver16 = (LinkDefClassificationTreeOptions)options;

			var result = this.Linkable.CreateLinkableEndsTree(
				options_lver16,
				multiplicitiesSet);


			var linkableTreeNodeContract = this.ObjectManager.GetApiObjectData(result);

			return operationImpl.ReturnResult(linkableTreeNodeContract);
		}
		else if (Meta.IntfLinkable.CreateLinksTreeByOptions.Match(index))
		{
			var options = operationImpl.GetParam<int>(0);

			// The int is cast to ElementLinksTreeOptions, and the tree node returned is converted
			// to API data.
			var options_lver16 = (ElementLinksTreeOptions)options;

			var result = this.ElementFactoryTableRow.CreateLinksTree(
				options_lver16);


			var linkTreeNodeContract = this.ObjectManager.GetApiObjectData(result);

			return operationImpl.ReturnResult(linkTreeNodeContract);
		}
		else
		{
			// Reports that neither the base class nor this class handles the index.
			return false;
		}
	}

	/// <summary>
	/// Each matched branch wraps one of the row's member collections under the caller's
	/// collectionId and returns the wrapper's IsAlive result. The Properties member is built by
	/// PropertyCollectionHelper instead of CollectionImpl.
	/// </summary>
	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
	{
		if (base.GetMemberCollection(operationImpl, index, collectionId))
		{
			return true;
		}
		else if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
		{
			// Every CollectionImpl here gets the PropertiesModelRegistry and this object as owner.
			// Only the source collection differs between branches.
			var rowsImpl = new CollectionImpl(
				this.ObjectManager,
				this.ObjectManager.PropertiesModelRegistry,
				this,
				this.ElementFactoryTableRow.RealizedContracts,
				collectionId
			);

			return rowsImpl.IsAlive();
		}
		else if (Meta.IntfPropertyOwner.AllContracts.Match(index))
		{
			var rowsImpl = new CollectionImpl(
				this.ObjectManager,
				this.ObjectManager.PropertiesModelRegistry,
				this,
				this.ElementFactoryTableRow.AllContracts,
				collectionId
			);

			return rowsImpl.IsAlive();
		}
		else if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
		{
			var rowsImpl = new CollectionImpl(
				this.ObjectManager,
				this.ObjectManager.PropertiesModelRegistry,
				this,
				this.ElementFactoryTableRow.InheritedConcepts,
				collectionId
			);

			return rowsImpl.IsAlive();
		}
		else if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
		{
			var rowsImpl = new CollectionImpl(
				this.ObjectManager,
				this.ObjectManager.PropertiesModelRegistry,
				this,
				this.ElementFactoryTableRow.AutoAppointedConcepts,
				collectionId
			);

			return rowsImpl.IsAlive();
		}
		else if (Meta.IntfPropertyOwner.Properties.Match(index))
		{
			var collectionImpl = PropertyCollectionHelper.GetPropertyCollectionImpl(
				this.ObjectManager,
				this, 
				this.ElementFactoryTableRow,
				collectionId);

			return collectionImpl.IsAlive();
		}
		else if (Meta.IntfPropertyOwner.Scopes.Match(index))
		{
			var rowsImpl = new CollectionImpl(
				this.ObjectManager,
				this.ObjectManager.PropertiesModelRegistry,
				this,
				this.ElementFactoryTableRow.Scopes,
				collectionId
			);

			return rowsImpl.IsAlive();
		}
		else if (Meta.ElementFactoryTableRow.CoreProperties.Match(index))
		{
			var rowsImpl = new CollectionImpl(
				this.ObjectManager,
				this.ObjectManager.PropertiesModelRegistry,
				this,
				this.ElementFactoryTableRow.CoreProperties,
				collectionId
			);

			return rowsImpl.IsAlive();
		}
		else if (Meta.IntfLinkable.Links.Match(index))
		{
			// Read through the Linkable property, which returns the same wrapped row.
			var rowsImpl = new CollectionImpl(
				this.ObjectManager,
				this.ObjectManager.PropertiesModelRegistry,
				this,
				this.Linkable.Links,
				collectionId
			);

			return rowsImpl.IsAlive();
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Reference-typed members are converted with GetApiObjectData. Guid, AbsoluteCode and Id are
	/// returned as raw values. Members declared on shared interfaces are matched together with the
	/// ElementFactoryTableRow descriptor.
	/// </summary>
	protected override bool GetValue(byte index, out object value)
	{
		if (base.GetValue(index, out value))
		{
			return true;
		}
		else if (Meta.IntfPropertyOwner.TileImage.Match(Meta.ElementFactoryTableRow, index))
		{
			// Read through the PropertyOwner property, which returns the same wrapped row.
			var result = this.PropertyOwner.TileImage;

			value = this.ObjectManager.GetApiObjectData(result);

			return true;
		}
		else if (Meta.ElementFactoryTableRow.ElementFactoryTable.Match(index))
		{
			var row = this.ElementFactoryTableRow.ElementFactoryTable;

			value = this.ObjectManager.GetApiObjectData(row);

			return true;
		}
		else if (Meta.ElementFactoryTableRow.Viewpoint2dFactoryTable.Match(index))
		{
			var row = this.ElementFactoryTableRow.Viewpoint2dFactoryTable;

			value = this.ObjectManager.GetApiObjectData(row);

			return true;
		}
		else if (Meta.ElementFactoryTableRow.Viewpoint3dFactoryTable.Match(index))
		{
			var row = this.ElementFactoryTableRow.Viewpoint3dFactoryTable;

			value = this.ObjectManager.GetApiObjectData(row);

			return true;
		}
		else if (Meta.ElementFactoryTableRow.Guid.Match(index))
		{
			value = this.ElementFactoryTableRow.Guid;

			return true;
		}
		else if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.ElementFactoryTableRow, index))
		{
			value = this.ElementFactoryTableRow.AbsoluteCode;

			return true;
		}
		else if (Meta.IntfAbleToHaveId.Id.Match(Meta.ElementFactoryTableRow, index))
		{
			value = this.ElementFactoryTableRow.Id;

			return true;
		}
		else if (Meta.IntfLinkable.LinkedElement.Match(Meta.ElementFactoryTableRow, index))
		{
			var row = this.Linkable.LinkedElement;

			value = this.ObjectManager.GetApiObjectData(row);

			return true;
		}
		else if (Meta.IntfLinkable.OwnerGroup.Match(Meta.ElementFactoryTableRow, index))
		{
			var row = this.Linkable.OwnerGroup;

			value = this.ObjectManager.GetApiObjectData(row);

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Guid is the only member this class writes. Other indices fall back to the base result or
	/// false.
	/// </summary>
	protected override bool SetValue(byte index, object value)
	{
		if (base.SetValue(index, value))
		{
			return true;
		}
		else if (Meta.ElementFactoryTableRow.Guid.Match(index))
		{
			var oldValue = this.ElementFactoryTableRow.Guid;
			// Unboxes directly, so a null value or a value of another type throws instead of being
			// ignored.
			var newValue = (System.Guid)value;

			// An unchanged Guid does not invoke the row's setter.
			if (oldValue != newValue)
			{
				this.ElementFactoryTableRow.Guid = newValue;
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// The base handles its own names first. Names not listed here produce no event from this
	/// class. Interface members are enqueued with the ElementFactoryTableRow descriptor plus the
	/// interface member, the same pairing GetValue matches on.
	/// </summary>
	protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		switch (propertyName)
		{
			case "TileImage":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow, Meta.IntfPropertyOwner.TileImage);
				break;
			case "ElementFactoryTable":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow.ElementFactoryTable);
				break;
			case "Viewpoint2dFactoryTable":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow.Viewpoint2dFactoryTable);
				break;
			case "Viewpoint3dFactoryTable":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow.Viewpoint3dFactoryTable);
				break;
			case "Guid":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow.Guid);
				break;
			case "AbsoluteCode":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode);
				break;
			case "Id":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow, Meta.IntfAbleToHaveId.Id);
				break;
			case "LinkedElement":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow, Meta.IntfLinkable.LinkedElement);
				break;
			case "OwnerGroup":
				this.EnqueuePropertyEvent(Meta.ElementFactoryTableRow, Meta.IntfLinkable.OwnerGroup);
				break;
		}
	}

	/// <summary>
	/// Returns null when parameter 0 does not resolve to a PropertyDefinitionImpl or has no
	/// PropertyDefinition. Otherwise returns the wrapper-level definition used to build value
	/// proxies.
	/// </summary>
	private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
	{
		var propertyDefinition = operationImpl.GetParamImpl<PropertyDefinitionImpl>(0)?.PropertyDefinition;

		if (propertyDefinition == null)
		{
			return null;
		}

		return propertyDefinition.WrapperPropertyDefinition;
	}

	/// <summary>
	/// This property and ModelPropertyOwner below both return the row's wrapper object, so
	/// value-owner and property-owner access share one model instance.
	/// </summary>
	public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner
	{
		get
		{
			return this.ElementFactoryTableRow.WrapperElementFactoryTableRow;
		}
	}

	public Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner
	{
		get
		{
			return this.ElementFactoryTableRow.WrapperElementFactoryTableRow;
		}
	}

	/// <summary>
	/// Reuses a collection already registered under collectionId. Only when the lookup returns null
	/// does it build a new PropertyCollectionImpl over this row.
	/// </summary>
	public Collections.PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
	{
		var collection = this.ObjectManager.GetObjectImpl<Collections.PropertyCollectionImpl>(collectionId);

		if (collection == null)
		{
			collection = new Collections.PropertyCollectionImpl(
				this.ObjectManager,
				this,
				this.ElementFactoryTableRow,
				collectionId
			);
		}

		return collection;
	}

	/// <summary>
	/// Looks the property up in the owner-properties object returned by GetTemporalOwnerProperties,
	/// passing true for both of the lookup's flags.
	/// </summary>
	public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
	{
		var ownerProperties = this.GetTemporalOwnerProperties();

		return ownerProperties.GetProperty(propertyQualifier, true, true);
	}

	/// <summary>
	/// Asks the wrapper row for its owner properties with the flag set to true, on every call.
	/// </summary>
	public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties()
	{
		return this.ElementFactoryTableRow.WrapperElementFactoryTableRow.GetOwnerProperties(true);
	}

	/// <summary>
	/// Returns false for any name, including null.
	/// </summary>
	public bool CheckSimilarName(string name)
	{
		return false;
	}
}
