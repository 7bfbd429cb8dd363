/*
 * Serves the API operations, the Items collection and the Name setter for an enum-with-description
 * property definition by forwarding them to the wrapped definition. Each entry point asks the base
 * first and then matches the index against this type's metadata, returning false when nothing
 * matches. Operation arguments are read by position, API object arguments are resolved to their
 * implementation objects and checked with EnsureValidOrNull, and wrapped results go back to the
 * caller as ApiObjectData through the ObjectManager.
 */
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.FullMdm.Base;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Wrapper.Properties;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	[ApiObjectImpl]
	internal abstract class EnumWithDescriptionPropertyDefinitionImpl: RowPropertyDefinitionImpl, IEnumWithDescriptionPropertyDefinitionImpl
	{
		internal EnumWithDescriptionPropertyDefinitionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IEnumWithDescriptionPropertyDefinition fullMdmEnumWithDescriptionPropertyDefinition) : base(objectManager, apiObjectMeta, fullMdmEnumWithDescriptionPropertyDefinition)
		{
			// A typed reference to the same object handed to the base, used by every branch below.
			EnumWithDescriptionPropertyDefinition = fullMdmEnumWithDescriptionPropertyDefinition;
		}
		
		public IEnumWithDescriptionPropertyDefinition EnumWithDescriptionPropertyDefinition { get; }
		#region IApiObjectImpl implementation
		
		/// <summary>
		/// Operation indexes are tested in a fixed order after the base. Each branch reads its
		/// parameters by position, calls one method on the wrapped definition and returns what
		/// ReturnResult or ReturnVoid yields.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
			{
				return true;
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.ContainsByValue.Match(index))
			{
				// The value is taken as a plain object and passed on unchanged.
				var value = operationImpl.GetParam<object>(0);
				return operationImpl.ReturnResult(EnumWithDescriptionPropertyDefinition.Contains(value));
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.ContainsByValueAndDescription.Match(index))
			{
				var value = operationImpl.GetParam<object>(0);
				var description = operationImpl.GetParam<string>(1);
				return operationImpl.ReturnResult(EnumWithDescriptionPropertyDefinition.Contains(value, description));
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.AddItemByValueAndDescription.Match(index))
			{
				var value = operationImpl.GetParam<object>(0);
				var description = operationImpl.GetParam<string>(1);
				// AddItem's result is turned into ApiObjectData, so the caller receives an API
				// object reference instead of the wrapped item.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumWithDescriptionPropertyDefinition.AddItem(value, description)));
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.RemoveItemByValue.Match(index))
			{
				var value = operationImpl.GetParam<object>(0);
				return operationImpl.ReturnResult(EnumWithDescriptionPropertyDefinition.RemoveItem(value));
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue.Match(index))
			{
				// Each object argument is checked with EnsureValidOrNull before use, and a null
				// argument reaches the wrapped call as null through the ?. accessors.
				var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
				owner.EnsureValidOrNull(nameof(owner));
				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				contract.EnsureValidOrNull(nameof(contract));
				var value = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(2);
				value.EnsureValidOrNull(nameof(value));
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValue(owner?.PropertyValueOwner, contract?.Contract, value?.EnumWithDescriptionItem)));
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
			{
				// Same assignment as the previous branch, but parameter 0 is a wide-operation
				// context, which shifts the other parameters by one. Nothing is returned except
				// through ReturnVoid.
				var wideOperationContext = operationImpl.GetParam<IWideOperation>(0);
				var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
				owner.EnsureValidOrNull(nameof(owner));
				var contract = operationImpl.GetParamImpl<IContractImpl>(2);
				contract.EnsureValidOrNull(nameof(contract));
				var value = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(3);
				value.EnsureValidOrNull(nameof(value));
				EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValue(wideOperationContext, owner?.PropertyValueOwner, contract?.Contract, value?.EnumWithDescriptionItem);
				return operationImpl.ReturnVoid();
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData.Match(index))
			{
				var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
				owner.EnsureValidOrNull(nameof(owner));
				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				contract.EnsureValidOrNull(nameof(contract));
				// The data may describe any of five property-value kinds, so each impl type is
				// tried and the first non-null wrapped value is picked. For example, if the data
				// resolves only as an EnumIntPropertyValueImpl, the bool and double entries are
				// null and the int value is chosen. If none resolves, dataImplAny is null.
				var data = operationImpl.GetParam<ApiObjectData>(2);
				var dataImplAny = new object [] {
					ObjectManager.GetObjectImpl<EnumBoolPropertyValueImpl>(data, true)?.EnumBoolPropertyValue,
					ObjectManager.GetObjectImpl<EnumDoublePropertyValueImpl>(data, true)?.EnumDoublePropertyValue,
					ObjectManager.GetObjectImpl<EnumIntPropertyValueImpl>(data, true)?.EnumIntPropertyValue,
					ObjectManager.GetObjectImpl<EnumStringPropertyValueImpl>(data, true)?.EnumStringPropertyValue,
					ObjectManager.GetObjectImpl<EnumWithDescriptionPropertyValueImpl>(data, true)?.EnumWithDescriptionPropertyValue
				}.FirstOrDefault(x => x != null);
				// Only a picked object that is itself an IApiObject is validated. A null result
				// fails this test and is cast to null in the call below.
				if (dataImplAny is IApiObject dataApiObject)
				{
					dataApiObject.EnsureValidOrNull(nameof(data));
				}
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValue(owner?.PropertyValueOwner, contract?.Contract, (IEnumWithDescriptionPropertyValueData)dataImplAny)));
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.CreateEnumWithDescriptionPropertyValueDataByValue.Match(index))
			{
				var value = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(0);
				value.EnsureValidOrNull(nameof(value));
				// Unlike the Assign operations, no owner or contract is passed; only the item is
				// given.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumWithDescriptionPropertyDefinition.CreateEnumWithDescriptionPropertyValueData(value?.EnumWithDescriptionItem)));
			}
			return false;
		}
		#endregion
		#region IApiObjectImpl implementation
		
		/// <summary>
		/// Binds the wrapped definition's Items list to the collection identifier the caller
		/// supplied. The result is what IsAlive reports for the new CollectionImpl.
		/// </summary>
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
			{
				return true;
			}
			if (Meta.EnumWithDescriptionPropertyDefinition.Items.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, EnumWithDescriptionPropertyDefinition.Items, collectionId).IsAlive();
			}
			return false;
		}
		#endregion
		#region IApiObjectImpl implementation
		
		/// <summary>
		/// No readable members of its own; every get is answered by the base.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}
			return false;
		}
		
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
			{
				return true;
			}
			// Name is matched through the IntfAbleToHaveChangeableName metadata scoped to this
			// definition's metadata, not a member of its own. The string cast throws for a
			// non-string value, and an equal name is not written again.
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.EnumWithDescriptionPropertyDefinition, index))
			{
				var newValue = (string)value;
				if (EnumWithDescriptionPropertyDefinition.Name != newValue)
				{
					EnumWithDescriptionPropertyDefinition.Name = newValue;
				}
				return true;
			}
			return false;
		}
		#endregion
		#region ProcessPropertyChangedEvent
		
		/// <summary>
		/// No property names are mapped here, so change notifications are handled by the base
		/// alone.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
		}
		#endregion
	}
}
