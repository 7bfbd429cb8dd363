/*
 * Exposes a full-model document catalog to the API dispatch layer, on top of MultiCatalogImpl,
 * with each entry point deferring to the base first. ExecuteOperation adds document-group creation
 * and the property-owner-scope operations: enumeration, set operations and linking with another
 * scope, membership tests and collecting items. It unwraps parameter implementations into model
 * scopes and converts results to API object data. GetMemberCollection exposes DocumentGroups,
 * SetValue handles Name, and GetValue and ProcessPropertyChangedEvent add nothing beyond the base.
 * The PropertyOwnerScope view lets this catalog itself be passed as the scope argument of another
 * object's set operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class DocumentCatalogImpl : MultiCatalogImpl, IDocumentCatalogImpl, IMultiCatalogImpl, IBaseCatalogImpl, ILocateableApiObjectImpl, IAbleToHaveIdImpl, IObjectImpl, IEntityImpl, IAbleToHaveNameImpl, ICatalogWithSecurityImpl, IStructureItemWithSecurityImpl, IStructureItemWithTableSettingsImpl, IFormulaAppointerImpl, IAbleToHaveClassIdImpl, IConceptAppointerImpl, IReferenceEntryImpl, IPropertyOwnerScopeImpl, IDocumentGroupOwnerImpl, IBaseGroupOwnerImpl, IAbleToHaveChangeableNameImpl, IStructureItemImpl

{
  internal DocumentCatalogImpl(ObjectManager objectManager, IDocumentCatalog fullMdmDocumentCatalog) 
    : base(objectManager, Meta.DocumentCatalog, fullMdmDocumentCatalog)
  {
    DocumentCatalog = fullMdmDocumentCatalog;
  }
  
  /// <summary>
  /// Typed reference to the model catalog, so members need no cast of the object the base stores.
  /// </summary>
  public IDocumentCatalog DocumentCatalog { get; }
  public IAbleToHaveChangeableName AbleToHaveChangeableName
  {
    get { return (Welletec.Polynom.Api.IAbleToHaveChangeableName)DocumentCatalog; }
  }

  public IBaseGroupOwner BaseGroupOwner
  {
    get { return DocumentCatalog; }
  }

  public IDocumentGroupOwner DocumentGroupOwner
  {
    get { return DocumentCatalog; }
  }

  public IStructureItem StructureItem
  {
    get { return (Welletec.Polynom.Api.IStructureItem)DocumentCatalog; }
  }

  public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
  {
    if (base.ExecuteOperation(operationImpl, index))
    {
      return true;
    }

    if (Meta.DocumentCatalog.CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType.Match(index))
    {
      var name = operationImpl.GetParam<string>(0);
      var isEntry = operationImpl.GetParam<bool?>(1);
      var iconCode = operationImpl.GetParam<int?>(2);
      var id = operationImpl.GetParam<Guid?>(3);
      // The storage type arrives as a byte and is cast to the enum without a range check, so any
      // byte value is passed on.
      var storageType = (ObjectStorageType)operationImpl.GetParam<byte>(4);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
        DocumentCatalog.CreateDocumentGroup(name, isEntry, iconCode, id, storageType)));
    }

    if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
    {
      // The requested item type comes as an ObjectType code and is mapped to a CLR type. The first
      // public method named GetEnumerable is then closed over that type and invoked with no
      // arguments. First throws if no such method exists, and with overloads it takes whichever
      // GetMethods lists first.
      var propertyOwnerType = operationImpl.GetParam<int>(0);
      var type =  ObjectManager.GetTypeFromObjectType((ObjectType)propertyOwnerType);
      var propertyOwners = DocumentCatalog.GetType().GetMethods().First(x => x.Name == "GetEnumerable")
        .MakeGenericMethod(type).Invoke(DocumentCatalog, Array.Empty<object>());
      // The cast to IEnumerable<IPropertyOwner> relies on interface covariance and throws if the
      // mapped type is not a reference type implementing IPropertyOwner; the operation returns the
      // result of the enumerator's first MoveNext.
      var enumeratorImpl = ObjectManager.CreateScopeEnumerator(DocumentCatalog.WrapperDocumentCatalog, 
        (IEnumerable<IPropertyOwner>)propertyOwners);
      return operationImpl.ReturnResult(enumeratorImpl.MoveNext());
    }

    if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
    {
      var simplify = operationImpl.GetParam<bool>(0);
      // Only the simplify flag is read; the generic argument is fixed to IPropertyOwner, and the
      // interface cast selects the IPropertyOwnerScope member.
      return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((IPropertyOwnerScope)DocumentCatalog).GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
    }

    if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
    {
      // A null scope is accepted and passed on as null; Intersect, Union and LinkedWith below
      // follow the same pattern.
      var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
      scope?.EnsureValidOrNull(nameof(scope));
      return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DocumentCatalog.Except(scope?.PropertyOwnerScope))); 
    }

    if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
    {
      var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
      scope?.EnsureValidOrNull(nameof(scope));
      return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DocumentCatalog.Intersect(scope?.PropertyOwnerScope))); 
    }

    if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
    {
      var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
      scope?.EnsureValidOrNull(nameof(scope));
      return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DocumentCatalog.Union(scope?.PropertyOwnerScope))); 
    }

    if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
    {
      var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
      scope?.EnsureValidOrNull(nameof(scope));
      // The options integer is cast to LinkedWithOptions without validation.
      var options = operationImpl.GetParam<int>(1);
      return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((IPropertyOwnerScope)DocumentCatalog).LinkedWith(scope?.PropertyOwnerScope, (LinkedWithOptions)options))); 
    }

    if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
    {
      var propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
      propertyOwner?.EnsureValidOrNull(nameof(propertyOwner));
      // A null property owner is passed to Contains as null; a non-null one is validated first.
      return operationImpl.ReturnResult(DocumentCatalog.Contains(propertyOwner?.PropertyOwner)); 
    } 

    if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
    {
      // The item type code is parameter 0 and the caller's collection id is parameter 1.
      var propertyOwnerType = operationImpl.GetParam<int>(0);
      // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
      // on the in-process object fails to load, its type's constraint missing).
      var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
      return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)propertyOwnerType, collectionId));
    }

    return false;
  }

  public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
  {

    if(base.GetMemberCollection(operationImpl, index, collectionId))
      return true;
    // Document groups are wrapped as a live collection under the caller's id, like the department
    // collections.
    if (Meta.IntfDocumentGroupOwner.DocumentGroups.Match(index))
      return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, DocumentCatalog.DocumentGroups,
        collectionId).IsAlive();
    return false;
  }

  /// <summary>
  /// Every read is left to the base; an index it declines yields false.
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

// Name writes are handled here, while Name reads fall to the base GetValue; an equal value skips
// the model setter.
if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.DocumentCatalog, index))
    {
      var currentValue = DocumentCatalog.Name;
      var newValue = (string)value;
      if (currentValue != newValue)
      {
        DocumentCatalog.Name = newValue;
      }
      return true; 
    } 

    return false;
  }
  protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
  {
    // No property names are translated here, so change events come only from the base.
    base.ProcessPropertyChangedEvent(publisher, propertyName);

  }

  /// <summary>
  /// Returns the catalog itself, which ExceptByScope and similar handlers read as
  /// scope?.PropertyOwnerScope when this object is their argument.
  /// </summary>
  public IPropertyOwnerScope PropertyOwnerScope
  {
    get { return DocumentCatalog; }
  }}
