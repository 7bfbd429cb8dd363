/*
 * Wraps a kernel table property row so the API service can reach it. Operation indices are
 * dispatched to the row, member collections and single values are served from it, and the row's
 * property-change notifications become queued API events. Each dispatch override first asks the
 * ModelObjectImpl base and handles the index itself only when the base returns false. An index
 * that no branch matches returns false. Parameter objects arrive as impl wrappers, are validated,
 * and are unwrapped to kernel objects before the call. Kernel results go back through
 * ObjectManager.GetApiObjectData, while plain values and booleans are returned as they are.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	// ------------------------------------------------------
	// Implementation of handler for methods invocation
	// ------------------------------------------------------
	internal class TablePropertyRowImpl: Welletec.Polynom.Api.Service.Implementations.Objects.ModelObjectImpl, Welletec.Polynom.Api.Service.Implementations.Interfaces.ITablePropertyRowImpl
	{
		/// <summary>
		/// Initializes a new instance of the TablePropertyRowImpl class.
		/// </summary>
		internal TablePropertyRowImpl(Welletec.Polynom.Api.Service.Internal.ObjectManager objectManager, Welletec.Polynom.Api.ITablePropertyRow fullMdmTablePropertyRow): base(objectManager, Meta.TablePropertyRow, fullMdmTablePropertyRow, true)
		{
			// The same row object also goes to the base constructor, so both layers work on one
			// instance.
			TablePropertyRow = fullMdmTablePropertyRow;
		}
		/// <summary>
		/// Real TablePropertyRow, to be used in Polynom Kernel.
		/// </summary>
		public Welletec.Polynom.Api.ITablePropertyRow TablePropertyRow { get; }

		/// <summary>
		/// This and the three properties below return the row itself, seen through each of the
		/// interfaces it implements.
		/// </summary>
		public Welletec.Polynom.Api.IPropertyOwner PropertyOwner
		{
			get { return TablePropertyRow; }
		}

		public Welletec.Polynom.Api.IPropertyValueOwner PropertyValueOwner
		{
			get { return TablePropertyRow; }
		}

		public Welletec.Polynom.Api.IAbleToHaveId AbleToHaveId
		{
			get { return TablePropertyRow; }
		}

		public Welletec.Polynom.Api.IDeleteableApiObject DeleteableApiObject
		{
			get { return TablePropertyRow; }
		}

		/// <summary>
		/// Each branch checks whether the operation index matches one meta member, reads the
		/// positional parameters by index, calls the row, and returns through ReturnResult or
		/// ReturnVoid. A false return means this type does not know the index.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			// The protection value is sent to the caller as a byte.
			if (Meta.IntfPropertyOwner.GetProtection.Match(index))
			{
				return operationImpl.ReturnResult((byte)TablePropertyRow.GetProtection());
			}
			if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
			{
				// GetParamImpl can yield null, and validation runs only when it does not. A
				// missing context group therefore reaches the helper as null and is not rejected.
				var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
				contextGroup?.EnsureValidOrNull("contextGroup");
				// Options travel as an int and are cast to PropertyCollectionOptions. Parameter 2
				// is the client-chosen identifier the helper uses for the result collection.
				var options = operationImpl.GetParam<int>(1);
				var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
				var result = PropertyCollectionHelper.GetProperties(this, TablePropertyRow, ObjectManager, collectionId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);
				return operationImpl.ReturnResult(result);
			}
			if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
			{
				var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
				contextGroup?.EnsureValidOrNull("contextGroup");
				var options = operationImpl.GetParam<int>(1);
				var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
				var result = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, TablePropertyRow, ObjectManager, collectionId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);
				return operationImpl.ReturnResult(result);
			}
			if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
			{
				var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				propertyDefinition?.EnsureValidOrNull("propertyDefinition");
				TablePropertyRow.CreateOwnProperty(propertyDefinition?.PropertyDefinition);
				return operationImpl.ReturnVoid();
			}
			if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
			{
				// Each ApiObjectData entry is resolved through ObjectManager. An entry that does
				// not resolve adds null, which the filter below drops. For example, three entries
				// with one unresolved pass two definitions to the row, and a null list passes an
				// empty sequence.
				var propertyDefinitions = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
				var items = new List<Welletec.Polynom.Api.IPropertyDefinition>();
				if (propertyDefinitions != null)
				{
					foreach (var item in propertyDefinitions)
					{
						items.Add(ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(item, true)?.PropertyDefinition);
					}
				}
				// Where is lazy, so the filtering happens only when CreateOwnProperties enumerates
				// the sequence.
				var _propertyDefinitions = items.Where(item => item != null);
				TablePropertyRow.CreateOwnProperties(_propertyDefinitions);
				return operationImpl.ReturnVoid();
			}
			if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
			{
				var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				propertyDefinition?.EnsureValidOrNull("propertyDefinition");
				return operationImpl.ReturnResult(TablePropertyRow.DeleteOwnProperty(propertyDefinition?.PropertyDefinition));
			}
			if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
			{
				var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				definition?.EnsureValidOrNull("definition");
				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				contract?.EnsureValidOrNull("contract");
				// valueData stays null when the caller sent no value data. Otherwise a proxy is
				// built against the wrapper-level definition, and the kernel value data also
				// records whether inner ValueData was present, plus the hash and signature from
				// data.Hash.
				IPropertyValueData valueData = null;
				var data = operationImpl.GetParam<ApiPropValueData>(2);
				if (data != null)
				{
					// GetWrapperPropertyDefinition reads parameter 0 again as a concrete
					// PropertyDefinitionImpl and dereferences it. Sending data therefore requires
					// the definition parameter to be present.
					var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), data);
					valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, data.ValueData != null, data.Hash.Hash, data.Hash.Signature);
				}
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyRow.AssignPropertyValue(definition?.PropertyDefinition, contract?.Contract, valueData)));
			}
			if (Meta.IntfPropertyOwner.Evaluate.Match(index))
			{
				TablePropertyRow.Evaluate();
				return operationImpl.ReturnVoid();
			}
			if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
			{
				var contract = operationImpl.GetParamImpl<IContractImpl>(0);
				contract?.EnsureValidOrNull("contract");
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyRow.RealizeContract(contract?.Contract)));
			}
			// Builds the value data the same way as the assignment branch, but only asks the row
			// whether the value passes the uniqueness check for this definition and contract.
			if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
			{
				var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
				definition?.EnsureValidOrNull("definition");
				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				contract?.EnsureValidOrNull("contract");
				IPropertyValueData valueData = null;
				var data = operationImpl.GetParam<ApiPropValueData>(2);
				if (data != null)
				{
					var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), data);
					valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, data.ValueData != null, data.Hash.Hash, data.Hash.Signature);
				}
				return operationImpl.ReturnResult(TablePropertyRow.IsValueValidByUniqueness(definition?.PropertyDefinition, contract?.Contract, valueData));
			}
			if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
			{
				var contract = operationImpl.GetParamImpl<IContractImpl>(0);
				contract?.EnsureValidOrNull("contract");
				return operationImpl.ReturnResult(TablePropertyRow.DerealizeContract(contract?.Contract));
			}
			if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
			{
				var contractPropertySource = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
				contractPropertySource?.EnsureValidOrNull("contractPropertySource");
				TablePropertyRow.AddDynamicProperty(contractPropertySource?.ContractPropertySource);
				return operationImpl.ReturnVoid();
			}
			if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
			{
				var contract = operationImpl.GetParamImpl<IContractImpl>(0);
				contract?.EnsureValidOrNull("contract");
				return operationImpl.ReturnResult(TablePropertyRow.Realizes(contract?.Contract));
			}
			if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
			{
				var contract = operationImpl.GetParamImpl<IContractImpl>(0);
				contract?.EnsureValidOrNull("contract");
				return operationImpl.ReturnResult(TablePropertyRow.CanRealizeContract(contract?.Contract));
			}
			if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
			{
				var contract = operationImpl.GetParamImpl<IContractImpl>(0);
				contract?.EnsureValidOrNull("contract");
				return operationImpl.ReturnResult(TablePropertyRow.CanDerealizeContract(contract?.Contract));
			}
			if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
			{
				var options = operationImpl.GetParam<int>(0);
				var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
				var result = PropertyCollectionHelper.GetProperties(this, TablePropertyRow, ObjectManager, collectionId, (PropertyCollectionOptions)options);
				return operationImpl.ReturnResult(result);
			}
			// Looks up the value by property definition code. The result goes back as API object
			// data.
			if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
			{
				var code = operationImpl.GetParam<string>(0);
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyRow.GetPropertyValue(code)));
			}
			if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
			{
				// The code, the optional contract and the ignoreEvents flag are passed straight to
				// the row's lookup.
				var propDefCode = operationImpl.GetParam<string>(0);
				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				contract?.EnsureValidOrNull("contract");
				var ignoreEvents = operationImpl.GetParam<bool>(2);
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyRow.GetProperty(propDefCode, contract?.Contract, ignoreEvents)));
			}
			if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
			{
				var propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
				propertyQualifier?.EnsureValidOrNull("propertyQualifier");
				var ignoreEvents = operationImpl.GetParam<bool>(1);
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyRow.GetProperty(propertyQualifier?.PropertyQualifier, ignoreEvents)));
			}
			if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
			{
				// The parameter is validated under the name "contract", and that name appears in
				// any validation error.
				var dependentContract = operationImpl.GetParamImpl<IContractImpl>(0);
				dependentContract?.EnsureValidOrNull("contract");
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyRow.GetContractRealization(dependentContract?.Contract)));
			}
			// Deletion belongs to the IDeleteableApiObject interface but is handled in the same
			// dispatch chain.
			if (Meta.IntfDeleteableApiObject.Delete.Match(index))
			{
				TablePropertyRow.Delete();
				return operationImpl.ReturnVoid();
			}

			return false;
		}

		/// <summary>
		/// Every branch but Properties wraps one of the row's kernel collections in a
		/// CollectionImpl under the caller's collectionId, together with the properties model
		/// registry. The branch reports the result of IsAlive on the new wrapper.
		/// </summary>
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
				return true;

			if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyRow.RealizedContracts, collectionId).IsAlive();
			}
			if (Meta.IntfPropertyOwner.AllContracts.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyRow.AllContracts, collectionId).IsAlive();
			}
			if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyRow.InheritedConcepts, collectionId).IsAlive();
			}
			if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyRow.AutoAppointedConcepts, collectionId).IsAlive();
			}
			if (Meta.IntfPropertyOwner.Properties.Match(index))
			{
				// The property collection comes from the helper instead of a plain CollectionImpl.
				return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, TablePropertyRow, collectionId).IsAlive();
			}
			if (Meta.IntfPropertyOwner.Scopes.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyRow.Scopes, collectionId).IsAlive();
			}

			return false;
		}

		/// <summary>
		/// Interface members such as TileImage and Id are matched together with
		/// Meta.TablePropertyRow, because their index is resolved for this concrete type.
		/// Row-specific members match on the index alone.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			if (Meta.IntfPropertyOwner.TileImage.Match(Meta.TablePropertyRow, index))
			{
				value = ObjectManager.GetApiObjectData(TablePropertyRow.TileImage);
				return true;
			}
			if (Meta.TablePropertyRow.Owner.Match(index))
			{
				value = ObjectManager.GetApiObjectData(TablePropertyRow.Owner);
				return true;
			}
			if (Meta.TablePropertyRow.OwningValue.Match(index))
			{
				value = ObjectManager.GetApiObjectData(TablePropertyRow.OwningValue);
				return true;
			}
			if (Meta.TablePropertyRow.Position.Match(index))
			{
				// Position and Id are returned as raw values, while object-valued members are
				// converted to API object data.
				value = TablePropertyRow.Position;
				return true;
			}
			if (Meta.IntfAbleToHaveId.Id.Match(Meta.TablePropertyRow, index))
			{
				value = TablePropertyRow.Id;
				return true;
			}

			return false;
		}

		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			// Position is the only writable member here. The boxed value is unboxed as int, so any
			// other boxed type throws an InvalidCastException.
			if (Meta.TablePropertyRow.Position.Match(index))
			{
				var src = (int)value;
				var dst = TablePropertyRow.Position;
				// The row is written only when the value differs. Setting position 4 on a row
				// already at 4 leaves the setter untouched but still reports success.
				if (dst != src)
					TablePropertyRow.Position = src;
				return true;
			}

			return false;
		}

		/// <summary>
		/// The base runs first, then the row's property name is mapped to its meta member and an
		/// event is queued. Names not listed are ignored. Interface members are queued with the
		/// type and the member, in the same pairs GetValue uses.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
			case nameof(TablePropertyRow.TileImage):
				EnqueuePropertyEvent(Meta.TablePropertyRow, Meta.IntfPropertyOwner.TileImage);
				return;
			case nameof(TablePropertyRow.Owner):
				EnqueuePropertyEvent(Meta.TablePropertyRow.Owner);
				return;
			case nameof(TablePropertyRow.OwningValue):
				EnqueuePropertyEvent(Meta.TablePropertyRow.OwningValue);
				return;
			case nameof(TablePropertyRow.Position):
				EnqueuePropertyEvent(Meta.TablePropertyRow.Position);
				return;
			case nameof(TablePropertyRow.Id):
				EnqueuePropertyEvent(Meta.TablePropertyRow, Meta.IntfAbleToHaveId.Id);
				return;
			}
		}

		/// <summary>
		/// Goes from the impl in parameter 0 through its kernel definition to the wrapper-layer
		/// definition that CreatePropertyValueProxy needs.
		/// </summary>
		private Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
		{
			return operationImpl.GetParamImpl<PropertyDefinitionImpl>(0).PropertyDefinition.WrapperPropertyDefinition;
		}

		/// <summary>
		/// Unlike the kernel-facing properties above, these two expose the wrapper-layer row.
		/// </summary>
		public Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner
		{
			get { return TablePropertyRow.WrapperTablePropertyRow; }
		}

		public Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner
		{
			get { return TablePropertyRow.WrapperTablePropertyRow; }
		}

		/// <summary>
		/// Reuses a PropertyCollectionImpl already registered under collectionId, and creates one
		/// for this row only when none exists.
		/// </summary>
		public PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId) => ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ?? new PropertyCollectionImpl(ObjectManager, this, TablePropertyRow, collectionId);

		/// <summary>
		/// Each call fetches owner properties from the wrapper row again and resolves the qualifier
		/// against them.
		/// </summary>
		public Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier) => GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);

		private Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties() => TablePropertyRow.WrapperTablePropertyRow.GetOwnerProperties(true);

		/// <summary>
		/// Returns false for every name, including null or empty ones.
		/// </summary>
		public bool CheckSimilarName(string name) => false;
	}
}
