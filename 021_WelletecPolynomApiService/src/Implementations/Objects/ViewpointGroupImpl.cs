/*
 * Exposes one wrapped viewpoint group to API clients by turning numbered requests into calls on
 * that object: operations, member collections, property reads and writes, and change
 * notifications. ExecuteOperation, GetMemberCollection, GetValue and SetValue each let the base
 * class try the index first, then compare it with metadata descriptors one by one, and return
 * false when nothing matches. Object parameters come in as implementation objects that are
 * checked, then unwrapped to their wrapped counterparts. Object results go back through
 * ObjectManager.GetApiObjectData. ProcessPropertyChangedEvent maps wrapped-side property names
 * back to the same descriptors, so clients receive change events for the values that GetValue
 * serves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
using C = Welletec.Polynom.Wrapper.Properties.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Every interface-typed property below returns the same ViewpointGroup instance. Some
    /// properties rely on an implicit conversion, which the compiler checks. Others use an explicit
    /// cast, which is only checked when the property is read and throws InvalidCastException if the
    /// instance lacks that interface.
    /// </summary>
    internal class ViewpointGroupImpl :
        BaseGroupImpl,
        IViewpointGroupImpl
    {
        /// <summary>
        /// Meta.ViewpointGroup is passed to the base class as this object's metadata descriptor,
        /// and the same wrapped instance is also kept under its specific type for the members
        /// below.
        /// </summary>
        internal ViewpointGroupImpl(ObjectManager objectManager,
            IViewpointGroup fullMdmViewpointGroup)
            : base(objectManager, Meta.ViewpointGroup, fullMdmViewpointGroup)
        {
            ViewpointGroup = fullMdmViewpointGroup;
        }

        #region Implementation of IViewpointGroupImpl

        /// <summary>
        /// Assigned only in the constructor, so the wrapped object stays the same for the life of
        /// this instance.
        /// </summary>
        public IViewpointGroup ViewpointGroup { get; }

        /// <summary>
        /// The explicit cast to the Welletec.Polynom.Api interface runs on every read, not once at
        /// construction.
        /// </summary>
        public IAbleToHaveClassId AbleToHaveClassId
        {
            get { return (Welletec.Polynom.Api.IAbleToHaveClassId)ViewpointGroup; }
        }

        public IAbleToHaveIcon AbleToHaveIcon
        {
            get { return (Welletec.Polynom.Api.IAbleToHaveIcon)ViewpointGroup; }
        }

        /// <summary>
        /// No cast is written here, so IViewpointGroup is guaranteed at compile time to convert to
        /// this interface, and the getter cannot fail.
        /// </summary>
        public IBaseGroupOwner BaseGroupOwner
        {
            get { return ViewpointGroup; }
        }

        public IConceptAppointer ConceptAppointer
        {
            get { return (Welletec.Polynom.Api.IConceptAppointer)ViewpointGroup; }
        }

        /// <summary>
        /// This property is never assigned in the shown code, so it stays null unless set
        /// elsewhere. The dispatch below uses ConceptAppointer and FormulaAppointer instead.
        /// </summary>
        public C::Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; }

        public IDeleteableApiObject DeleteableApiObject
        {
            get { return ViewpointGroup; }
        }

        public IFormulaAppointer FormulaAppointer
        {
            get { return (Welletec.Polynom.Api.IFormulaAppointer)ViewpointGroup; }
        }

        /// <summary>
        /// GetWrapper is called on every read, and nothing here caches its result.
        /// </summary>
        public C::Formulas.IFormulaAppointer ModelFormulaAppointer => ViewpointGroup.GetWrapper<C::Formulas.IFormulaAppointer>();

        public IGroupWithSecurity GroupWithSecurity
        {
            get { return ViewpointGroup; }
        }

        public IStructureItem StructureItem
        {
            get { return (Welletec.Polynom.Api.IStructureItem)ViewpointGroup; }
        }

        public IStructureItemWithSecurity StructureItemWithSecurity
        {
            get { return ViewpointGroup; }
        }

        public IStructureItemWithTableSettings StructureItemWithTableSettings
        {
            get { return (Welletec.Polynom.Api.IStructureItemWithTableSettings)ViewpointGroup; }
        }

        public IViewpointGroupOwner ViewpointGroupOwner
        {
            get { return ViewpointGroup; }
        }

        /// <summary>
        /// Runs the operation whose descriptor matches index and reports whether it was handled.
        /// Parameters are read by position from operationImpl, and each branch finishes through
        /// ReturnResult or ReturnVoid. The branches are checked in order, and the first match wins.
        /// </summary>
        public override bool ExecuteOperation(
            SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // The base class is asked first. Any index it handles never reaches the descriptors of
            // this class.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Position 0 holds a user. If none is sent, userImpl is null, the null-conditional
            // access gives null, and that null user is passed to the table-settings call.
            if (Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser.Match(index))
            {
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                // The check also runs when userImpl is null. Its name, EnsureValidOrNull, shows
                // that a null value is accepted.
                userImpl.EnsureValidOrNull(nameof(userImpl));

                var wrapperUser = userImpl?.User;

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        StructureItemWithTableSettings.GetTableSettingsForUser(wrapperUser)));
            }
            if (Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser.Match(index))
            {
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                userImpl.EnsureValidOrNull(nameof(userImpl));

                var wrapperUser = userImpl?.User;

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        StructureItemWithTableSettings.CreateTableSettingsForUser(wrapperUser)));
            }
            if (Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula
                .Match(index))
            {
                // The qualifier at position 0 is an interface-typed implementation and is checked
                // only when present. The formula at position 1 is a concrete FormulaImpl and is
                // checked the same way as the user above.
                var formulaTargetQualifierImpl =
                    operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
                if (formulaTargetQualifierImpl != null)
                    formulaTargetQualifierImpl.EnsureValidOrNull("formulaTargetQualifier");
                // Both unwrapped values may be null by the time they reach AddAppointedFormula.
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                formulaImpl.EnsureValidOrNull(nameof(formulaImpl));

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            FormulaAppointer.AddAppointedFormula(
                                formulaTargetQualifierImpl?.FormulaTargetQualifier,
                                formulaImpl?.Formula)));
            }
            if (Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula
                .Match(index))
            {
                var formulaTargetQualifierImpl =
                    operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
                if (formulaTargetQualifierImpl != null)
                    formulaTargetQualifierImpl.EnsureValidOrNull("formulaTargetQualifier");
                var formulaImpl =
                    operationImpl.GetParamImpl<FormulaImpl>(1);
                formulaImpl.EnsureValidOrNull(nameof(formulaImpl));

                // This result goes to ReturnResult as it is, without GetApiObjectData, unlike the
                // Add branch above.
                return
                    operationImpl.ReturnResult(
                        FormulaAppointer.CanAddAppointedFormula(
                            formulaTargetQualifierImpl?.FormulaTargetQualifier,
                            formulaImpl?.Formula));
            }
            // The concept branches below follow one shape: read a ConceptImpl at position 0, check
            // it, unwrap it with ?., then call the matching ConceptAppointer member.
            if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                var wrapperConcept = conceptImpl?.Concept;

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        ConceptAppointer.AddAppointedConcept(wrapperConcept)));
            }
            if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                var wrapperConcept = conceptImpl?.Concept;

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(ConceptAppointer.GetAppointedConcept(wrapperConcept)));
            }
            // This branch takes an already appointed concept rather than a plain concept, so
            // position 0 must hold an AppointedConceptImpl.
            if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(
                index))
            {
                var appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
                appointedConceptImpl.EnsureValidOrNull(nameof(appointedConceptImpl));

                var wrapperAppointedConcept = appointedConceptImpl?.AppointedConcept;

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            ConceptAppointer.GetOverlappedAppointedConcept(
                                wrapperAppointedConcept)));
            }
            if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                var wrapperConcept = conceptImpl?.Concept;

                // The result of a removal is returned as it is, without conversion through
                // ObjectManager.
                return operationImpl.ReturnResult(
                    ConceptAppointer.RemoveAppointedConcept(wrapperConcept));
            }
            if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));

                var wrapperConcept = conceptImpl?.Concept;

                return
                    operationImpl.ReturnResult(
                        ConceptAppointer.RemoveConceptAndItsOwnRealizations(wrapperConcept));
            }
            // Contains is called on ViewpointGroup directly. The other scope operations go through
            // the PropertyOwnerScope view of the same instance.
            if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                var propertyOwnerScopeImpl =
                    operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                if (propertyOwnerScopeImpl != null)
                    propertyOwnerScopeImpl.EnsureValidOrNull("propertyOwner");

                // A missing owner reaches Contains as null.
                return operationImpl.ReturnResult(
                    ViewpointGroup.Contains(propertyOwnerScopeImpl?.PropertyOwner));
            }
            // Except, Intersect, Union and LinkedWith all take another scope at position 0. That
            // scope is checked only when present, and its wrapped PropertyOwnerScope is passed on,
            // possibly as null.
            if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                    scopeImpl.EnsureValidOrNull("scope");

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            PropertyOwnerScope.Except(scopeImpl?.PropertyOwnerScope)));
            }
            // Position 0 carries an object type as an integer. ObjectManager turns it into a
            // runtime type, which becomes the type argument of the group's generic GetEnumerable
            // method.
            if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                var objectType = operationImpl.GetParam<int>(0);
                var type = ObjectManager.GetTypeFromObjectType((ObjectType)objectType);
                // The method is found by name on the runtime type of the instance. First throws if
                // no public method has that name. If several overloads share the name, the one
                // GetMethods lists first is used. MakeGenericMethod throws if that method is not
                // generic or the type breaks its constraints.
                var getEnumerableWithTypesTMethod =
                    ViewpointGroup
                        .GetType()
                        .GetMethods()
                        .First(x => x.Name == "GetEnumerable")
                        .MakeGenericMethod(type);
                // The generic result is cast to IEnumerable<IPropertyOwner>. This works only while
                // the mapped type is a reference type that implements IPropertyOwner, through
                // covariance. MoveNext returns the enumerator's identifier with its first page of
                // items; the client reads the rest through the enumerator under that identifier.
                var wrapCollection = getEnumerableWithTypesTMethod.Invoke(ViewpointGroup, new object[] { });
                var iEnumeratorImpl =
                    ObjectManager.CreateScopeEnumerator(
                        ViewpointGroup.WrapperViewpointGroup,
                        (IEnumerable<IPropertyOwner>)wrapCollection);
                return operationImpl.ReturnResult(iEnumeratorImpl.MoveNext());
            }
            // Position 0 is a boolean simplify flag. Whatever object type the client asked for,
            // the items are always requested as IPropertyOwner.
            if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(
                index))
            {
                var simplify = operationImpl.GetParam<bool>(0);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        PropertyOwnerScope.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
            }
            if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                    scopeImpl.EnsureValidOrNull("scope");

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            PropertyOwnerScope.Intersect(scopeImpl?.PropertyOwnerScope)));
            }
            if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                var scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                    scopeImpl.EnsureValidOrNull("scope");

                // The options arrive as an integer and are cast straight to LinkedWithOptions. An
                // enum cast does no range check, so an undefined value such as 99 is passed on
                // unchanged.
                var linkedWithOptions = operationImpl.GetParam<int>(1);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        PropertyOwnerScope.LinkedWith(scopeImpl?.PropertyOwnerScope,
                            (LinkedWithOptions)linkedWithOptions)));
            }
            // The client also sends the identifier under which the resulting collection is
            // registered.
            if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            {
                var objectType = operationImpl.GetParam<int>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var id = operationImpl.GetParam<ApiObjectIdentifier>(1);
                // The new collection is registered under the identifier sent by the client. Its
                // result is returned directly, without GetApiObjectData.
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)objectType, id));
            }
            if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                var scopeImpl =
                    operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                    scopeImpl.EnsureValidOrNull("scope");

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            PropertyOwnerScope.Union(scopeImpl?.PropertyOwnerScope)));
            }
            // The target owner is optional. With no owner, CanMoveTo receives null and decides the
            // outcome itself.
            if (Meta.ViewpointGroup.CanMoveToByGroupOwner.Match(index))
            {
                var groupOwner = operationImpl.GetParamImpl<IViewpointGroupOwnerImpl>(0);
                if (groupOwner != null)
                    groupOwner.EnsureValidOrNull(nameof(groupOwner));

                return
                    operationImpl.ReturnResult(
                        ViewpointGroup.CanMoveTo(groupOwner?.ViewpointGroupOwner));
            }
            // The expected positions are 0 for the target owner, 1 for the name of the copy and 2
            // for the copying options as an integer. The client must send them in this order.
            if (Meta.ViewpointGroup.CopyToByGroupOwnerAndNameOfTheCopyAndOptions.Match(index))
            {
                var groupOwner = operationImpl.GetParamImpl<IViewpointGroupOwnerImpl>(0);
                if (groupOwner != null) groupOwner.EnsureValidOrNull(nameof(groupOwner));

                var nameOfTheCopy = operationImpl.GetParam<string>(1);
                var classificationCopyingOptions = operationImpl.GetParam<int>(2);

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
                    ViewpointGroup.CopyTo(groupOwner?.ViewpointGroupOwner, nameOfTheCopy,
                        (ClassificationCopyingOptions)classificationCopyingOptions)));
            }
            // The expected positions are 0 for the name, 1 for a nullable icon code, 2 for a
            // nullable Guid identifier and 3 for the storage type as a byte. A null icon code or
            // identifier is passed through to CreateViewpointGroup.
            if (Meta.ViewpointGroup.CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType.Match(
                    index))
            {
                var name = operationImpl.GetParam<string>(0);
                var iconCode = operationImpl.GetParam<int?>(1);
                var id = operationImpl.GetParam<Guid?>(2);
                // The byte is cast to ObjectStorageType without a range check. For example, a byte
                // 2 becomes (ObjectStorageType)2, whether or not that value is defined.
                var storageType = operationImpl.GetParam<byte>(3);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(ViewpointGroup.CreateViewpointGroup(name, iconCode,
                        id, (ObjectStorageType)storageType)));
            }
            // This works like the group creation above, but without an icon code. Protection is
            // sent as a byte at position 3 and cast to Protection.
            if (Meta.ViewpointGroup.CreateViewpointByNameAndIdAndStorageTypeAndProtection.Match(
                index))
            {
                var name = operationImpl.GetParam<string>(0);
                var id = operationImpl.GetParam<Guid?>(1);
                var storageType = operationImpl.GetParam<byte>(2);
                var protection = operationImpl.GetParam<byte>(3);

                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(ViewpointGroup.CreateViewpoint(name, id,
                        (ObjectStorageType)storageType, (Protection)protection)));
            }
            // The asynchronous result is converted with ObjectManager.GetData, not
            // GetApiObjectData, and there are no parameters to read.
            if (Meta.IntfFormulaAppointer.EvaluateFormulasAsync.Match(index))
                return operationImpl.ReturnResult(
                    ObjectManager.GetData(FormulaAppointer.EvaluateFormulasAsync()));
            // This is a plain value returned without conversion. It reads the effective class id
            // rather than the ClassId property that GetValue serves.
            if (Meta.IntfAbleToHaveClassId.GetEffectiveClassId.Match(index))
                return operationImpl.ReturnResult(AbleToHaveClassId.GetEffectiveClassId());
            // MoveTo has no result, so the branch ends with ReturnVoid after the call completes.
            // If the call throws, ReturnVoid is never reached.
            if (Meta.ViewpointGroup.MoveToByGroupOwner.Match(index))
            {
                var groupOwner = operationImpl.GetParamImpl<IViewpointGroupOwnerImpl>(0);
                if (groupOwner != null)
                    groupOwner.EnsureValidOrNull(nameof(groupOwner));

                ViewpointGroup.MoveTo(groupOwner?.ViewpointGroupOwner);
                return operationImpl.ReturnVoid();
            }
            // The deletion goes through the DeleteableApiObject view of the wrapped instance, and
            // nothing is returned to the client.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                DeleteableApiObject.Delete();
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfAbleToHaveClassId.RecalculateUniqueIdForInheritors.Match(index))
            {
                AbleToHaveClassId.RecalculateUniqueIdForInheritors();
                return operationImpl.ReturnVoid();
            }

            // Returning false tells the caller that neither the base class nor this class knows
            // the index.
            return false;
        }

        /// <summary>
        /// Builds the member collection whose descriptor matches index and registers it under the
        /// identifier chosen by the client. Each CollectionImpl receives this object as its owner,
        /// plus the wrapped collection to expose.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index,
            ApiObjectIdentifier collectionId)
        {
            // The base class again takes precedence for shared collections.
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            // When a descriptor matches, the method returns whatever IsAlive reports for the new
            // CollectionImpl. So a true result depends on that check, not only on the index
            // matching.
            if (Meta.IntfFormulaAppointer.AppointedFormulas.Match(index))
            {
                return
                    new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                        FormulaAppointer.AppointedFormulas, collectionId).IsAlive();
            }
            if (Meta.IntfFormulaAppointer.AllAppointedFormulas.Match(index))
            {
                return
                    new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                        FormulaAppointer.AllAppointedFormulas, collectionId).IsAlive();
            }
            if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ConceptAppointer.AppointedConcepts, collectionId).IsAlive();
            }
            if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ConceptAppointer.AllAppointedConcepts, collectionId).IsAlive();
            }
            if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry,
                        this, ConceptAppointer.EffectiveAppointedConcepts, collectionId)
                    .IsAlive();
            }
            if (Meta.IntfConceptAppointer.Concepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ConceptAppointer.Concepts, collectionId).IsAlive();
            }
            if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ConceptAppointer.SubAppointers, collectionId).IsAlive();
            }
            // Viewpoints is matched against the group's own descriptor, while ViewpointGroups
            // comes from the owner interface. Both read their collections from ViewpointGroup
            // directly.
            if (Meta.ViewpointGroup.Viewpoints.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ViewpointGroup.Viewpoints, collectionId).IsAlive();
            }
            if (Meta.IntfViewpointGroupOwner.ViewpointGroups.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ViewpointGroup.ViewpointGroups, collectionId).IsAlive();
            }
            if (Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings.Match(index))
            {
                return
                    new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                        ViewpointGroup.UsersWithOwnTableSettings, collectionId).IsAlive();
            }

            // No collection matched, so nothing was created for collectionId.
            return false;
        }

        /// <summary>
        /// Supplies the value of the property selected by index. Object references are converted
        /// through GetApiObjectData, and plain values such as strings, numbers and booleans are
        /// boxed as they are.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            // If base.GetValue handles the index, this method returns at once. Otherwise value
            // keeps whatever the base assigned, until a branch below overwrites it.
            if (base.GetValue(index, out value))
                return true;

            // Interface descriptors are matched together with Meta.ViewpointGroup. Descriptors
            // declared on the group itself, such as ParentCatalog and ParentGroup, take only the
            // index.
            if (Meta.IntfGroupWithSecurity.Security.Match(Meta.ViewpointGroup, index))
            {
                value = ObjectManager.GetApiObjectData(((IGroupWithSecurity)ViewpointGroup).Security);
                return true;
            }
            if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointGroup, index))
            {
                value = ((IAbleToHaveClassId)ViewpointGroup).ClassId;
                return true;
            }
            if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.ViewpointGroup, index))
            {
                value = ((IAbleToHaveIcon)ViewpointGroup).IconCode;
                return true;
            }
            if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.ViewpointGroup, index))
            {
                value = ObjectManager.GetApiObjectData(((IConceptAppointer)ViewpointGroup).SuperAppointer);
                return true;
            }
            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointGroup, index))
            {
                value = ((IConceptAppointer)ViewpointGroup).IsReverseOrder;
                return true;
            }
            // The parent references are converted like any other object result, so a null parent
            // goes through GetApiObjectData as null.
            if (Meta.ViewpointGroup.ParentCatalog.Match(index))
            {
                value = ObjectManager.GetApiObjectData(ViewpointGroup.ParentCatalog);
                return true;
            }
            if (Meta.ViewpointGroup.ParentGroup.Match(index))
            {
                value = ObjectManager.GetApiObjectData(ViewpointGroup.ParentGroup);
                return true;
            }
            if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.ViewpointGroup, index))
            {
                value = ObjectManager.GetApiObjectData(((IStructureItemWithTableSettings)ViewpointGroup).TableSettings);
                return true;
            }
            if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(
                    Meta.ViewpointGroup, index))
            {
                value = ((IStructureItemWithTableSettings)ViewpointGroup).TableSettingsAreOverriddenForCurrentUser;
                return true;
            }
            if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(
                    Meta.ViewpointGroup, index))
            {
                value = ObjectManager.GetApiObjectData(((IStructureItemWithTableSettings)ViewpointGroup).TableSettingsForCurrentUser);
                return true;
            }

            // value is left as the base set it, and false signals an unknown property.
            return false;
        }

        /// <summary>
        /// Writes the property selected by index. A branch that matches returns true even when it
        /// skips the write because the value is unchanged.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // The same pattern repeats in each branch: read the current wrapped value, cast the
            // incoming object, and assign only when the two differ.
            if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointGroup, index))
            {
                // The string != operator compares contents, so sending "A" when the current value
                // is "A" performs no assignment.
                var wrapValue = ((IAbleToHaveClassId)ViewpointGroup).ClassId;
                var apiValue = (string)value;
                if (wrapValue != apiValue)
                    ((IAbleToHaveClassId)ViewpointGroup).ClassId = apiValue;

                return true;
            }
            if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.ViewpointGroup, index))
            {
                var wrapValue = ((IAbleToHaveIcon)ViewpointGroup).IconCode;
                // This is an unboxing cast, so value must be a boxed int. Any other boxed type,
                // such as a long, throws InvalidCastException. For example, with a current
                // IconCode of 5, sending 5 writes nothing, while sending 7 assigns 7.
                var apiValue = (int)value;
                if (wrapValue != apiValue)
                    ((IAbleToHaveIcon)ViewpointGroup).IconCode = apiValue;

                return true;
            }
            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointGroup, index))
            {
                var wrapValue = ((IConceptAppointer)ViewpointGroup).IsReverseOrder;
                var apiValue = (bool)value;
                if (wrapValue != apiValue)
                    ((IConceptAppointer)ViewpointGroup).IsReverseOrder = apiValue;

                return true;
            }
            // The boolean is compared with the current value for the current user, and only a
            // change is written to the wrapped object.
            if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(
                    Meta.ViewpointGroup, index))
            {
                var wrapValue = ((IStructureItemWithTableSettings)ViewpointGroup).TableSettingsAreOverriddenForCurrentUser;
                var apiValue = (bool)value;
                if (wrapValue != apiValue)
                    ((IStructureItemWithTableSettings)ViewpointGroup).TableSettingsAreOverriddenForCurrentUser = apiValue;

                return true;
            }
            // Name is writable through the AbleToHaveChangeableName interface. Reading it is not
            // among the branches of this class's GetValue.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ViewpointGroup, index))
            {
                var wrapValue = ((IAbleToHaveChangeableName)ViewpointGroup).Name;
                var apiValue = (string)value;
                if (wrapValue != apiValue)
                    ((IAbleToHaveChangeableName)ViewpointGroup).Name = apiValue;

                return true;
            }

            // None of the descriptors of this class matched, so nothing was written.
            return false;
        }

        #endregion

        /// <summary>
        /// Turns a property-change notification from the wrapped side into a queued event for API
        /// clients. It uses the same descriptors that GetValue matches, so a client can re-read the
        /// value through the matching index.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base class queues events for shared properties first. This method then adds only
            // the properties specific to this class.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // A name not listed here falls out of the switch, so no extra event is queued for it.
            switch (propertyName)
            {
                case "Security":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfGroupWithSecurity.Security);
                    return;
                case "ClassId":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfAbleToHaveClassId.ClassId);
                    return;
                case "IconCode":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfAbleToHaveIcon.IconCode);
                    return;
                case "SuperAppointer":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfConceptAppointer.SuperAppointer);
                    return;
                case "IsReverseOrder":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfConceptAppointer.IsReverseOrder);
                    return;
                // Properties declared on the group's own descriptor are queued with that
                // descriptor alone. Interface properties above are queued together with
                // Meta.ViewpointGroup.
                case "ParentCatalog":
                    EnqueuePropertyEvent(Meta.ViewpointGroup.ParentCatalog);
                    return;
                case "ParentGroup":
                    EnqueuePropertyEvent(Meta.ViewpointGroup.ParentGroup);
                    return;
                case "TableSettings":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfStructureItemWithTableSettings.TableSettings);
                    return;
                case "TableSettingsAreOverriddenForCurrentUser":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser);
                    return;
                case "TableSettingsForCurrentUser":
                    EnqueuePropertyEvent(Meta.ViewpointGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser);
                    return;
            }
        }

        #region Implementation of IPropertyOwnerScope

        /// <summary>
        /// This property is read by the scope branches of ExecuteOperation (Except, Intersect,
        /// Union, LinkedWith and GetPropertyOwnerScopeItems). It returns the wrapped instance
        /// through its scope interface.
        /// </summary>
        public IPropertyOwnerScope PropertyOwnerScope
        {
            get { return ViewpointGroup; }
        }

        #endregion
    }
}
