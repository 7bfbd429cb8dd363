/*
 * Exposes a full-model department to the API dispatch layer, on top of SecurityElementImpl. Each
 * entry point first offers the index to the base and handles it only if the base declines, then
 * matches it against Department or shared-interface metadata. ExecuteOperation reads positional
 * parameters and forwards them to the wrapped IDepartment, returning created objects as API object
 * data. GetMemberCollection wraps the Positions and SubDepartments collections, GetValue and
 * SetValue map property indices to model fields, and ProcessPropertyChangedEvent turns model
 * change notifications into queued property events for the same metadata members. Returning false
 * means neither this class nor its base knows the index.
 */
using System;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class DepartmentImpl : SecurityElementImpl, IDepartmentImpl, ISecurityElementImpl, IAbleToHaveDescriptionImpl, IObjectImpl, IEntityImpl, ICodeableApiObjectImpl, IAbleToHaveExternalIdImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IDeleteableApiObjectImpl, IDepartmentOwnerImpl, IAbleToHaveIdImpl

{
  internal DepartmentImpl(ObjectManager objectManager, IDepartment fullMdmDepartment) 
    : base(objectManager, Meta.Department, fullMdmDepartment)
  {
    // The model object is kept with its own IDepartment type so members can call department
    // members directly.
    Department = fullMdmDepartment;
  }
  
  public IDepartment Department { get; }

  public IAbleToHaveChangeableName AbleToHaveChangeableName
  {
    // The explicit interface cast compiles for any interface but throws InvalidCastException at
    // run time if the wrapped model object does not also implement the API interface; the same
    // holds for the other casting views.
    get { return (Welletec.Polynom.Api.IAbleToHaveChangeableName)Department; }
  }

  public IAbleToHaveId AbleToHaveId
  {
    get { return Department; }
  }

  public IAbleToHaveName AbleToHaveName
  {
    get { return (Welletec.Polynom.Api.IAbleToHaveName)Department; }
  }

  public IDeleteableApiObject DeleteableApiObject
  {
    get { return (Welletec.Polynom.Api.IDeleteableApiObject)Department; }
  }

  public IDepartmentOwner DepartmentOwner
  {
    get { return Department; }
  }

  public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
  {
    if (base.ExecuteOperation(operationImpl, index))
    {
      return true;
    }

    // Parameters are read by position in the order the metadata name lists them, from 0 for name
    // to 5 for id, and id may be null.
    if (Meta.Department.CreateSubDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndId.Match(index))
    {
      var name = operationImpl.GetParam<string>(0);
      var code = operationImpl.GetParam<string>(1);
      var description = operationImpl.GetParam<string>(2);
      var phone = operationImpl.GetParam<string>(3);
      var web = operationImpl.GetParam<string>(4);
      var id = operationImpl.GetParam<Guid?>(5);
      return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
        Department.CreateSubDepartment(name, code, description, phone, web, id)));
    }

    if (Meta.Department.CanMoveToByDestinationDepartmentOwner.Match(index))
    {
      var destinationDepartmentOwner = operationImpl.GetParamImpl<IDepartmentOwnerImpl>(0);
      // A null destination is allowed and reaches CanMoveTo as null; only a non-null one is
      // validated before its DepartmentOwner view is taken.
      destinationDepartmentOwner?.EnsureValidOrNull(nameof(destinationDepartmentOwner));
      return operationImpl.ReturnResult(Department.CanMoveTo(destinationDepartmentOwner?.DepartmentOwner));
    }

    if (Meta.Department.MoveToByDestinationDepartmentOwner.Match(index))
    {
      var destinationDepartmentOwner = operationImpl.GetParamImpl<IDepartmentOwnerImpl>(0);
      destinationDepartmentOwner?.EnsureValidOrNull(nameof(destinationDepartmentOwner));
      // Like CanMoveTo, the move takes a null owner straight through and returns no value to the
      // caller.
      Department.MoveTo(destinationDepartmentOwner?.DepartmentOwner);
      return operationImpl.ReturnVoid();
    }

    if (Meta.Department.CreatePositionByNameAndId.Match(index))
    {
      var name = operationImpl.GetParam<string>(0);
      var id = operationImpl.GetParam<Guid?>(1);
      return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Department.CreatePosition(name, id)));
    }

    // Delete is matched on the deletable-interface metadata rather than Department metadata, and
    // is tried only after every department-specific operation.
    if (Meta.IntfDeleteableApiObject.Delete.Match(index))
    {
      Department.Delete();
      return operationImpl.ReturnVoid();
    }

    return false;
  }

  public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
  {

    if(base.GetMemberCollection(operationImpl, index, collectionId))
      return true;
    // The live model collection is wrapped under the collection id the caller supplied, and the
    // handler reports whether the new wrapper is alive.
    if (Meta.Department.Positions.Match(index))
      return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Department.Positions,
        collectionId).IsAlive();
    if (Meta.Department.SubDepartments.Match(index))
      return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Department.SubDepartments,
        collectionId).IsAlive();
    return false;
  }

  protected override bool GetValue(byte index, out object value)
  {
    if (base.GetValue(index, out value))
    {
      return true;
    }

    // Name and Id are declared on shared interfaces, so their metadata is matched with
    // Meta.Department as scope; Phone, Web and SuperDepartment match on Department metadata
    // directly.
    if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Department, index))
    {
      value = Department.Name;
      return true;
    }

    if (Meta.Department.Phone.Match(index))
    {
      value = Department.Phone;
      return true;
    }

    if (Meta.Department.Web.Match(index))
    {
      value = Department.Web;
      return true;
    }

    if (Meta.Department.SuperDepartment.Match(index))
    {
      // The parent is converted to API object data rather than returned as the raw model object.
      value = ObjectManager.GetApiObjectData(Department.SuperDepartment);
      return true;
    }

    if (Meta.IntfAbleToHaveId.Id.Match(Meta.Department, index))
    {
      value = Department.Id;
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

    if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Department, index))
    {
      var currentValue = Department.Name;
      var newValue = (string)value;
      // Writing an equal value is skipped, so assigning the current name again never calls the
      // model setter; a value that is not a string makes the cast throw.
      if (currentValue != newValue)
      {
        Department.Name = newValue;
      }

      return true;
    }

    if (Meta.Department.Phone.Match(index))
    {
      var currentValue = Department.Phone;
      var newValue = (string?)value;
      if (currentValue != newValue)
      {
        Department.Phone = newValue;
      }

      return true;
    }

    if (Meta.Department.Web.Match(index))
    {
      var currentValue = Department.Web;
      var newValue = (string?)value;
      if (currentValue != newValue)
      {
        Department.Web = newValue;
      }

      return true;
    }

    return false;
  }
  protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
  {
    base.ProcessPropertyChangedEvent(publisher, propertyName);

    // Property names not listed here are left to the base; Name and Id events carry the Department
    // scope together with the interface member, matching how GetValue matches them.
    switch (propertyName)
    {
      case nameof(IDepartment.Name):
        EnqueuePropertyEvent(Meta.Department, Meta.IntfAbleToHaveChangeableName.Name);
        break;

      case nameof(IDepartment.Phone):
        EnqueuePropertyEvent(Meta.Department.Phone);
        break;

      case nameof(IDepartment.Web):
        EnqueuePropertyEvent(Meta.Department.Web);
        break;

      case nameof(IDepartment.SuperDepartment):
        EnqueuePropertyEvent(Meta.Department.SuperDepartment);
        break;

      case nameof(IDepartment.Id):
        EnqueuePropertyEvent(Meta.Department, Meta.IntfAbleToHaveId.Id);
        break;
    }
  }}
