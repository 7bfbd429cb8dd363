/*
 * Exposes a metadata-model property definition through the API's index-based object protocol. Each
 * override first offers the call to the base ModelObjectImpl and only acts when the base returns
 * false. It then matches the byte index against Meta descriptors and forwards the call to the
 * wrapped IPropertyDefinition, to ObjectManager or to its registries. Results go back through
 * operationImpl, with model objects turned into ApiObjectData by ObjectManager.GetApiObjectData.
 * Incoming property values are rebuilt into IPropertyValueData through a proxy and FullMdmFactory,
 * and model PropertyChanged notifications are turned back into queued API property events.
 */
using System;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
  /// <summary>
  /// Реализация объекта под интерфейсом "PropertyDefinition"
  /// </summary>
  internal abstract class PropertyDefinitionImpl : ModelObjectImpl, IPropertyDefinitionImpl
  {
    #region Конструкторы

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="objectManager">Менеджер для доступа к объектам моделей Б&Д</param>
    /// <param name="apiObjectMeta">Мета информация о типе объекта апи объекта</param>
    /// <param name="fullMdmPropertyDefinition">Определение свойства из модели метаданных</param>
    internal PropertyDefinitionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IPropertyDefinition fullMdmPropertyDefinition)
      : base(objectManager, apiObjectMeta, fullMdmPropertyDefinition, true)
    {
      // The same instance is also passed to the base constructor; keeping it here typed as
      // IPropertyDefinition lets every member below reach definition-specific members without
      // casting.
      PropertyDefinition = fullMdmPropertyDefinition;
    }

    #endregion

    #region IPropertyDefinitionImpl members

    /// <summary>
    /// Определение свойства
    /// </summary>
    public IPropertyDefinition PropertyDefinition { get; }

    #region Интерфейсы

    /// <summary>
    /// Explicit casts throw InvalidCastException at access time if the wrapped definition does not
    /// implement the target interface; the implicit conversions further down need no cast.
    /// </summary>
    public IAbleToHaveChangeableName AbleToHaveChangeableName => (Welletec.Polynom.Api.IAbleToHaveChangeableName)PropertyDefinition;

    public IAbleToHaveDescription AbleToHaveDescription => (Welletec.Polynom.Api.IAbleToHaveDescription)PropertyDefinition;

    public IAbleToHaveId AbleToHaveId => (Welletec.Polynom.Api.IAbleToHaveId)PropertyDefinition;

    public IAbleToHaveName AbleToHaveName => (Welletec.Polynom.Api.IAbleToHaveName)PropertyDefinition;

    public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => (Welletec.Polynom.Api.IAbsoluteCodeableApiObject)PropertyDefinition;

    public IBaseGroupMember BaseGroupMember => (Welletec.Polynom.Api.IBaseGroupMember)PropertyDefinition;

    public ICodeableApiObject CodeableApiObject => PropertyDefinition;

    public IDeleteableApiObject DeleteableApiObject => PropertyDefinition;

    public IPropertyQualifier PropertyQualifier => PropertyDefinition;

    #endregion

    public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier ModelPropertyQualifier { get; }

    #endregion

    #region ISyncOverAsync realization methods

    /// <summary>
    /// Выполнить операцию
    /// </summary>
    /// <param name="operationImpl">Операция</param>
    /// <param name="index">Индекс операции</param>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
      // The base class gets the first chance at every index, so an index it handles never reaches
      // the property-definition branches below.
      if (base.ExecuteOperation(operationImpl, index))
        return true;

      // Parameter 0 is read as int and parameter 1 as Guid; both are passed with the wrapper-level
      // definition to the registry, which answers whether a value with that hash pair exists.
      if (Meta.PropertyDefinition.CheckPropValueExistsByHashAndBigHash.Match(index))
      {
        var hash = operationImpl.GetParam<int>(0);
        var bigHash = operationImpl.GetParam<Guid>(1);
        var result = ObjectManager.PropertiesModelRegistry.CheckPropValueExists(PropertyDefinition.WrapperPropertyDefinition, hash, bigHash);
        return operationImpl.ReturnResult(result);
      }

      if (Meta.PropertyDefinition.GetMetadata.Match(index))
      {
        // The type arrives as a ushort and is cast to PropertyType, so a value such as 3 selects
        // whichever enum member has that number; the cast does not check that such a member
        // exists.
        var type = operationImpl.GetParam<ushort>(0);
        return operationImpl.ReturnResult(ObjectManager.GetPropertyDefinitionMetadata(ObjectManager, (PropertyType)type));
      }

      if (Meta.PropertyDefinition.CanChangeTypeByNewType.Match(index))
      {
        // Only asks whether a type change is allowed; the model is not modified here.
        var newType = operationImpl.GetParam<ushort>(0);
        var result = PropertyDefinition.CanChangeType((PropertyType)newType);
        return operationImpl.ReturnResult(result);
      }

      if (Meta.PropertyDefinition.ChangeTypeByNewType.Match(index))
      {
        // Performs the change; the object returned by ChangeType is sent back as ApiObjectData,
        // not the raw model object.
        var newType = operationImpl.GetParam<ushort>(0);
        var result = PropertyDefinition.ChangeType((PropertyType)newType);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
      }

      if (Meta.PropertyDefinition.AssignPropertyValueByOwnerAndContractAndData.Match(index))
      {
        // Owner and contract are both optional: a null implementation skips validation through the
        // null-conditional call and passes null on to AssignPropertyValue.
        var ownerImplementation = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
        ownerImplementation?.EnsureValidOrNull("owner");
        var contractImplementation = operationImpl.GetParamImpl<IContractImpl>(1);
        contractImplementation?.EnsureValidOrNull("contract");
        IPropertyValueData data = null;
        // Parameter 2 may be null, in which case data stays null and the assignment is called
        // without value data.
        var apiPropValueData = operationImpl.GetParam<ApiPropValueData>(2);
        if (apiPropValueData != null)
        {
          // The proxy wraps the incoming value against this definition's wrapper; the factory call
          // then gets whether ValueData was supplied, plus the hash and signature carried in
          // apiPropValueData.Hash.
          var valueDataProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), apiPropValueData);
          data = ObjectManager.FullMdmFactory.CreatePropertyValueData(valueDataProxy, apiPropValueData.ValueData != null, apiPropValueData.Hash.Hash, apiPropValueData.Hash.Signature);
        }
        var result = PropertyDefinition.AssignPropertyValue(ownerImplementation?.PropertyValueOwner, contractImplementation?.Contract, data);
        // The object produced by the assignment is converted to ApiObjectData before returning.
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
      }

      if (Meta.PropertyDefinition.CheckHasValues.Match(index))
      {
        // Reads HasValues from the wrapper-level definition rather than the model-level one.
        return operationImpl.ReturnResult(PropertyDefinition.WrapperPropertyDefinition.HasValues);
      }

      // Matched through the deleteable-object interface descriptor instead of
      // Meta.PropertyDefinition, because Delete belongs to IDeleteableApiObject.
      if (Meta.IntfDeleteableApiObject.Delete.Match(index))
      {
        PropertyDefinition.Delete();
        return operationImpl.ReturnVoid();
      }

      if (Meta.PropertyDefinition.MoveToByDestinationPropDefGroup.Match(index))
      {
        // The destination group comes from parameter 0 as a PropDefGroupImpl; a null
        // implementation yields a null destination through the null-conditional access and is
        // passed to MoveTo as is.
        var destinationPropDefGroupImpl = operationImpl.GetParamImpl<PropDefGroupImpl>(0);
        destinationPropDefGroupImpl.EnsureValidOrNull("destinationPropDefGroupImpl");
        var destinationPropDefGroup = destinationPropDefGroupImpl?.PropDefGroup;
        PropertyDefinition.MoveTo(destinationPropDefGroup);
        return operationImpl.ReturnVoid();
      }

      if (Meta.PropertyDefinition.CanMoveToByDestinationPropDefGroup.Match(index))
      {
        // Same parameter handling as the move branch, but CanMoveTo only reports whether the move
        // is allowed.
        var destinationPropDefGroupImpl = operationImpl.GetParamImpl<PropDefGroupImpl>(0);
        destinationPropDefGroupImpl.EnsureValidOrNull("destinationPropDefGroupImpl");
        var destinationPropDefGroup = destinationPropDefGroupImpl?.PropDefGroup;
        var result = PropertyDefinition.CanMoveTo(destinationPropDefGroup);
        return operationImpl.ReturnResult(result);
      }

      if (Meta.PropertyDefinition.IsValueValidByUniquenessByPropertyOwnerAndContractAndValueData.Match(index))
      {
        // Unlike the assignment branch, parameter 0 is read as IPropertyOwnerImpl, so
        // PropertyOwner rather than PropertyValueOwner is passed on.
        var ownerImplementation = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
        ownerImplementation?.EnsureValidOrNull("propertyOwner");
        var contractImplementation = operationImpl.GetParamImpl<IContractImpl>(1);
        contractImplementation?.EnsureValidOrNull("contract");
        IPropertyValueData data = null;
        var apiPropValueData = operationImpl.GetParam<ApiPropValueData>(2);
        if (apiPropValueData != null)
        {
          var valueDataProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), apiPropValueData);
          data = ObjectManager.FullMdmFactory.CreatePropertyValueData(valueDataProxy, apiPropValueData.ValueData != null, apiPropValueData.Hash.Hash, apiPropValueData.Hash.Signature);
        }
        // The owner, contract and rebuilt data are checked by the model for uniqueness; the
        // boolean it returns is the operation result.
        var result = PropertyDefinition.IsValueValidByUniqueness(ownerImplementation?.PropertyOwner, contractImplementation?.Contract, data);
        return operationImpl.ReturnResult(result);
      }

      // No branch matched, so the index is reported as not handled by this class.
      return false;
    }

    /// <summary>
    /// Получить коллекцию компонентов
    /// </summary>
    /// <param name="operationImpl">Операция</param>
    /// <param name="index">Индекс операции</param>
    /// <param name="collectionId">Идентификатор коллекции</param>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
      // The base class resolves its own collections first.
      if (base.GetMemberCollection(operationImpl, index, collectionId))
        return true;

      if (Meta.PropertyDefinition.ContractsWhereThisPropertyDefinitionIsUsed.Match(index))
      {
        // A new CollectionImpl is built over the model's contract list, tied to this object and to
        // the requested collectionId; the branch returns the collection's IsAlive result rather
        // than plain true.
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, PropertyDefinition.ContractsWhereThisPropertyDefinitionIsUsed, collectionId).IsAlive();
      }

      return false;
    }

    #endregion

    #region Переопределяемые методы из PersistentObjectBase
    /// <summary>
    /// Получить значение
    /// </summary>
    /// <param name="index">Индекс</param>
    /// <param name="value">Значение</param>
    protected override bool GetValue(byte index, out object value)
    {
      // Base properties are resolved first; when it returns true, value has already been set by
      // the base.
      if (base.GetValue(index, out value))
        return true;

      // Interface-level members are matched with the two-argument Match that names
      // Meta.PropertyDefinition as the owning type; the definition's own members below, such as
      // Type and OwnerGroup, use the one-argument form.
      if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.PropertyDefinition, index))
      {
        value = PropertyDefinition.Name;
        return true;
      }
      if (Meta.IntfCodeableApiObject.Code.Match(Meta.PropertyDefinition, index))
      {
        value = PropertyDefinition.Code;
        return true;
      }
      if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.PropertyDefinition, index))
      {
        value = PropertyDefinition.Description;
        return true;
      }
      if (Meta.PropertyDefinition.Type.Match(index))
      {
        // The enum is sent as ushort, the same width the type-changing operations read back with
        // GetParam<ushort>.
        value = (ushort)PropertyDefinition.Type;
        return true;
      }
      if (Meta.PropertyDefinition.OwnerGroup.Match(index))
      {
        // Group references are returned as ApiObjectData, not model objects.
        value = ObjectManager.GetApiObjectData(PropertyDefinition.OwnerGroup);
        return true;
      }
      if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.PropertyDefinition, index))
      {
        value = PropertyDefinition.AbsoluteCode;
        return true;
      }
      if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.PropertyDefinition, index))
      {
        value = ObjectManager.GetApiObjectData(PropertyDefinition.OwnerBaseGroup);
        return true;
      }
      if (Meta.IntfAbleToHaveId.Id.Match(Meta.PropertyDefinition, index))
      {
        value = PropertyDefinition.Id;
        return true;
      }

      // Leaves value as set by the base call and reports the index as unknown.
      return false;
    }

    /// <summary>
    /// Записать значение
    /// </summary>
    /// <param name="index">Индекс</param>
    /// <param name="value">Значение</param>
    protected override bool SetValue(byte index, object value)
    {
      if (base.SetValue(index, value))
        return true;

      // Each branch casts value to the expected type, so a value of another type throws
      // InvalidCastException; the setter runs only when the new value differs, and the branch
      // returns true either way.
      if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.PropertyDefinition, index))
      {
        var tempValue = PropertyDefinition.Name;
        var newValue = (string)value;
        // String != compares contents, so writing the same text again does not call the Name
        // setter.
        if (tempValue != newValue)
          PropertyDefinition.Name = newValue;

        return true;
      }
      if (Meta.IntfCodeableApiObject.Code.Match(Meta.PropertyDefinition, index))
      {
        var tempValue = PropertyDefinition.Code;
        var newValue = (string)value;
        if (tempValue != newValue)
          PropertyDefinition.Code = newValue;

        return true;
      }
      if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.PropertyDefinition, index))
      {
        var tempValue = PropertyDefinition.Description;
        var newValue = (string)value;
        if (tempValue != newValue)
          PropertyDefinition.Description = newValue;

        return true;
      }
      if (Meta.PropertyDefinition.OwnerGroup.Match(index))
      {
        var tempValue = PropertyDefinition.OwnerGroup;
        // The incoming ApiObjectData is resolved to its implementation; if none is found or value
        // is null, newValue is null and a currently set group is cleared.
        var newValue = ObjectManager.GetObjectImpl<IPropDefGroupImpl>((ApiObjectData)value, true)?.PropDefGroup;
        // Groups are compared by reference, since they are model objects rather than values.
        if (!ReferenceEquals(tempValue, newValue))
          PropertyDefinition.OwnerGroup = newValue;

        return true;
      }
      if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.PropertyDefinition, index))
      {
        var tempValue = PropertyDefinition.OwnerBaseGroup;
        // Resolved the same way as OwnerGroup but through IBaseGroupImpl and its BaseGroup.
        var newValue = ObjectManager.GetObjectImpl<IBaseGroupImpl>((ApiObjectData)value, true)?.BaseGroup;
        if (!ReferenceEquals(tempValue, newValue))
          PropertyDefinition.OwnerBaseGroup = newValue;

        return true;
      }

      // Type, AbsoluteCode and Id have no branch here, so writes to them fall through as
      // unhandled.
      return false;
    }
    #endregion

    #region PersistentObjectBase override methods
    /// <summary>
    /// Обработчик события "PropertyChanged"
    /// </summary>
    /// <param name="publisher">Объект-источник</param>
    /// <param name="propertyName">Имя свойства для события</param>
    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
      // The base handler runs first for its own properties.
      base.ProcessPropertyChangedEvent(publisher, propertyName);
      // Model property names are mapped to their API meta members so clients receive change events
      // for them; names not listed raise nothing beyond what the base queues.
      switch (propertyName)
      {
        case nameof(IPropertyDefinition.Name):
          EnqueuePropertyEvent(Meta.PropertyDefinition, Meta.IntfAbleToHaveChangeableName.Name);
          break;
        case nameof(IPropertyDefinition.Code):
          EnqueuePropertyEvent(Meta.PropertyDefinition, Meta.IntfCodeableApiObject.Code);
          break;
        case nameof(IPropertyDefinition.Description):
          EnqueuePropertyEvent(Meta.PropertyDefinition, Meta.IntfAbleToHaveDescription.Description);
          break;
        case nameof(IPropertyDefinition.Type):
          // Type and OwnerGroup are declared on the definition itself, so their descriptors need
          // no owning-type argument.
          EnqueuePropertyEvent(Meta.PropertyDefinition.Type);
          break;
        case nameof(IPropertyDefinition.OwnerGroup):
          EnqueuePropertyEvent(Meta.PropertyDefinition.OwnerGroup);
          break;
        case nameof(IPropertyDefinition.AbsoluteCode):
          EnqueuePropertyEvent(Meta.PropertyDefinition, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode);
          break;
        case nameof(IPropertyDefinition.OwnerBaseGroup):
          EnqueuePropertyEvent(Meta.PropertyDefinition, Meta.IntfBaseGroupMember.OwnerBaseGroup);
          break;
        case nameof(IPropertyDefinition.Id):
          EnqueuePropertyEvent(Meta.PropertyDefinition, Meta.IntfAbleToHaveId.Id);
          break;
      }
    }
    #endregion

    /// <summary>
    /// Получить определение свойства
    /// </summary>
    /// <param name="operationImpl">Операция</param>
    private Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
    {
      // The operation argument does not affect the result; the wrapper is always taken from the
      // wrapped definition.
      return PropertyDefinition.WrapperPropertyDefinition;
    }

    /// <summary>
    /// A second dispatch entry point with its own index checks, following the same base-first order
    /// as ExecuteOperation.
    /// </summary>
    public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
      if (base.ExecuteOperationManualRealization(operationImpl, index))
        return true;

      if (Meta.PropertyDefinition.GetMetadata.Match(index))
      {
        // Unlike the GetMetadata branch in ExecuteOperation, which reads the type from parameter
        // 0, this one uses the definition's current Type.
        var result = ObjectManager.GetPropertyDefinitionMetadata(ObjectManager, PropertyDefinition.Type);
        return operationImpl.ReturnResult(result);
      }

      if (Meta.PropertyDefinition.Statistic.Match(index))
      {
        // Each statistic entry is converted to ApiObjectData and gathered into an array; an empty
        // Statistic yields an empty array.
        var result = PropertyDefinition.Statistic.Select(t => ObjectManager.GetApiObjectData(t)).ToArray();
        return operationImpl.ReturnResult(result);
      }

      if (Meta.PropertyDefinition.AssignPropertyValueByOwnerAndContractAndDataWideOperation.Match(index))
      {
        // Owner and contract are resolved without the EnsureValidOrNull checks used in
        // ExecuteOperation, and a missing implementation gives null.
        var owner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0)?.PropertyOwner;
        var contract = operationImpl.GetParamImpl<IContractImpl>(1)?.Contract;
        IPropertyValueData data = null;
        var apiPropValueData = operationImpl.GetParam<ApiPropValueData>(2);
        if (apiPropValueData != null)
        {
          var valueDataProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), apiPropValueData);
          data = ObjectManager.FullMdmFactory.CreatePropertyValueData(valueDataProxy, apiPropValueData.ValueData != null, apiPropValueData.Hash.Hash, apiPropValueData.Hash.Signature);
        }
        // The object returned by AssignPropertyValue is discarded and the operation completes with
        // ReturnVoid.
        PropertyDefinition.AssignPropertyValue(owner, contract, data);
        return operationImpl.ReturnVoid();
      }

      // Unmatched index; reported as not handled.
      return false;
    }
  }
}
