/*
 * Exposes a wrapped string property definition to the API dispatcher. Operation and property
 * requests arrive as a byte index, and each handler first offers that index to the
 * PropertyDefinitionImpl base; only indices the base does not claim are matched against the
 * StringPropertyDefinition metadata here. Operation parameters are read by position, API-side
 * wrappers are unwrapped to their underlying objects, and results go back through
 * ObjectManager.GetApiObjectData. Each handled request is forwarded to the definition captured at
 * construction.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Security;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

#pragma warning disable CS0108 // Член скрывает унаследованный член: отсутствует новое ключевое слово.
#pragma warning disable CS1591 // В связи с отсутствием комментария XML для открытого видимого типа или члена

namespace Welletec.Polynom.Api.Service.Implementations.Objects
  {
  internal class StringPropertyDefinitionImpl : PropertyDefinitionImpl, IStringPropertyDefinitionImpl, IPropertyDefinitionImpl, IDeleteableApiObjectImpl, IObjectImpl, IEntityImpl, ICodeableApiObjectImpl, IAbsoluteCodeableApiObjectImpl, IBaseGroupMemberImpl, IPropertyQualifierImpl, IAbleToHaveIdImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl
    {
    internal StringPropertyDefinitionImpl(ObjectManager objectManager, IStringPropertyDefinition fullMdmStringPropertyDefinition)
      : base(objectManager, Meta.Meta.StringPropertyDefinition, fullMdmStringPropertyDefinition)
      {
      StringPropertyDefinition = fullMdmStringPropertyDefinition;
      }

    /// <summary>
    /// Same object passed to the base constructor, kept with its string-specific interface so the
    /// handlers below can call the string operations without casting.
    /// </summary>
    public IStringPropertyDefinition StringPropertyDefinition { get; }

    /// <summary>
    /// Returns true when the index was handled and the outcome was set on operationImpl; false
    /// means neither the base nor this class recognized the index. The base is asked first, so an
    /// index it owns never reaches the string-specific checks.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
      {
      if (base.ExecuteOperation(operationImpl, index))
        {
        return true;
        }

      if (Meta.Meta.StringPropertyDefinition.AssignStringPropertyValueByOwnerAndContractAndValue.Match(index))
        {
        // Owner and contract are optional. A null parameter skips validation and is passed to
        // AssignStringPropertyValue as null, while a non-null one is validated before its
        // underlying object is unwrapped.
        var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
        owner?.EnsureValidOrNull(nameof(owner));
        var contract = operationImpl.GetParamImpl<IContractImpl>(1);
        contract?.EnsureValidOrNull(nameof(contract));
        var value = operationImpl.GetParam<string>(2);
        var result = StringPropertyDefinition.AssignStringPropertyValue(owner?.PropertyValueOwner, contract?.Contract, value);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
        }

      if (Meta.Meta.StringPropertyDefinition.AssignStringPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
        {
        // Same as the overload above, but the wide operation takes slot 0, which shifts owner,
        // contract and value to slots 1, 2 and 3; this overload produces no result, so ReturnVoid
        // is used.
        var wideOperation = operationImpl.GetParam<IWideOperation>(0);
        var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
        owner?.EnsureValidOrNull(nameof(owner));
        var contract = operationImpl.GetParamImpl<IContractImpl>(2);
        contract?.EnsureValidOrNull(nameof(contract));
        var value = operationImpl.GetParam<string>(3);
        StringPropertyDefinition.AssignStringPropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, value);
        return operationImpl.ReturnVoid();
        }

      if (Meta.Meta.StringPropertyDefinition.AssignStringPropertyValueByOwnerAndContractAndData.Match(index))
        {
        var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
        owner?.EnsureValidOrNull(nameof(owner));
        var contract = operationImpl.GetParamImpl<IContractImpl>(1);
        contract?.EnsureValidOrNull(nameof(contract));
        ApiObjectData data = operationImpl.GetParam<ApiObjectData>(2);
        // The argument arrives as ApiObjectData and is resolved to its StringPropertyValueImpl; if
        // nothing is resolved, value becomes null and is passed on as null.
        IStringPropertyValueData value = ObjectManager.GetObjectImpl<StringPropertyValueImpl>(data, true)?.StringPropertyValue;
        // Validation runs only when the resolved value is also an IApiObject; any other data value
        // is passed on without this check.
        if (value is IApiObject apiObject)
          {
          apiObject.EnsureValidOrNull(nameof(data));
          }
        var result = StringPropertyDefinition.AssignStringPropertyValue(owner?.PropertyValueOwner, contract?.Contract, value);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
        }

      if (Meta.Meta.StringPropertyDefinition.CreateStringPropertyValueDataByValue.Match(index))
        {
        var value = operationImpl.GetParam<string>(0);
        var result = StringPropertyDefinition.CreateStringPropertyValueData(value);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
        }
      return false;
      }

    protected override bool SetValue(byte index, object value)
      {
      if (base.SetValue(index, value))
        {
        return true;
        }
      // The changeable-name member is declared on an interface meta, so it is matched in the
      // context of this type's meta rather than by index alone. The cast throws
      // InvalidCastException for a non-string and lets null through. The setter is called only
      // when the strings differ by value, and true is returned either way.
      if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.StringPropertyDefinition, index))
        {
        var oldValue = StringPropertyDefinition.Name;
        var newValue = (string)value;
        if (oldValue != newValue)
          {
          StringPropertyDefinition.Name = (string)value;
          }
        return true;
        }
      return false;
      }
    }
  }
