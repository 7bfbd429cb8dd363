/*
 * Adapts a viewpoint catalog from the FullMdm wrapper to the service's protocol of numbered
 * members, in which each operation, collection and property is picked by a byte index. Every
 * override first asks the base catalog implementation and handles the index only when the base
 * returns false. It then tests Meta descriptors one after another, and the first match calls into
 * ViewpointCatalog; returned model objects go through ObjectManager to become API object data. The
 * interface-typed properties expose that same wrapped object, cast to each API interface the class
 * serves. Model property-changed notifications are turned back into queued property events for the
 * matching descriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
  internal class ViewpointCatalogImpl : BaseCatalogImpl, IViewpointCatalogImpl
  {
    /// <summary>
    /// Meta.ViewpointCatalog is handed to the base as this object's metadata. The wrapped catalog
    /// is kept in ViewpointCatalog, which every member below reads, so it must not be null for any
    /// later call to work.
    /// </summary>
    internal ViewpointCatalogImpl(ObjectManager objectManager, IViewpointCatalog fullMdmViewpointCatalog)
      : base(objectManager, Meta.ViewpointCatalog, fullMdmViewpointCatalog)
    {
      ViewpointCatalog = fullMdmViewpointCatalog;
    }

    public IViewpointCatalog ViewpointCatalog { get; }

    /// <summary>
    /// Explicit casts like this one are checked only when the property is read, so a wrapped object
    /// lacking the interface throws InvalidCastException at that point and not at construction.
    /// </summary>
    public IAbleToHaveChangeableName AbleToHaveChangeableName { get { return (Welletec.Polynom.Api.IAbleToHaveChangeableName)ViewpointCatalog; } }

    public IAbleToHaveClassId AbleToHaveClassId { get { return (Welletec.Polynom.Api.IAbleToHaveClassId)ViewpointCatalog; } }

    /// <summary>
    /// No cast is written here because IViewpointCatalog converts implicitly to IBaseGroupOwner;
    /// the same holds for ViewpointGroupOwner below.
    /// </summary>
    public IBaseGroupOwner BaseGroupOwner { get { return ViewpointCatalog; } }

    public ICatalogWithSecurity CatalogWithSecurity { get { return (Welletec.Polynom.Api.ICatalogWithSecurity)ViewpointCatalog; } }

    public IConceptAppointer ConceptAppointer { get { return (Welletec.Polynom.Api.IConceptAppointer)ViewpointCatalog; } }

    public Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; }

    public IFormulaAppointer FormulaAppointer { get { return (Welletec.Polynom.Api.IFormulaAppointer)ViewpointCatalog; } }

    /// <summary>
    /// Unlike the cast properties, this asks the catalog for a wrapper through GetWrapper each time
    /// it is read and does not store the result.
    /// </summary>
    public Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer ModelFormulaAppointer => ViewpointCatalog.GetWrapper<Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer>();

    public IStructureItem StructureItem { get { return (Welletec.Polynom.Api.IStructureItem)ViewpointCatalog; } }

    public IStructureItemWithSecurity StructureItemWithSecurity { get { return (Welletec.Polynom.Api.IStructureItemWithSecurity)ViewpointCatalog; } }

    public IStructureItemWithTableSettings StructureItemWithTableSettings { get { return (Welletec.Polynom.Api.IStructureItemWithTableSettings)ViewpointCatalog; } }

    public IViewpointGroupOwner ViewpointGroupOwner { get { return ViewpointCatalog; } }

    /// <summary>
    /// Tries the base class first, then tests each descriptor in turn; the first descriptor whose
    /// Match accepts the index runs its call and returns. If none matches, false is returned so the
    /// index counts as unhandled.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
      if (base.ExecuteOperation(operationImpl, index))
      {
        return true;
      }

      // Parameters come by position; a null UserImpl becomes a null IUser through the ?. operator,
      // and that null goes on to GetTableSettingsForUser unchanged.
      if (Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser.Match(index))
      {
        UserImpl userImpl = operationImpl.GetParamImpl<UserImpl>(0);
        userImpl.EnsureValidOrNull(nameof(userImpl));
        IUser user = userImpl?.User;
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(StructureItemWithTableSettings.GetTableSettingsForUser(user)));
      }

      if (Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser.Match(index))
      {
        UserImpl userImpl = operationImpl.GetParamImpl<UserImpl>(0);
        userImpl.EnsureValidOrNull(nameof(userImpl));
        IUser user = userImpl?.User;
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(StructureItemWithTableSettings.CreateTableSettingsForUser(user)));
      }

      // The task from EvaluateFormulasAsync goes through ObjectManager.GetData, not
      // GetApiObjectData like the object results around it.
      if (Meta.IntfFormulaAppointer.EvaluateFormulasAsync.Match(index))
      {
        return operationImpl.ReturnResult(ObjectManager.GetData(FormulaAppointer.EvaluateFormulasAsync()));
      }

      if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
      {
        ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
        conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
        IConcept concept = conceptImpl?.Concept;
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.AddAppointedConcept(concept)));
      }

      // RemoveAppointedConcept's result goes back as it is, with no conversion through
      // ObjectManager.
      if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
      {
        ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
        conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
        IConcept concept = conceptImpl?.Concept;
        return operationImpl.ReturnResult(ConceptAppointer.RemoveAppointedConcept(concept));
      }

      // This call goes to ViewpointCatalog directly, not through the ConceptAppointer cast used by
      // the two branches above.
      if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
      {
        ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
        conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
        IConcept concept = conceptImpl?.Concept;
        return operationImpl.ReturnResult(ViewpointCatalog.RemoveConceptAndItsOwnRealizations(concept));
      }

      // Four positional parameters: name, optional icon code, optional id and a storage type that
      // travels as a byte.
      if (Meta.ViewpointCatalog.CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType.Match(index))
      {
        string name = operationImpl.GetParam<string>(0);
        int? iconCode = operationImpl.GetParam<int?>(1);
        Guid? id = operationImpl.GetParam<Guid?>(2);
        // The byte is cast straight to ObjectStorageType; an enum cast in C# accepts any byte
        // value.
        ObjectStorageType storageType = (ObjectStorageType)operationImpl.GetParam<byte>(3);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.CreateViewpointGroup(name, iconCode, id, storageType)));
      }

      // The item type is fixed to IPropertyOwner here; the simplify flag is passed through
      // unchanged.
      if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
      {
        bool simplify = operationImpl.GetParam<bool>(0);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwnerScope.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
      }

      // When the scope parameter is null, the ?. operators skip the validity check and hand null
      // to Except; Intersect, Union and LinkedWith below treat a null scope the same way.
      if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
      {
        IPropertyOwnerScopeImpl scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        scope?.EnsureValidOrNull(nameof(scope));
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.Except(scope?.PropertyOwnerScope)));
      }

      if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
      {
        IPropertyOwnerScopeImpl scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        scope?.EnsureValidOrNull(nameof(scope));
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.Intersect(scope?.PropertyOwnerScope)));
      }

      if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
      {
        IPropertyOwnerScopeImpl scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        scope?.EnsureValidOrNull(nameof(scope));
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.Union(scope?.PropertyOwnerScope)));
      }

      if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
      {
        IPropertyOwnerScopeImpl scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
        scope?.EnsureValidOrNull(nameof(scope));
        // Options travel as an int and are cast to LinkedWithOptions before the call.
        int options = operationImpl.GetParam<int>(1);
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.LinkedWith(scope?.PropertyOwnerScope, (LinkedWithOptions)options)));
      }

      if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
      {
        // The integer names an ObjectType, which ObjectManager maps to the CLR type used as the
        // generic argument.
        int type = operationImpl.GetParam<int>(0);
        Type realType = ObjectManager.GetTypeFromObjectType((ObjectType)type);
        // GetEnumerable is found by name through reflection, bound to that type and called with no
        // arguments. First throws if the runtime type has no public method of that name, and with
        // several overloads the first one listed is used.
        object modelCollection = ViewpointCatalog.GetType()
          .GetMethods()
          .First(x => x.Name == "GetEnumerable")
          .MakeGenericMethod(realType)
          .Invoke(ViewpointCatalog, Array.Empty<object>());

        // MoveNext returns the enumerator's identifier with its first page of items; the client
        // reads the rest through the enumerator, which the ObjectManager keeps under that identifier.
        var enumerator = ObjectManager.CreateScopeEnumerator(ViewpointCatalog.WrapperViewpointCatalog,
          (IEnumerable<IPropertyOwner>)modelCollection);
        return operationImpl.ReturnResult(enumerator.MoveNext());
      }

      // A void operation: the recalculation runs and ReturnVoid reports success with no value.
      if (Meta.IntfAbleToHaveClassId.RecalculateUniqueIdForInheritors.Match(index))
      {
        ViewpointCatalog.RecalculateUniqueIdForInheritors();
        return operationImpl.ReturnVoid();
      }

      if (Meta.IntfAbleToHaveClassId.GetEffectiveClassId.Match(index))
      {
        return operationImpl.ReturnResult(ViewpointCatalog.GetEffectiveClassId());
      }

      // Two positional parameters, a target qualifier and a formula; either may be null and is
      // then passed on as null.
      if (Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(index))
      {
        IFormulaTargetQualifierImpl formulaTargetQualifier = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
        formulaTargetQualifier?.EnsureValidOrNull(nameof(formulaTargetQualifier));
        FormulaImpl formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
        formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
        IFormula formula = formulaImpl?.Formula;
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.AddAppointedFormula(formulaTargetQualifier?.FormulaTargetQualifier, formula)));
      }

      // Same parameter handling as AddAppointedFormula, but only the check result goes back, as a
      // plain value.
      if (Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(index))
      {
        IFormulaTargetQualifierImpl formulaTargetQualifier = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
        formulaTargetQualifier?.EnsureValidOrNull(nameof(formulaTargetQualifier));
        FormulaImpl formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
        formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
        IFormula formula = formulaImpl?.Formula;
        return operationImpl.ReturnResult(ViewpointCatalog.CanAddAppointedFormula(formulaTargetQualifier?.FormulaTargetQualifier, formula));
      }

      if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
      {
        ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
        conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
        IConcept concept = conceptImpl?.Concept;
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.GetAppointedConcept(concept)));
      }

      // The parameter is an appointed concept, not a concept; the overlapping one found is
      // converted for return like other objects.
      if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
      {
        AppointedConceptImpl appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
        appointedConceptImpl.EnsureValidOrNull(nameof(appointedConceptImpl));
        IAppointedConcept appointedConcept = appointedConceptImpl?.AppointedConcept;
        return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointCatalog.GetOverlappedAppointedConcept(appointedConcept)));
      }

      // Contains returns its answer as a plain value; a null owner passes null to the scope.
      if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
      {
        IPropertyOwnerImpl propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
        propertyOwner?.EnsureValidOrNull(nameof(propertyOwner));
        return operationImpl.ReturnResult(ViewpointCatalog.Contains(propertyOwner?.PropertyOwner));
      }

      if(Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
      {
        int type = operationImpl.GetParam<int>(0);
        // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
        // on the in-process object fails to load, its type's constraint missing).
        ApiObjectIdentifier collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
        return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)type, collectionId));
      }

      return false;
    }

    /// <summary>
    /// Each matched member wraps the model collection in a CollectionImpl tied to this owner,
    /// ObjectManager's property model registry and the caller's collectionId. The result is
    /// whatever IsAlive reports for the new collection; false still means the index matched none of
    /// these members.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
      if (base.GetMemberCollection(operationImpl, index, collectionId))
      {
        return true;
      }

      // AppointedFormulas and AllAppointedFormulas below build their collections the same way,
      // differing only in the model collection passed.
      if (Meta.IntfFormulaAppointer.AppointedFormulas.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.AppointedFormulas, collectionId).IsAlive();
      }

      if (Meta.IntfFormulaAppointer.AllAppointedFormulas.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.AllAppointedFormulas, collectionId).IsAlive();
      }

      if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.AppointedConcepts, collectionId).IsAlive();
      }

      if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.AllAppointedConcepts, collectionId).IsAlive();
      }

      if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.EffectiveAppointedConcepts, collectionId).IsAlive();
      }

      if (Meta.IntfConceptAppointer.Concepts.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.Concepts, collectionId).IsAlive();
      }

      if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.SubAppointers, collectionId).IsAlive();
      }

      if (Meta.IntfViewpointGroupOwner.ViewpointGroups.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.ViewpointGroups, collectionId).IsAlive();
      }

      if (Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings.Match(index))
      {
        return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
          ViewpointCatalog.UsersWithOwnTableSettings, collectionId).IsAlive();
      }

      return false;
    }

    /// <summary>
    /// Interface members are matched with Meta.ViewpointCatalog as an extra argument, while
    /// Reference, a member of the ViewpointCatalog descriptor itself, is matched by index alone.
    /// Object values go through GetApiObjectData; ClassId, IsReverseOrder and the override flag are
    /// returned as plain values.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
      if (base.GetValue(index, out value))
      {
        return true;
      }

      // Security goes through GetApiObjectData like every other object-valued member.
      if (Meta.IntfCatalogWithSecurity.Security.Match(Meta.ViewpointCatalog, index))
      {
        value = ObjectManager.GetApiObjectData(ViewpointCatalog.Security);
        return true;
      }

      if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointCatalog, index))
      {
        value = ViewpointCatalog.ClassId;
        return true;
      }

      if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.ViewpointCatalog, index))
      {
        value = ObjectManager.GetApiObjectData(ViewpointCatalog.SuperAppointer);
        return true;
      }

      if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointCatalog, index))
      {
        value = ViewpointCatalog.IsReverseOrder;
        return true;
      }

      // Reference is the one member here matched by its own descriptor with the index alone.
      if (Meta.ViewpointCatalog.Reference.Match(index))
      {
        value = ObjectManager.GetApiObjectData(ViewpointCatalog.Reference);
        return true;
      }

      if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.ViewpointCatalog, index))
      {
        value = ObjectManager.GetApiObjectData(ViewpointCatalog.TableSettings);
        return true;
      }

      if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ViewpointCatalog, index))
      {
        value = ViewpointCatalog.TableSettingsAreOverriddenForCurrentUser;
        return true;
      }

      // Read-only from the client's side: SetValue has no branch for this member or for
      // TableSettings, so such writes fall through to false.
      if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.ViewpointCatalog, index))
      {
        value = ObjectManager.GetApiObjectData(ViewpointCatalog.TableSettingsForCurrentUser);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Each setter reads the old value first and writes only when the new one differs, so writing
    /// an equal value leaves the model setter uncalled while still reporting the index as handled.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
      if (base.SetValue(index, value))
      {
        return true;
      }

      if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointCatalog, index))
      {
        string oldValue = ViewpointCatalog.ClassId;
        // A cast to string accepts null, so ClassId can be set to null; a value of any other type
        // throws InvalidCastException.
        string newValue = (string)value;
        // For strings, != compares contents, not references, so an equal string built elsewhere
        // still counts as unchanged.
        if(oldValue != newValue)
        {
          ViewpointCatalog.ClassId = newValue;
        }
        return true;
      }

      if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointCatalog, index))
      {
        bool oldValue = ViewpointCatalog.IsReverseOrder;
        // Unboxing to bool throws when value is null or not a bool, before anything is compared or
        // written.
        bool newValue = (bool)value;
        if(oldValue != newValue)
        {
          ViewpointCatalog.IsReverseOrder = newValue;
        }
        return true;
      }

      if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ViewpointCatalog, index))
      {
        bool oldValue = ViewpointCatalog.TableSettingsAreOverriddenForCurrentUser;
        bool newValue = (bool)value;
        if(oldValue != newValue)
        {
          ViewpointCatalog.TableSettingsAreOverriddenForCurrentUser = newValue;
        }
        return true;
      }

      // Name is the only writable member here without a matching branch in GetValue; reading it
      // must be served by the base class.
      if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ViewpointCatalog, index))
      {
        string oldValue = ViewpointCatalog.Name;
        string newValue = (string)value;
        if(oldValue != newValue)
        {
          ViewpointCatalog.Name = newValue;
        }
        return true;
      }

      return false;
    }

    /// <summary>
    /// The base handles its own property names first; names not listed here fall through the switch
    /// with nothing queued.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
      base.ProcessPropertyChangedEvent(publisher, propertyName);
      switch (propertyName)
      {
        case nameof(ViewpointCatalog.Security):
          EnqueuePropertyEvent(Meta.ViewpointCatalog, Meta.IntfCatalogWithSecurity.Security);
          break;
        case nameof(ViewpointCatalog.ClassId):
          EnqueuePropertyEvent(Meta.ViewpointCatalog, Meta.IntfAbleToHaveClassId.ClassId);
          break;
        case nameof(ViewpointCatalog.SuperAppointer):
          EnqueuePropertyEvent(Meta.ViewpointCatalog, Meta.IntfConceptAppointer.SuperAppointer);
          break;
        case nameof(ViewpointCatalog.IsReverseOrder):
          EnqueuePropertyEvent(Meta.ViewpointCatalog, Meta.IntfConceptAppointer.IsReverseOrder);
          break;
        // Reference is queued through its own descriptor alone, matching how GetValue looks it up.
        case nameof(ViewpointCatalog.Reference):
          EnqueuePropertyEvent(Meta.ViewpointCatalog.Reference);
          break;
        case nameof(ViewpointCatalog.TableSettings):
          EnqueuePropertyEvent(Meta.ViewpointCatalog, Meta.IntfStructureItemWithTableSettings.TableSettings);
          break;
        case nameof(ViewpointCatalog.TableSettingsAreOverriddenForCurrentUser):
          EnqueuePropertyEvent(Meta.ViewpointCatalog, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser);
          break;
        case nameof(ViewpointCatalog.TableSettingsForCurrentUser):
          EnqueuePropertyEvent(Meta.ViewpointCatalog, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser);
          break;
      }
    }

    /// <summary>
    /// Read by ExecuteOperation for GetPropertyOwnerScopeItems; the cast is checked when the
    /// property is read, like the other interface views.
    /// </summary>
    public IPropertyOwnerScope PropertyOwnerScope { get { return (Welletec.Polynom.Api.IPropertyOwnerScope)ViewpointCatalog; } }
  } // class ViewpointCatalogImpl
} //namespace Welletec.Polynom.Api.Service.Implementations.Objects
