/*
 * Exposes a native reference object to the service's index-driven protocol. Operations, property
 * reads and writes, member collections and change notifications each arrive as a byte index. Every
 * override first lets the ModelObjectImpl base try the index, then tests it against the Reference
 * and interface metadata descriptors in turn, and the first match does the work and returns true.
 * Results that are API objects are turned into transferable data through
 * ObjectManager.GetApiObjectData, while plain values such as names, icon codes and ids are handed
 * back as they are. Change events raised by the native reference are translated back into the same
 * descriptors and queued.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
  using Welletec.Polynom.Api.Service.Implementations.Collections;
  using Welletec.Polynom.Api.Service.Implementations.Interfaces;
  using Welletec.Polynom.Api.Service.Implementations.Operations;
  using Welletec.Polynom.Api.Service.Internal;
  using Welletec.Polynom.Common.Subscriptions;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model;
  using Welletec.Polynom.Wrapper.FullMdm.Engine;
  using Welletec.Polynom.Api;
  using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
  using global::System;
  using global::System.Linq;
  using global::System.Reflection;

  /// <summary>
  /// Implements IReferenceImpl by delegating to the wrapped native reference; each interface-typed
  /// view below returns that same object seen through one capability interface.
  /// </summary>
  internal class ReferenceImpl : ModelObjectImpl, IReferenceImpl
  {
    /// <summary>
    /// The same native reference goes to the base as the model object, together with the Reference
    /// metadata descriptor, and is also kept typed here so the members below can call IReference
    /// members without casting.
    /// </summary>
    internal ReferenceImpl(ObjectManager objectManager, Welletec.Polynom.Api.IReference fullMdmReference) 
      : base(objectManager, Metadata.Meta.Meta.Reference, fullMdmReference, true)
    {
      this.Reference = fullMdmReference;
    }

    public Welletec.Polynom.Api.IReference Reference { get; }

    #region Interface implementations

    /// <summary>
    /// These five views use explicit casts, so they are checked only at run time and throw
    /// InvalidCastException if the reference object does not implement the interface; the three
    /// views further down convert implicitly, which the compiler accepts only because IReference is
    /// assignable to those interfaces.
    /// </summary>
    public Welletec.Polynom.Api.IAbleToHaveChangeableName AbleToHaveChangeableName => (Welletec.Polynom.Api.IAbleToHaveChangeableName)this.Reference;

    public Welletec.Polynom.Api.IAbleToHaveDescription AbleToHaveDescription => (Welletec.Polynom.Api.IAbleToHaveDescription)this.Reference;

    public Welletec.Polynom.Api.IAbleToHaveIcon AbleToHaveIcon => (Welletec.Polynom.Api.IAbleToHaveIcon)this.Reference;

    public Welletec.Polynom.Api.IAbleToHaveId AbleToHaveId => (Welletec.Polynom.Api.IAbleToHaveId)this.Reference;

    public Welletec.Polynom.Api.IAbleToHaveName AbleToHaveName => (Welletec.Polynom.Api.IAbleToHaveName)this.Reference;

    public Welletec.Polynom.Api.IDeleteableApiObject DeleteableApiObject => Reference;

    public Welletec.Polynom.Api.ILocateableApiObject LocateableApiObject => this.Reference;

    public Welletec.Polynom.Api.IStructureItem StructureItem => this.Reference;

    #endregion

    #region Operations

    /// <summary>
    /// Returns true when the operation at this index was handled and its result or void was
    /// recorded on operationImpl, and false when neither the base nor any branch here recognises
    /// the index. Branches are tested in order and the first match wins, so if two descriptors
    /// matched the same index only the earlier one would run.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
      if (base.ExecuteOperation(operationImpl, index))
        return true;

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
      {
        IPropertyOwnerScopeImpl scopePropertyOwnerScopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        // A null scope parameter is let through: the null-conditional access passes null on to
        // Except, so the native call decides what a missing scope means; the Intersect, Union and
        // LinkedWith branches treat scope the same way.
        scopePropertyOwnerScopeImpl.EnsureValidOrNull("scope");
        return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.Reference.Except(scopePropertyOwnerScopeImpl?.PropertyOwnerScope)));
      }

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
      {
        IPropertyOwnerScopeImpl scopePropertyOwnerScopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        scopePropertyOwnerScopeImpl.EnsureValidOrNull("scope");
        return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.Reference.Intersect(scopePropertyOwnerScopeImpl?.PropertyOwnerScope)));
      }

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
      {
        IPropertyOwnerScopeImpl scopePropertyOwnerScopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        scopePropertyOwnerScopeImpl.EnsureValidOrNull("scope");
        return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.Reference.Union(scopePropertyOwnerScopeImpl?.PropertyOwnerScope)));
      }

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
      {
        IPropertyOwnerScopeImpl scopePropertyOwnerScopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        scopePropertyOwnerScopeImpl.EnsureValidOrNull("scope");

        // The options arrive as a raw int and are cast to LinkedWithOptions; a C# enum cast does
        // not check the value, so an int with no named member reaches LinkedWith unchanged.
        int optionsEnumValue = operationImpl.GetParam<int>(1);

        return operationImpl.ReturnResult(
          this.ObjectManager.GetApiObjectData(
            this.Reference.LinkedWith(
              scopePropertyOwnerScopeImpl?.PropertyOwnerScope,
              (LinkedWithOptions)optionsEnumValue)));
      }

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
      {
        int typeEnumValue = operationImpl.GetParam<int>(0);

        // The element type travels as an ObjectType number, which ObjectManager maps to the CLR
        // type used to close the generic method below.
        Type type = this.ObjectManager.GetTypeFromObjectType((ObjectType)typeEnumValue);

        // Вызываем generic метод GetEnumerable<type>
        object nativeScopeEnumerable = 
          this.Reference.GetType()
            .GetMethods()
            .First(x => x.Name == "GetEnumerable")
            .MakeGenericMethod(type)
            .Invoke(this.Reference, new object[] { });

        // The reflected call takes the first public method named GetEnumerable, invokes it with no
        // arguments, and its result must be castable to IEnumerable<IPropertyOwner>, otherwise
        // this cast throws InvalidCastException.
        DirectEnumeratorImpl scopeEnumerator = this.ObjectManager.CreateScopeEnumerator(
          this.Reference.WrapperReference, 
          (System.Collections.Generic.IEnumerable<IPropertyOwner>)nativeScopeEnumerable);

        return operationImpl.ReturnResult(scopeEnumerator.MoveNext());
      }

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
      {
        int typeEnumValue = operationImpl.GetParam<int>(0);
        // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
        // on the in-process object fails to load, its type's constraint missing).
        ApiObjectIdentifier idContext = operationImpl.GetParam<ApiObjectIdentifier>(1);
        // Delegates to the shared scope-collection builder with this object as the scope owner,
        // the element type as an ObjectType and the caller-supplied identifier.
        return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)typeEnumValue, idContext));
      }

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
      {
        bool simplify = operationImpl.GetParam<bool>(0);
        // Items are always requested as IPropertyOwner whatever their concrete kind, and simplify
        // is passed through unchanged.
        return operationImpl.ReturnResult(
          this.ObjectManager.GetApiObjectData(this.Reference.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
      }

      if (Api.Metadata.Meta.Meta.Reference.AddEntryByEntry.Match(index))
      {
        IReferenceEntryImpl referenceEntryImpl = operationImpl.GetParamImpl<IReferenceEntryImpl>(0);
        referenceEntryImpl.EnsureValidOrNull("entry");
        // Entry changes return no value; the native reference receives null when the caller passed
        // no entry, and the remove branch below behaves the same way.
        this.Reference.AddEntry(referenceEntryImpl?.ReferenceEntry);
        return operationImpl.ReturnVoid();
      }

      if (Api.Metadata.Meta.Meta.Reference.RemoveEntryByEntry.Match(index))
      {
        IReferenceEntryImpl referenceEntryImpl = operationImpl.GetParamImpl<IReferenceEntryImpl>(0);
        referenceEntryImpl.EnsureValidOrNull("entry");
        this.Reference.RemoveEntry(referenceEntryImpl?.ReferenceEntry);
        return operationImpl.ReturnVoid();
      }

      if (Api.Metadata.Meta.Meta.Reference.CreateCatalogByNameAndIconCodeAndIsEntryAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);

        int? iconCode = operationImpl.GetParam<int?>(1);

        bool? isEntry = operationImpl.GetParam<bool?>(2);

        Guid? id = operationImpl.GetParam<Guid?>(3);

        // The storage type travels as a byte and is cast to ObjectStorageType without a range
        // check, while the nullable icon code, entry flag and id are forwarded as given, null
        // included.
        byte typeOfObjectStoragesEnumValue = operationImpl.GetParam<byte>(4);

        return operationImpl.ReturnResult(
          this.ObjectManager.GetApiObjectData(
            this.Reference.CreateCatalog(
              name, iconCode, isEntry, id, (ObjectStorageType)typeOfObjectStoragesEnumValue)));
      }

      if (Api.Metadata.Meta.Meta.Reference.CopyByNameOfTheCopyAndOptions.Match(index))
      {
        string nameOfTheCopy = operationImpl.GetParam<string>(0);

        int classificationCopyingOptionsEnumValue = operationImpl.GetParam<int>(1);

        // The options int is cast to ClassificationCopyingOptions unchecked, and the object Copy
        // returns is converted with GetApiObjectData like other object results.
        return operationImpl.ReturnResult(
          this.ObjectManager.GetApiObjectData(
            this.Reference.Copy(nameOfTheCopy, (ClassificationCopyingOptions)classificationCopyingOptionsEnumValue)));
      }

      // Delete runs here only if the base did not already claim this index.
      if (Metadata.Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
      {
        this.Reference.Delete();
        return operationImpl.ReturnVoid();
      }

      if (Metadata.Meta.Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
      {
        IPropertyOwnerImpl propertyOwnerImpl = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
        propertyOwnerImpl.EnsureValidOrNull("propertyOwner");
        return operationImpl.ReturnResult(this.Reference.Contains(propertyOwnerImpl?.PropertyOwner));
      }

      // GetDefaultLocation's result is returned directly, not passed through GetApiObjectData.
      if (Metadata.Meta.Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
        return operationImpl.ReturnResult(this.Reference.GetDefaultLocation());

      return false;
    }
    #endregion

    #region Collections

    /// <summary>
    /// Builds a CollectionImpl over Entries or Catalogs, keyed by the caller's collectionId and
    /// owned by this object, and returns whatever IsAlive reports for it; indices it does not know
    /// fall through to false.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
      if (base.GetMemberCollection(operationImpl, index, collectionId))
        return true;

      if (Api.Metadata.Meta.Meta.Reference.Entries.Match(index))
        return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.Reference.Entries, collectionId).IsAlive();

      if (Api.Metadata.Meta.Meta.Reference.Catalogs.Match(index))
        return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.Reference.Catalogs, collectionId).IsAlive();

      return false;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Interface-level members (Name, IconCode, Description, Id) are matched with Reference passed
    /// as the owning type, because those interface descriptors are resolved against a type; the
    /// catalog and security members belong to Reference itself and match on the index alone.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
      if (base.GetValue(index, out value))
        return true;

      if (Metadata.Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Api.Metadata.Meta.Meta.Reference, index))
      {
        value = this.Reference.Name;
        return true;
      }

      if (Metadata.Meta.Meta.IntfAbleToHaveIcon.IconCode.Match(Api.Metadata.Meta.Meta.Reference, index))
      {
        value = this.Reference.IconCode;
        return true;
      }

      if (Metadata.Meta.Meta.IntfAbleToHaveDescription.Description.Match(Api.Metadata.Meta.Meta.Reference, index))
      {
        value = this.Reference.Description;
        return true;
      }

      if (Metadata.Meta.Meta.Reference.DocumentCatalog.Match(index))
      {
        // Object-valued properties go through GetApiObjectData so the caller receives transferable
        // data rather than the native object; scalar properties are returned as they are.
        value = this.ObjectManager.GetApiObjectData(this.Reference.DocumentCatalog);
        return true;
      }

      if (Metadata.Meta.Meta.Reference.Security.Match(index))
      {
        value = this.ObjectManager.GetApiObjectData(this.Reference.Security);
        return true;
      }

      if (Metadata.Meta.Meta.Reference.ViewpointCatalog.Match(index))
      {
        value = this.ObjectManager.GetApiObjectData(this.Reference.ViewpointCatalog);
        return true;
      }

      if (Metadata.Meta.Meta.IntfAbleToHaveId.Id.Match(Api.Metadata.Meta.Meta.Reference, index))
      {
        value = this.Reference.Id;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Only Name, IconCode and Description are writable here; a write to Id or to the catalog and
    /// security properties returns false and is reported as unhandled.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
      if (base.SetValue(index, value))
        return true;

      if (Metadata.Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Api.Metadata.Meta.Meta.Reference, index))
      {
        this.Reference.SetValueIfChanged(x => x.Name, (string)value);
        return true;
      }

      if (Metadata.Meta.Meta.IntfAbleToHaveIcon.IconCode.Match(Api.Metadata.Meta.Meta.Reference, index))
      {
        // The unboxing cast requires value to be a boxed int exactly: a null throws
        // NullReferenceException and a boxed long throws InvalidCastException, whereas the string
        // casts accept null.
        this.Reference.SetValueIfChanged(x => x.IconCode, (int)value);
        return true;
      }

      if (Metadata.Meta.Meta.IntfAbleToHaveDescription.Description.Match(Api.Metadata.Meta.Meta.Reference, index))
      {
        this.Reference.SetValueIfChanged(x => x.Description, (string)value);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Runs after the base handler. Each native property name, taken with nameof so that renaming
    /// the IReference member breaks the build, is mapped to the descriptor GetValue answers for it,
    /// and names not listed are ignored.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
      base.ProcessPropertyChangedEvent(publisher, propertyName);

      switch (propertyName)
      {
        case nameof(Welletec.Polynom.Api.IReference.Name):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.Reference, Metadata.Meta.Meta.IntfAbleToHaveChangeableName.Name);
          break;

        case nameof(Welletec.Polynom.Api.IReference.IconCode):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.Reference, Metadata.Meta.Meta.IntfAbleToHaveIcon.IconCode);
          break;

        case nameof(Welletec.Polynom.Api.IReference.Description):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.Reference, Metadata.Meta.Meta.IntfAbleToHaveDescription.Description);
          break;

        case nameof(Welletec.Polynom.Api.IReference.DocumentCatalog):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.Reference.DocumentCatalog);
          break;

        case nameof(Welletec.Polynom.Api.IReference.Security):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.Reference.Security);
          break;

        case nameof(Welletec.Polynom.Api.IReference.ViewpointCatalog):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.Reference.ViewpointCatalog);
          break;

        case nameof(Welletec.Polynom.Api.IReference.Id):
          this.EnqueuePropertyEvent(Api.Metadata.Meta.Meta.Reference, Metadata.Meta.Meta.IntfAbleToHaveId.Id);
          break;

        default:
          break;
      }
    }
    #endregion
    /// <summary>
    /// Exposes the reference as a property-owner scope; it is the same object as every other view
    /// here.
    /// </summary>
    public Welletec.Polynom.Api.IPropertyOwnerScope PropertyOwnerScope => this.Reference;


  }
}
