/*
 * Exposes one in-process element factory table to an index-driven API: every entry point matches a
 * byte index against metadata descriptors and routes it to the wrapped model object. Operations,
 * member collections, property reads and property writes first give the base ModelObjectImpl a
 * chance and only then try this type's own and interface descriptors, the first match winning.
 * Parameters arrive as impl wrappers that are unwrapped to their inner model objects, and object
 * results go back through ObjectManager conversions. Model property-changed notifications are
 * turned into queued API property events using the same descriptors the getters use.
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
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Every interface view property below returns the same wrapped table, so each view reads and
/// changes one shared object; only the static type differs.
/// </summary>
internal class ElementFactoryTableImpl : ModelObjectImpl, IElementFactoryTableImpl
{
    /// <summary>
    /// The base receives the table as its model object together with the ElementFactoryTable
    /// metadata, which the descriptor matching further down is checked against.
    /// </summary>
    internal ElementFactoryTableImpl(
        ObjectManager objectManager,
        IElementFactoryTable fullMdmElementFactoryTable) : base(objectManager, Meta.ElementFactoryTable, fullMdmElementFactoryTable, true)
    {
        ElementFactoryTable = fullMdmElementFactoryTable;
    }

    /// <summary>
    /// Wrapped model object; the constructor sets it and it never changes afterwards.
    /// </summary>
    public IElementFactoryTable ElementFactoryTable { get; }

    /// <summary>
    /// The explicit cast is checked only when this property is read, so a table that lacks this
    /// interface fails with InvalidCastException at that point rather than at construction.
    /// </summary>
    public IAbleToHaveChangeableName AbleToHaveChangeableName => (Welletec.Polynom.Api.IAbleToHaveChangeableName)ElementFactoryTable;

    public IAbleToHaveId AbleToHaveId => ElementFactoryTable;

    public IAbleToHaveName AbleToHaveName => (Welletec.Polynom.Api.IAbleToHaveName)ElementFactoryTable;

    public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => ElementFactoryTable;

    public IConceptAppointer ConceptAppointer => ElementFactoryTable;

    public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; }

    public IDeleteableApiObject DeleteableApiObject => ElementFactoryTable;

    public IStructureItemWithTableSettings StructureItemWithTableSettings => ElementFactoryTable;

    /// <summary>
    /// Returns true once an operation matched and its result or void was handed to operationImpl;
    /// false means the index is not an operation of this type, leaving it to the caller.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index)) return true;
        if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
        {
            // Parameter 0 is an impl wrapper; the ?. unwrap passes a null wrapper through to the
            // model call as a null concept.
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            conceptImpl.EnsureValidOrNull("conceptImpl");
            var paramImplInstance = conceptImpl?.Concept;
            // Object results are converted with GetApiObjectData so the caller gets API object
            // data, while the two remove operations below return the model's plain result
            // unchanged.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.AddAppointedConcept(paramImplInstance)));
        }
        if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
        {
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            conceptImpl.EnsureValidOrNull("conceptImpl");
            var paramImplInstance = conceptImpl?.Concept;
            return operationImpl.ReturnResult( ConceptAppointer.RemoveAppointedConcept(paramImplInstance));
        }
        if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
        {
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            conceptImpl.EnsureValidOrNull("conceptImpl");
            var paramImplInstance = conceptImpl?.Concept;
            return operationImpl.ReturnResult( ConceptAppointer.RemoveConceptAndItsOwnRealizations(paramImplInstance));
        }
        if (Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser.Match(index))
        {
            var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
            userImpl.EnsureValidOrNull("userImpl");
            var paramImplInstance = userImpl?.User;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(StructureItemWithTableSettings.GetTableSettingsForUser(paramImplInstance)));
        }
        if (Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser.Match(index))
        {
            var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
            userImpl.EnsureValidOrNull("userImpl");
            var paramImplInstance = userImpl?.User;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(StructureItemWithTableSettings.CreateTableSettingsForUser(paramImplInstance)));
        }
        if (Meta.ElementFactoryTable.CreateElementFactoryTableRow.Match(index))
        {
            // The new row is created on the model first and then handed back as API object data.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ElementFactoryTable.CreateElementFactoryTableRow()));
        }
        if (Meta.ElementFactoryTable.CreateTableAsync.Match(index))
        {
            // This result goes through GetData rather than GetApiObjectData, unlike the
            // object-returning operations around it.
            return operationImpl.ReturnResult(ObjectManager.GetData(ElementFactoryTable.CreateTableAsync()));
        }
        if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
        {
            // Parameter 0 is an ObjectType value sent as an int; ObjectManager maps it to the CLR
            // type used to close the generic method.
            var objectType = operationImpl.GetParam<int>(0);
            var type = ObjectManager.GetTypeFromObjectType((ObjectType) objectType);
            // Reflection takes the first public method named GetEnumerable on the runtime type,
            // closes it over that type and calls it with no arguments; First throws if no such
            // method exists, and the later cast requires the result to be an IEnumerable of
            // IPropertyOwner.
            var a = ElementFactoryTable.GetType().GetMethods().First(x => x.Name == "GetEnumerable")
                  .MakeGenericMethod(type).Invoke(ElementFactoryTable, Array.Empty<object>());
            var enumerable = ObjectManager.CreateScopeEnumerator(ElementFactoryTable.WrapperElementFactoryTable, (IEnumerable<IPropertyOwner>) a);
            // Only the outcome of the first MoveNext is returned, which tells the caller whether
            // the scope yields at least one item of the requested type, not the items themselves.
            return operationImpl.ReturnResult(enumerable.MoveNext());
        }
        if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
        {
            var objectType = operationImpl.GetParam<int>(0);
            // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
            // on the in-process object fails to load, its type's constraint missing).
            var idBaseContainer = operationImpl.GetParam<ApiObjectIdentifier>(1);
            // Parameter 1 is the identifier the caller chose for the collection that is built from
            // this object.
            return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)objectType, idBaseContainer));
        }
        if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
        {
            var paramInstance = operationImpl.GetParam<bool>(0);
            // The boolean parameter is forwarded as the simplify flag, and items are always
            // requested as IPropertyOwner, whatever their concrete type.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwnerScope.GetPropertyOwnerScopeItems<IPropertyOwner>(paramInstance)));
        }
        if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
        {
            // The set operations (Except, Intersect, Union, LinkedWith) all unwrap another scope
            // the same way, so a null wrapper reaches the model as a null scope.
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl?.EnsureValidOrNull("scope");
            var paramImplInstance = scopeImpl?.PropertyOwnerScope;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwnerScope.Except( paramImplInstance)));
        }
        if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
        {
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl?.EnsureValidOrNull("scope");
            var paramImplInstance = scopeImpl?.PropertyOwnerScope;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwnerScope.Intersect( paramImplInstance)));
        }
        if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
        {
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl?.EnsureValidOrNull("scope");
            var paramImplInstance = scopeImpl?.PropertyOwnerScope;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwnerScope.Union( paramImplInstance)));
        }
        if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
        {
            var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scopeImpl?.EnsureValidOrNull("scope");
            var paramImplInstance = scopeImpl?.PropertyOwnerScope;
            // The option arrives as an int and is cast to LinkedWithOptions without a range check;
            // any int survives the cast.
            var optionInt = operationImpl.GetParam<int>(1);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertyOwnerScope.LinkedWith( paramImplInstance, (LinkedWithOptions) optionInt)));
        }
        if (Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            // Delete has no result, so the operation completes with ReturnVoid.
            DeleteableApiObject.Delete();
            return operationImpl.ReturnVoid();
        }
        if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
        {
            var paramImpl = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
            paramImpl?.EnsureValidOrNull("propertyOwner");
            var paramImplInstance = paramImpl?.PropertyOwner;
            // Contains yields a plain bool, returned without conversion.
            return operationImpl.ReturnResult(PropertyOwnerScope.Contains( paramImplInstance));
        }
        if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
        {
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            conceptImpl.EnsureValidOrNull("conceptImpl");
            var paramImplInstance = conceptImpl?.Concept;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.GetAppointedConcept(paramImplInstance)));
        }
        if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
        {
            // Parameter 0 here is an appointed concept rather than a concept, unwrapped through
            // AppointedConcept.
            var appointedConcept = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
            appointedConcept.EnsureValidOrNull("appointedConceptImpl");
            var paramImplInstance = appointedConcept?.AppointedConcept;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ConceptAppointer.GetOverlappedAppointedConcept(paramImplInstance)));
        }
        if (Meta.ElementFactoryTable.AddCoreContractPropertySourceByCps.Match(index))
        {
            // Adding and removing a core contract property source change the model and return
            // nothing.
            var cps = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
            cps?.EnsureValidOrNull("cps");
            ElementFactoryTable.AddCoreContractPropertySource(cps?.ContractPropertySource);
            return operationImpl.ReturnVoid();
        }
        if (Meta.ElementFactoryTable.RemoveCoreContractPropertySourceByCps.Match(index))
        {
            var cps = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
            cps?.EnsureValidOrNull("cps");
            ElementFactoryTable.RemoveCoreContractPropertySource(cps?.ContractPropertySource);
            return operationImpl.ReturnVoid();
        }
        // No descriptor matched this index.
        return false;
    }

    /// <summary>
    /// Each match wraps a live model collection in a new CollectionImpl registered under the
    /// caller's collectionId and reports whether it is alive; false means the index names no
    /// collection of this type.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;
        if (Meta.ElementFactoryTable.ElementFactoryTableRows.Match(index))
        {
            // Rows, core contract property sources and core contracts come from the table itself,
            // while the concept and table-settings collections below come from its interface
            // views.
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ElementFactoryTable.ElementFactoryTableRows, collectionId).IsAlive();
        }
        if (Meta.ElementFactoryTable.CoreContractPropertySources.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ElementFactoryTable.CoreContractPropertySources, collectionId).IsAlive();
        }
        if (Meta.ElementFactoryTable.CoreContracts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ElementFactoryTable.CoreContracts, collectionId).IsAlive();
        }
        if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.AppointedConcepts, collectionId).IsAlive();
        }
        if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.AllAppointedConcepts, collectionId).IsAlive();
        }
        if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.EffectiveAppointedConcepts, collectionId).IsAlive();
        }
        if (Meta.IntfConceptAppointer.Concepts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.Concepts, collectionId).IsAlive();
        }
        if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ConceptAppointer.SubAppointers, collectionId).IsAlive();
        }
        if (Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, StructureItemWithTableSettings.UsersWithOwnTableSettings, collectionId).IsAlive();
        }

        return false;
    }

    /// <summary>
    /// Object-valued properties are converted with GetApiObjectData and scalars (bools, strings,
    /// Id, AbsoluteCode) are returned as they are.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value)) return true;
        // Descriptors declared on this type match with the index alone, whereas interface
        // descriptors use the two-argument Match, which also checks them against
        // Meta.ElementFactoryTable.
        if (Meta.ElementFactoryTable.ElementFactory.Match(index))
        {
            value = ObjectManager.GetApiObjectData(ElementFactoryTable.ElementFactory);
            return true;
        }
        if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.ElementFactoryTable, index))
        {
            value = ObjectManager.GetApiObjectData(ConceptAppointer.SuperAppointer);
            return true;
        }
        if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ElementFactoryTable, index))
        {
            value = ConceptAppointer.IsReverseOrder;
            return true;
        }
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ElementFactoryTable, index))
        {
            value = AbleToHaveChangeableName.Name;
            return true;
        }
        if (Meta.ElementFactoryTable.Prefix.Match(index))
        {
            value = ElementFactoryTable.Prefix;
            return true;
        }
        if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.ElementFactoryTable, index))
        {
            value = AbsoluteCodeableApiObject.AbsoluteCode;
            return true;
        }
        if (Meta.IntfAbleToHaveId.Id.Match(Meta.ElementFactoryTable, index))
        {
            value = AbleToHaveId.Id;
            return true;
        }
        if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.ElementFactoryTable, index))
        {
            value = ObjectManager.GetApiObjectData(StructureItemWithTableSettings.TableSettings);
            return true;
        }
        if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ElementFactoryTable, index))
        {
            value = StructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser;
            return true;
        }
        if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.ElementFactoryTable, index))
        {
            value = ObjectManager.GetApiObjectData(StructureItemWithTableSettings.TableSettingsForCurrentUser);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only IsReverseOrder, Name, Prefix and TableSettingsAreOverriddenForCurrentUser are writable
    /// here; every other index falls through to false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value)) return true;
        if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ElementFactoryTable, index))
        {
            var oldValue = ConceptAppointer.IsReverseOrder;
            // The cast throws InvalidCastException for a value of another type, and unboxing null
            // to bool throws NullReferenceException.
            var newValue = (bool) value;
            // The model is written only when the value actually differs; for example, setting
            // IsReverseOrder to true while it is already true leaves the model untouched but still
            // returns true, because the index was handled.
            if (oldValue != newValue)
            {
                ConceptAppointer.IsReverseOrder = newValue;
            }
            return true;
        }
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ElementFactoryTable, index))
        {
            var oldValue = AbleToHaveChangeableName.Name;
            var newValue = (string) value;
            // String != compares contents, so an equal name in a different string instance does
            // not trigger a write.
            if (oldValue != newValue)
            {
                AbleToHaveChangeableName.Name = newValue;
            }
            return true;
        }
        if (Meta.ElementFactoryTable.Prefix.Match(index))
        {
            // Prefix is declared on this type itself, hence the one-argument Match, unlike the
            // interface-level Name above.
            var oldValue = ElementFactoryTable.Prefix;
            var newValue = (string) value;
            if (oldValue != newValue)
            {
                ElementFactoryTable.Prefix = newValue;
            }
            return true;
        }
        if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ElementFactoryTable, index))
        {
            // The flag is per current user, so a write here affects only that user's settings
            // override.
            var oldValue = StructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser;
            var newValue = (bool) value;
            if (oldValue != newValue)
            {
                StructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser = newValue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The base handles inherited property names first; the switch then maps this type's model
    /// property names to their descriptors.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Names must match the model's property names exactly; any unlisted name queues no event
        // here.
        switch (propertyName)
        {
            case "ElementFactory":
                // ElementFactory and Prefix are this type's own descriptors, so they are queued
                // alone; the interface properties below are queued as a type and interface
                // descriptor pair, mirroring the matching in GetValue.
                EnqueuePropertyEvent(Meta.ElementFactoryTable.ElementFactory);
                break;
            case "SuperAppointer":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfConceptAppointer.SuperAppointer);
                break;
            case "IsReverseOrder":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfConceptAppointer.IsReverseOrder);
                break;
            case "Name":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfAbleToHaveChangeableName.Name);
                break;
            case "Prefix":
                EnqueuePropertyEvent(Meta.ElementFactoryTable.Prefix);
                break;
            case "AbsoluteCode":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode);
                break;
            case "Id":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfAbleToHaveId.Id);
                break;
            case "TableSettings":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfStructureItemWithTableSettings.TableSettings);
                break;
            case "TableSettingsAreOverriddenForCurrentUser":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser);
                break;
            case "TableSettingsForCurrentUser":
                EnqueuePropertyEvent(Meta.ElementFactoryTable, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser);
                break;
        }
    }

    /// <summary>
    /// The scope view used by the scope operations above, again the same wrapped table.
    /// </summary>
    public IPropertyOwnerScope PropertyOwnerScope => ElementFactoryTable;
}
