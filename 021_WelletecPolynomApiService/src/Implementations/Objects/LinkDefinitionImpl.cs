/*
 * Exposes a wrapped link-definition model object to API clients through numbered members that are
 * looked up by byte index. Reads, writes, operations and member collections each check the base
 * class first, and then test the index against the link-definition descriptors in `Meta`, where
 * the first match wins. Object-valued results are turned into `ApiObjectData` through the shared
 * `ObjectManager`, and object parameters are turned back into their wrapped model objects.
 * Property-change notifications from the wrapped object become queued property events, so clients
 * can follow later changes.
 */
using System.Linq;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.DataContract.Objects;


namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Представляет класс реализации "Определение связи" ("LinkDefinition").
/// </summary>  
internal class LinkDefinitionImpl : ModelObjectImpl, ILinkDefinitionImpl
{
    /// <summary>
    /// Создает экземпляр класса LinkDefinitionImpl.
    /// </summary>
    /// <param name="objectManager">Менеджер ApiObject-ов.</param>
    /// <param name="fullMdmLinkDefinition">Объект "Определение Связи".</param>
    internal LinkDefinitionImpl(ObjectManager objectManager, ILinkDefinition fullMdmLinkDefinition) : base(objectManager, Meta.LinkDefinition, fullMdmLinkDefinition, true)
    {
        // The same instance is also handed to the base constructor with the `Meta.LinkDefinition`
        // descriptor. Every abstraction property below returns this one object, just typed as a
        // different interface.
        LinkDefinition = fullMdmLinkDefinition;
    }

    /// <summary>
    /// Получает объект "Определение Связи".
    /// </summary>
    public ILinkDefinition LinkDefinition { get; }

    /// <summary>
    /// Возвращает абстракцию "Способен иметь описание" ("AbleToHaveDescription").
    /// </summary>
    public IAbleToHaveDescription AbleToHaveDescription { get => LinkDefinition; }

    /// <summary>
    /// Возвращает абстракцию "Способен иметь идентификатор" ("AbleToHaveId").
    /// </summary>
    public IAbleToHaveId AbleToHaveId { get => LinkDefinition; }

    /// <summary>
    /// Возвращает абстракцию "Способен иметь имя" ("AbleToHaveName").
    /// </summary>
    public IAbleToHaveName AbleToHaveName { get => LinkDefinition; }

    /// <summary>
    /// Возвращает абстракцию "AbsoluteCodeableApiObject".
    /// </summary>
    public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject { get => LinkDefinition; }

    /// <summary>
    /// Возвращает абстракцию "BaseGroupMember".
    /// </summary>
    public IBaseGroupMember BaseGroupMember { get => LinkDefinition; }

    /// <summary>
    /// Возвращает абстракцию "CodeableApiObject".
    /// </summary>
    public ICodeableApiObject CodeableApiObject { get => LinkDefinition; }

    /// <summary>
    /// Возвращает абстракцию "Назначатель Концептов" ("ConceptAppointer").
    /// </summary>
    public IConceptAppointer ConceptAppointer { get => LinkDefinition; }

    /// <summary>
    /// Возвращает ModelConceptAppointer.
    /// </summary>
    public Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; }

    /// <summary>
    /// Возвращает абстракцию "DeleteableApiObject".
    /// </summary>
    public IDeleteableApiObject DeleteableApiObject { get => LinkDefinition; }

    /// <summary>
    /// Returns true only when the index names an operation handled here or in the base class, after
    /// the result or void has been reported through `operationImpl`. Returns false when this class
    /// has no operation for that index.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        // The base class is asked first, so any index it handles never reaches the link-definition
        // branches below.
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        // Each concept-parameter branch follows the same steps: fetch parameter 0 as its
        // implementation object, check it, and unwrap it. A null parameter goes through `?.` and
        // reaches the wrapped method as a null concept.
        if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
        {
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            // The check runs before the value is dereferenced. Its argument is the local
            // variable's name, which is what the check reports.
            conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
            var concept = conceptImpl?.Concept;

            // The object returned by the wrapped call is converted to client data, so the caller
            // gets an API object reference rather than the model object.
            var result = ObjectManager.GetApiObjectData(LinkDefinition.AddAppointedConcept(concept));
            return operationImpl.ReturnResult(result);
        }

        if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
        {
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
            var concept = conceptImpl?.Concept;

            // This value is returned as it comes, with no `GetApiObjectData` conversion, unlike
            // the add branch above.
            var result = LinkDefinition.RemoveAppointedConcept(concept);
            return operationImpl.ReturnResult(result);
        }

        // Uses the same parameter handling as the add and remove branches. Only the wrapped method
        // that gets called is different.
        if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
        {
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
            var concept = conceptImpl?.Concept;

            var result = LinkDefinition.RemoveConceptAndItsOwnRealizations(concept);
            return operationImpl.ReturnResult(result);
        }

        // Takes no parameters and reports a void result once the wrapped `Delete` returns.
        if (Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            LinkDefinition.Delete();
            return operationImpl.ReturnVoid();
        }

        // The destination group comes in as a `LinkDefGroupImpl` and is unwrapped to its
        // `LinkDefGroup`. A null destination is passed on to `MoveTo` as null.
        if (Meta.LinkDefinition.MoveToByDestinationLinkDefGroup.Match(index))
        {
            var destinationLinkDefGroupImpl = operationImpl.GetParamImpl<LinkDefGroupImpl>(0);
            destinationLinkDefGroupImpl.EnsureValidOrNull(nameof(destinationLinkDefGroupImpl));
            var destinationLinkDefGroup = destinationLinkDefGroupImpl?.LinkDefGroup;

            LinkDefinition.MoveTo(destinationLinkDefGroup);
            return operationImpl.ReturnVoid();
        }

        // The three plain parameters are read by position: name at 0, code at 1 and the mandatory
        // flag at 2. They must be in this order for the call to be built correctly.
        if (Meta.LinkDefinition.CreateComparingConditionDefinitionByNameAndCodeAndIsMandatory.Match(index))
        {
            var name = operationImpl.GetParam<string>(0);
            var code = operationImpl.GetParam<string>(1);
            var isMandatory = operationImpl.GetParam<bool>(2);

            var comparingConditionDefinition = LinkDefinition.CreateComparingConditionDefinition(name, code, isMandatory);
            var result = ObjectManager.GetApiObjectData(comparingConditionDefinition);
            return operationImpl.ReturnResult(result);
        }

        // Both the incoming concept and the returned appointed concept cross the boundary here.
        // The first is unwrapped from its implementation object, and the second is converted to
        // client data.
        if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
        {
            var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
            conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
            var concept = conceptImpl?.Concept;

            var appointedConcept = LinkDefinition.GetAppointedConcept(concept);
            var result = ObjectManager.GetApiObjectData(appointedConcept);
            return operationImpl.ReturnResult(result);
        }

        // The parameter here is an `AppointedConceptImpl`, not a `ConceptImpl`, and it is
        // unwrapped through its `AppointedConcept` property.
        if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
        {
            var appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
            appointedConceptImpl.EnsureValidOrNull(nameof(appointedConceptImpl));
            var appointedConcept = appointedConceptImpl?.AppointedConcept;

            var overlappedAppointedConcept = LinkDefinition.GetOverlappedAppointedConcept(appointedConcept);
            var result = ObjectManager.GetApiObjectData(overlappedAppointedConcept);
            return operationImpl.ReturnResult(result);
        }

        // Takes the same parameter as the move branch, but only asks `CanMoveTo` and returns its
        // answer without moving anything.
        if (Meta.LinkDefinition.CanMoveToByDestinationLinkDefGroup.Match(index))
        {
            var destinationLinkDefGroupImpl = operationImpl.GetParamImpl<LinkDefGroupImpl>(0);
            destinationLinkDefGroupImpl.EnsureValidOrNull(nameof(destinationLinkDefGroupImpl));
            var destinationLinkDefGroup = destinationLinkDefGroupImpl?.LinkDefGroup;

            var result = LinkDefinition.CanMoveTo(destinationLinkDefGroup);
            return operationImpl.ReturnResult(result);
        }

        // Returning false tells the caller that neither this class nor the base class knows this
        // index.
        return false;
    }

    /// <summary>
    /// Builds a live collection for the member named by `index` and ties it to the identifier
    /// `collectionId` that the caller supplied. The method returns what the new collection's
    /// `IsAlive()` reports.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        // Collections declared on the base class are resolved first.
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        // Each branch wraps the matching collection of the wrapped object in a new
        // `CollectionImpl`. The registry and the owner (`this`) are passed the same way in every
        // case.
        if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefinition.AppointedConcepts, collectionId).IsAlive();

        if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefinition.AllAppointedConcepts, collectionId).IsAlive();

        if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefinition.EffectiveAppointedConcepts, collectionId).IsAlive();

        if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefinition.SubAppointers, collectionId).IsAlive();

        if (Meta.IntfConceptAppointer.Concepts.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefinition.Concepts, collectionId).IsAlive();

        if (Meta.LinkDefinition.ComparingConditionDefinitions.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefinition.ComparingConditionDefinitions, collectionId).IsAlive();

        // Any other index is left to whoever called this method.
        return false;
    }

    /// <summary>
    /// Reads one property value by index into `value` and returns true once it has been handled.
    /// Enum properties are returned as their int value, and object properties as `ApiObjectData`.
    /// </summary>
    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        // The enum is sent as an int. For example, a member whose underlying value is 2 reaches
        // the client as 2.
        if (Meta.LinkDefinition.Direction.Match(index)) { value = (int)LinkDefinition.Direction; return true; }
        if (Meta.LinkDefinition.UseForFiltering.Match(index)) { value = LinkDefinition.UseForFiltering; return true; }
        // Members that come from interfaces are matched together with `Meta.LinkDefinition`,
        // because the same interface descriptor also serves other object types.
        if (Meta.IntfCodeableApiObject.Code.Match(Meta.LinkDefinition, index)) { value = LinkDefinition.Code; return true; }
        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.LinkDefinition, index)) { value = LinkDefinition.Description; return true; }
        if (Meta.IntfAbleToHaveName.Name.Match(Meta.LinkDefinition, index)) { value = LinkDefinition.Name; return true; }

        // Object-valued properties go through `GetApiObjectData`, so the client gets a reference
        // it can pass back later.
        if (Meta.LinkDefinition.Source.Match(index)) { value = ObjectManager.GetApiObjectData(LinkDefinition.Source); return true; }
        if (Meta.LinkDefinition.Destination.Match(index)) { value = ObjectManager.GetApiObjectData(LinkDefinition.Destination); return true; }
        if (Meta.LinkDefinition.OwnerGroup.Match(index)) { value = ObjectManager.GetApiObjectData(LinkDefinition.OwnerGroup); return true; }
        if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.LinkDefinition, index)) { value = LinkDefinition.AbsoluteCode; return true; }
        if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.LinkDefinition, index)) { value = ObjectManager.GetApiObjectData(LinkDefinition.OwnerBaseGroup); return true; }
        if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.LinkDefinition, index)) { value = ObjectManager.GetApiObjectData(LinkDefinition.SuperAppointer); return true; }
        if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.LinkDefinition, index)) { value = LinkDefinition.IsReverseOrder; return true; }
        if (Meta.LinkDefinition.CompatibilityDirection.Match(index)) { value = (int)LinkDefinition.CompatibilityDirection; return true; }

        // Id is readable here, but `SetValue` has no branch for it, just as it has none for Name,
        // Source, Destination, AbsoluteCode and SuperAppointer.
        if (Meta.IntfAbleToHaveId.Id.Match(Meta.LinkDefinition, index)) { value = LinkDefinition.Id; return true; }

        // Tells the caller the index is not a readable property of this object.
        return false;
    }

    /// <summary>
    /// Writes one property by index and returns true once it has been handled. An index that is
    /// readable but has no branch here falls through to false.
    /// </summary>
    protected override bool SetValue(byte index, object? value)
    {
        // Properties declared on the base class are written by the base class.
        if (base.SetValue(index, value))
            return true;

        // The client sends the enum as its underlying value (a boxed Int32), unboxed as int before
        // the cast.
        if (Meta.LinkDefinition.Direction.Match(index)) { if (LinkDefinition.Direction != (LinkDefinitionDirection)(int)value) LinkDefinition.Direction = (LinkDefinitionDirection)(int)value; return true; }
        // The setter is called only when the value differs. For example, if UseForFiltering is
        // already true and true is sent, nothing is assigned, but true is still returned.
        if (Meta.LinkDefinition.UseForFiltering.Match(index)) { if (LinkDefinition.UseForFiltering != (bool)value) LinkDefinition.UseForFiltering = (bool)value; return true; }
        if (Meta.IntfCodeableApiObject.Code.Match(Meta.LinkDefinition, index)) { if (LinkDefinition.Code != (string)value) LinkDefinition.Code = (string)value; return true; }
        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.LinkDefinition, index)) { if (LinkDefinition.Description != (string)value) LinkDefinition.Description = (string)value; return true; }

        // The incoming `ApiObjectData` is resolved to its implementation object and then unwrapped
        // to the group. If the lookup gives null, `?.` passes null on to the comparison and the
        // assignment.
        if (Meta.LinkDefinition.OwnerGroup.Match(index)) { var x = LinkDefinition.OwnerGroup; var v = ObjectManager.GetObjectImpl<ILinkDefGroupImpl>((ApiObjectData)value, true)?.LinkDefGroup; if (x != v) LinkDefinition.OwnerGroup = v; return true; }
        // Works the same way as OwnerGroup, but resolves through `IBaseGroupImpl` to `BaseGroup`.
        if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.LinkDefinition, index)) { var x = LinkDefinition.OwnerBaseGroup; var v = ObjectManager.GetObjectImpl<IBaseGroupImpl>((ApiObjectData)value, true)?.BaseGroup; if (x != v) LinkDefinition.OwnerBaseGroup = v; return true; }
        if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.LinkDefinition, index)) { if (LinkDefinition.IsReverseOrder != (bool)value) LinkDefinition.IsReverseOrder = (bool)value; return true; }
        // The incoming value is cast straight to `CompatibilityDirection`, without the `(int)`
        // step used for Direction.
        if (Meta.LinkDefinition.CompatibilityDirection.Match(index)) { if (LinkDefinition.CompatibilityDirection != (CompatibilityDirection)value) LinkDefinition.CompatibilityDirection = (CompatibilityDirection)value; return true; }

        // Tells the caller the index is not a writable property here.
        return false;
    }

    /// <summary>
    /// Turns a change notification from the wrapped object into a queued property event for the
    /// matching descriptor. Base handling always runs first.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        // Matches on the property name as a string. Interface members are queued with
        // `Meta.LinkDefinition` as well, the same pairing used in `GetValue`, and a name not
        // listed here queues no event in this class.
        switch (propertyName)
        {
            case "Direction": EnqueuePropertyEvent(Meta.LinkDefinition.Direction); break;
            case "UseForFiltering": EnqueuePropertyEvent(Meta.LinkDefinition.UseForFiltering); break;
            case "Code": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfCodeableApiObject.Code); break;
            case "Description": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfAbleToHaveDescription.Description); break;
            case "Name": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfAbleToHaveName.Name); break;
            case "Source": EnqueuePropertyEvent(Meta.LinkDefinition.Source); break;
            case "Destination": EnqueuePropertyEvent(Meta.LinkDefinition.Destination); break;
            case "OwnerGroup": EnqueuePropertyEvent(Meta.LinkDefinition.OwnerGroup); break;
            case "AbsoluteCode": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode); break;
            case "OwnerBaseGroup": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfBaseGroupMember.OwnerBaseGroup); break;
            case "SuperAppointer": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfConceptAppointer.SuperAppointer); break;
            case "IsReverseOrder": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfConceptAppointer.IsReverseOrder); break;
            case "CompatibilityDirection": EnqueuePropertyEvent(Meta.LinkDefinition.CompatibilityDirection); break;
            case "Id": EnqueuePropertyEvent(Meta.LinkDefinition, Meta.IntfAbleToHaveId.Id); break;
        }
    }

    /// <summary>
    /// Handles operations whose results need custom conversion, after the base class has had its
    /// turn. It returns false when the index is not one of them.
    /// </summary>
    public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperationManualRealization(operationImpl, index))
            return true;

        // Statistic is read as a property of the wrapped object, but clients call it as an
        // operation.
        if (Meta.LinkDefinition.Statistic.Match(index))
        {
            var result = LinkDefinition.Statistic;
            // Each element of the statistic is converted to `ApiObjectData` and the results are
            // collected into an array. For example, three statistic entries give an array of three
            // client references in the same order.
            return operationImpl.ReturnResult(result.Select(t => ObjectManager.GetApiObjectData(t)).ToArray());
        }

        // No manual operation matched this index.
        return false;
    }
}
