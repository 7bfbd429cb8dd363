/*
 * Exposes a property-definition group from the wrapped model through the service's index-based
 * member protocol. Each override asks the base group implementation first and handles the index
 * itself only when the base returns false, so members shared with other groups are resolved there.
 * Operations read positional parameters from the operation object, call the wrapped group and turn
 * any created object into API object data through the ObjectManager. Child collections are served
 * as CollectionImpl instances bound to the properties model registry, and parent-group changes
 * raised by the wrapped model are passed on as queued API property events.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Api.Metadata.Meta;

using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Collections;

using Welletec.Polynom.Api;

using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
  /// <summary>
  /// Server-side adapter for a single wrapped IPropDefGroup; it holds no state of its own beyond
  /// that reference, so every answer is read live from the wrapped group.
  /// </summary>
  internal class PropDefGroupImpl : BaseGroupImpl, IPropDefGroupImpl
  {
    #region API

    /// <summary>
    /// The base receives both the wrapped group and the Meta.PropDefGroup metadata that the index
    /// checks below match against; the same wrapped reference is also kept in PropDefGroup for
    /// typed access.
    /// </summary>
    internal PropDefGroupImpl(
      ObjectManager objectManager,
      IPropDefGroup fullMdmPropDefGroup)
      : base(objectManager, Meta.PropDefGroup, fullMdmPropDefGroup)
    {
      PropDefGroup = fullMdmPropDefGroup;
    }

    /// <summary>
    /// The one wrapped group that every operation, collection, getter and setter in this class acts
    /// on.
    /// </summary>
    public IPropDefGroup PropDefGroup { get; }

    /// <summary>
    /// This and the next two views return the same object as different interfaces, which compiles
    /// only because IPropDefGroup converts implicitly to each of them; base or interface code can
    /// use the view it needs without a cast.
    /// </summary>
    public IBaseGroupOwner BaseGroupOwner => PropDefGroup;

    public IDeleteableApiObject DeleteableApiObject => PropDefGroup;

    public IPropDefGroupOwner PropDefGroupOwner => PropDefGroup;

    /// <summary>
    /// Works through the metadata checks in order and runs the first one that matches the index.
    /// Returning true means the operation was handled and its result or void was recorded on
    /// operationImpl; returning false tells the caller that no member of this type matched.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
      if (base.ExecuteOperation(operationImpl, index))
      {
        return true;
      }

      // Parameter slots are positional, so the numbers passed to GetParam must follow the
      // parameter order declared in the metadata for this operation: name 0, id 1, storage type 2.
      if (Meta.PropDefGroup.CreatePropDefGroupByNameAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        Guid? id = operationImpl.GetParam<Guid?>(1);
        // The storage type arrives as a byte and is cast to the enum; a C# enum cast does not
        // check the range, so a byte that matches no named member is passed on unchanged.
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(2);

        // The wrapped call returns the new model object, and GetApiObjectData converts it into the
        // API data form that is sent back as the operation result.
        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreatePropDefGroup(name, id, storageType)));
      }

      // Most typed definitions share this five-slot layout: name 0, code 1, description 2, id 3,
      // storage type 4.
      if (Meta.PropDefGroup.CreateIntegerPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateIntegerPropertyDefinition(name, code, description, id, storageType)));
      }

      // The double definition adds a measure entity in slot 2, which moves description to 3, id to
      // 4 and storage type to 5. If no MeasureEntityImpl is supplied, the null-conditional access
      // yields a null measure entity for the wrapped call.
      if (Meta.PropDefGroup.CreateDoublePropertyDefinitionByNameAndCodeAndMeasureEntityAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        // GetParamImpl resolves the parameter to its server-side implementation, and only the
        // wrapped IMeasureEntity inside it reaches the model.
        IMeasureEntity measureEntity = operationImpl.GetParamImpl<MeasureEntityImpl>(2)?.MeasureEntity;
        string description = operationImpl.GetParam<string>(3);
        Guid? id = operationImpl.GetParam<Guid?>(4);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(5);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateDoublePropertyDefinition(name, code, measureEntity, description, id, storageType)));
      }

      // String, boolean, color, optic, binary, image, RTF and date-time definitions below repeat
      // the integer slot layout and differ only in the wrapped factory method they call.
      if (Meta.PropDefGroup.CreateStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateStringPropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateBooleanPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateBooleanPropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateColorPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateColorPropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateOpticPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateOpticPropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateBinaryPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateBinaryPropertyDefinition(name, code, description, id, storageType)));
      }

      // Same name, code, description, id, storage layout as the integer case; only the created
      // definition type differs.
      if (Meta.PropDefGroup.CreateImagePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateImagePropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateRtfPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateRtfPropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateDateTimePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateDateTimePropertyDefinition(name, code, description, id, storageType)));
      }

      // Enum definitions carry their item names in slot 3, so id and storage type shift to slots 4
      // and 5, as in the double case.
      if (Meta.PropDefGroup.CreateEnumPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        // The items are handed to the wrapped factory as the same enumerable that was read from
        // the parameter.
        IEnumerable<string> items = operationImpl.GetParam<IEnumerable<string>>(3);
        Guid? id = operationImpl.GetParam<Guid?>(4);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(5);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateEnumPropertyDefinition(name, code, description, items, id, storageType)));
      }

      // Set definitions use exactly the enum layout, with the item names in slot 3.
      if (Meta.PropDefGroup.CreateSetPropertyDefinitionByNameAndCodeAndDescriptionAndItemsAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        IEnumerable<string> items = operationImpl.GetParam<IEnumerable<string>>(3);
        Guid? id = operationImpl.GetParam<Guid?>(4);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(5);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateSetPropertyDefinition(name, code, description, items, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateGuidPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateGuidPropertyDefinition(name, code, description, id, storageType)));
      }

      // The enum-bool, enum-double, enum-int and enum-string variants take no items parameter,
      // unlike the enum and set cases, and keep the five-slot layout.
      if (Meta.PropDefGroup.CreateEnumBoolPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateEnumBoolPropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateEnumDoublePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateEnumDoublePropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateEnumIntPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateEnumIntPropertyDefinition(name, code, description, id, storageType)));
      }

      // Table definitions also use the plain five-slot layout.
      if (Meta.PropDefGroup.CreateTablePropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateTablePropertyDefinition(name, code, description, id, storageType)));
      }

      if (Meta.PropDefGroup.CreateEnumStringPropertyDefinitionByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        string code = operationImpl.GetParam<string>(1);
        string description = operationImpl.GetParam<string>(2);
        Guid? id = operationImpl.GetParam<Guid?>(3);
        ObjectStorageType storageType = (ObjectStorageType) operationImpl.GetParam<byte>(4);

        return operationImpl.
          ReturnResult(ObjectManager.GetApiObjectData(PropDefGroup.CreateEnumStringPropertyDefinition(name, code, description, id, storageType)));
      }

      // The destination may be null. The null-conditional call runs EnsureValidOrNull only for a
      // supplied destination, and a null destination is forwarded to MoveTo as null.
      if (Meta.PropDefGroup.MoveToByDestinationGroupOwner.Match(index))
      {
        IPropDefGroupOwnerImpl destinationGroupOwner = operationImpl.GetParamImpl<IPropDefGroupOwnerImpl>(0);

        // Validation runs before the move, so the wrapped group only receives an owner that passed
        // EnsureValidOrNull.
        destinationGroupOwner?.EnsureValidOrNull(nameof(destinationGroupOwner));

        PropDefGroup.MoveTo(destinationGroupOwner?.PropDefGroupOwner);

        return operationImpl.ReturnVoid();
      }

      // Mirrors the move branch, with the same null handling and validation, but only asks the
      // wrapped group and returns its boolean answer as the result.
      if (Meta.PropDefGroup.CanMoveToByDestinationGroupOwner.Match(index))
      {
        IPropDefGroupOwnerImpl destinationGroupOwner = operationImpl.GetParamImpl<IPropDefGroupOwnerImpl>(0);

        destinationGroupOwner?.EnsureValidOrNull(nameof(destinationGroupOwner));

        return operationImpl.ReturnResult(PropDefGroup.CanMoveTo(destinationGroupOwner?.PropDefGroupOwner));
      }

      // Delete is matched against the deletable-object interface metadata rather than the group's
      // own, and is reached through the DeleteableApiObject view of the wrapped group.
      if (Meta.IntfDeleteableApiObject.Delete.Match(index))
      {
        DeleteableApiObject.Delete();

        return operationImpl.ReturnVoid();
      }

      // No member matched, so the caller can try another handler or report the index as unknown.
      return false;
    }

    /// <summary>
    /// Builds the requested child collection under the caller-supplied collectionId; the base is
    /// asked first for collections shared by all groups.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
      if (base.GetMemberCollection(operationImpl, index, collectionId))
      {
        return true;
      }

      // Nested groups are exposed through the owner interface view, so the index is matched
      // against the owner interface metadata.
      if (Meta.IntfPropDefGroupOwner.PropDefGroups.Match(index))
      {
        // Each collection is registered with the properties model registry and owned by this
        // object. The branch returns the IsAlive result of the new collection instead of a plain
        // true.
        return new CollectionImpl(
            ObjectManager,
            ObjectManager.PropertiesModelRegistry,
            this,
            PropDefGroupOwner.PropDefGroups,
            collectionId).IsAlive();
      }

      // Property definitions held directly by this group are served the same way as nested groups.
      if (Meta.PropDefGroup.PropertyDefinitions.Match(index))
      {
        return new CollectionImpl(
            ObjectManager,
            ObjectManager.PropertiesModelRegistry,
            this,
            PropDefGroup.PropertyDefinitions,
            collectionId).IsAlive();
      }

      return false;
    }

    /// <summary>
    /// Reads a scalar member by index. The base handles shared members, and only the parent group
    /// is added here.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
      if (base.GetValue(index, out value))
      {
        return true;
      }

      if (Meta.PropDefGroup.ParentGroup.Match(index))
      {
        // The parent group is returned in API data form, the same form the create operations use,
        // rather than as the wrapped model object.
        value = ObjectManager.GetApiObjectData(PropDefGroup.ParentGroup);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Writes a scalar member by index, base first. True means the index was recognised, even if
    /// nothing changed.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
      if (base.SetValue(index, value))
      {
        return true;
      }

      // Name is declared on an interface, so its index is resolved in the context of
      // Meta.PropDefGroup to match this type's member layout.
      if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.PropDefGroup, index))
      {
        string name = PropDefGroup.Name;
        // The cast throws InvalidCastException for a non-string value; a null value passes the
        // cast and is compared as null.
        string valueName = (string) value;
        // The wrapped setter runs only on a real change. For example, setting "Main" while the
        // name is already "Main" skips the assignment but still returns true.
        if (name != valueName)
        {
          PropDefGroup.Name = valueName;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// The base processes the notification first; this override then adds the parent-group event
    /// that the base does not cover.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
      base.ProcessPropertyChangedEvent(publisher, propertyName);

      // The match is on the property name string, so it works only while the wrapped model raises
      // the notification under the exact name ParentGroup.
      if (propertyName == nameof(PropDefGroup.ParentGroup))
      {
        // The change is queued as an API property event for the ParentGroup member that GetValue
        // serves, rather than sent straight away.
        EnqueuePropertyEvent(Meta.PropDefGroup.ParentGroup);
      }
    }
    #endregion
  }
}
