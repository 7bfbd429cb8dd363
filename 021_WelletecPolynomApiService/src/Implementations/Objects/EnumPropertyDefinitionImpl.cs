/*
 * Adapts a wrapped IEnumPropertyDefinition to the API by dispatching operations, member
 * collections and property writes by a byte member index, with the base class always consulted
 * first. The assign operations read positional parameters and unwrap API-side implementations
 * (owner, contract, enum value data) into the wrapped objects they hold. Each non-null parameter
 * passes through EnsureValidOrNull before the wrapped definition is called. Results are converted
 * back with ObjectManager.GetApiObjectData. The Items collection is exposed through a
 * CollectionImpl, and Name is the only member made writable at this level.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class EnumPropertyDefinitionImpl : SimpleRowPropertyDefinitionImpl, IEnumPropertyDefinitionImpl, ISimpleRowPropertyDefinitionImpl, IRowPropertyDefinitionImpl, IPropertyDefinitionImpl, IDeleteableApiObjectImpl, IObjectImpl, IEntityImpl, ICodeableApiObjectImpl, IAbsoluteCodeableApiObjectImpl, IBaseGroupMemberImpl, IPropertyQualifierImpl, IAbleToHaveIdImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl
	{
		internal EnumPropertyDefinitionImpl(ObjectManager objectManager, IEnumPropertyDefinition fullMdmEnumPropertyDefinition) : base(objectManager, Metadata.Meta.Meta.EnumPropertyDefinition, fullMdmEnumPropertyDefinition)
		{
			EnumPropertyDefinition = fullMdmEnumPropertyDefinition;
		}

		public IEnumPropertyDefinition EnumPropertyDefinition { get; }

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumPropertyDefinition.AssignEnumPropertyValueByOwnerAndContractAndValue.Match(index))
			{
				// Parameter positions follow the operation signature: owner at 0, contract at 1
				// and value at 2. In the wide-operation variant below, each of these shifts up by
				// one.
				var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
				// A null owner or contract is passed on as null. Only non-null parameters go
				// through EnsureValidOrNull.
				owner?.EnsureValidOrNull(nameof(owner));

				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				contract?.EnsureValidOrNull(nameof(contract));

				var value = operationImpl.GetParam<string>(2);

				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
					EnumPropertyDefinition.AssignEnumPropertyValue(owner?.PropertyValueOwner, contract?.Contract, value)));
			}
			if ((Metadata.Meta.Meta.EnumPropertyDefinition.AssignEnumPropertyValueByWideOperationAndOwnerAndContractAndValue).Match(index))
			{
				// The wide operation is read as a plain parameter, not as an implementation
				// object, and is passed through without any check.
				var wideOperation = operationImpl.GetParam<IWideOperation>(0);

				var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
				owner?.EnsureValidOrNull(nameof(owner));

				var contract = operationImpl.GetParamImpl<IContractImpl>(2);
				contract?.EnsureValidOrNull(nameof(contract));

				var value = operationImpl.GetParam<string>(3);

				// The result of this overload is not returned, and the operation completes through
				// ReturnVoid.
				EnumPropertyDefinition.AssignEnumPropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, value);
				return operationImpl.ReturnVoid();
			}
			if ((Metadata.Meta.Meta.EnumPropertyDefinition.AssignEnumPropertyValueByOwnerAndContractAndData).Match(index))
			{
				var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
				owner?.EnsureValidOrNull(nameof(owner));

				var contract = operationImpl.GetParamImpl<IContractImpl>(1);
				contract?.EnsureValidOrNull(nameof(contract));

				var dataParam = operationImpl.GetParam<ApiObjectData>(2);

				// The incoming ApiObjectData is resolved to its EnumPropertyValueImpl. If
				// resolution yields null, data stays null through the null-conditional access
				// below.
				var dataParamImpl = ObjectManager.GetObjectImpl<EnumPropertyValueImpl>(dataParam, true);

				var data = dataParamImpl?.EnumPropertyValue;

				// Validation runs only when the wrapped value also implements IApiObject.
				// Otherwise the value is passed on unchecked.
				if (data is IApiObject fullMdmApiObject)
				{
					fullMdmApiObject.EnsureValidOrNull(nameof(data));
				}

				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
					EnumPropertyDefinition.AssignEnumPropertyValue(owner?.PropertyValueOwner, contract?.Contract, data)));
			}
			// Builds standalone value data from a string without assigning it to any owner.
			if (Metadata.Meta.Meta.EnumPropertyDefinition.CreateEnumPropertyValueDataByValue.Match(index))
			{
				var value = operationImpl.GetParam<string>(0);
				return operationImpl.ReturnResult(
					ObjectManager.GetApiObjectData(EnumPropertyDefinition.CreateEnumPropertyValueData(value)));
			}
			if (Metadata.Meta.Meta.EnumPropertyDefinition.AddItemByItem.Match(index))
			{
				var item = operationImpl.GetParam<string>(0);
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumPropertyDefinition.AddItem(item)));
			}

			return false;
		}
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumPropertyDefinition.Items.Match(index))
			{
				// The collection wraps EnumPropertyDefinition.Items, with this object as its owner
				// and the caller-supplied identifier. IsAlive decides whether the index counts as
				// handled.
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, EnumPropertyDefinition.Items, collectionId).IsAlive();
			}

			return false;
		}
		/// <summary>
		/// No readable members are added here, so reads fall entirely to the base class.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			return false;
		}
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Metadata.Meta.Meta.EnumPropertyDefinition, index))
			{
				var propertyOldValue = EnumPropertyDefinition.Name;
				// The cast throws InvalidCastException for a non-null value that is not a string.
				var propertyValue = (string)value;
				// The wrapped Name is written only when it differs. The index counts as handled in
				// both cases.
				if (propertyOldValue != propertyValue)
				{
					EnumPropertyDefinition.Name = propertyValue;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// No property events of its own are queued here; every notification is left to the base
		/// class.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
		}
	}
}
