/*
 * Adapts one wrapped group model object to the API's call protocol. Each request carries a byte
 * index, which is tested against Meta descriptors in a fixed order; the matching branch reads its
 * arguments by position, validates and unwraps any API wrappers, calls the group, and converts the
 * result with ObjectManager.GetApiObjectData. Every dispatch override asks MultiGroupImpl first
 * and only then tries the group-specific members; when nothing matches it returns false. The one
 * stored group also serves as every interface role this class exposes. Change notifications from
 * the group are translated back into queued API property events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Handles only group-specific members. Any index the MultiGroupImpl base accepts never reaches
    /// the branches here.
    /// </summary>
    internal class GroupImpl : MultiGroupImpl, IGroupImpl
    {
        /// <summary>
        /// Meta.Group is passed to the base as this object's metadata type. The same model object
        /// is kept in Group so the role properties below can return it under different interfaces.
        /// </summary>
        internal GroupImpl(ObjectManager objectManager, IGroup fullMdmGroup)
            : base(objectManager, Meta.Group, fullMdmGroup)
        {
            Group = fullMdmGroup;
        }

        /// <summary>
        /// The single model object that every operation, collection and value access in this class
        /// goes through.
        /// </summary>
        public IGroup Group { get; }
        /// <summary>
        /// Each of these role properties returns the same Group instance typed as one interface. A
        /// caller asking for any role therefore reaches the identical underlying object.
        /// </summary>
        public ILinkScope LinkScope => Group;
        public IPropertyOwner PropertyOwner => Group;
        public IPropertyValueOwner PropertyValueOwner => Group;
        public IApplicableApiObject ApplicableApiObject => Group;
        public IBaseGroupOwner BaseGroupOwner => Group;
        public IDocumentOwner DocumentOwner => Group;
        public Wrapper.Properties.Extensions.Model.Documents.IDocumentOwner ModelDocumentOwner { get; }

        public IGroupOwner GroupOwner => Group;

        public IStructureItem StructureItem => Group;

        /// <summary>
        /// Runs one synchronous operation. It returns true once a branch has handled the index, or
        /// false so the caller knows the index is unknown to this type. The branches are
        /// independent, and the first match wins.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base members take precedence. An index the base also matches is never handled below.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // The scope argument may be absent. It is validated only when supplied, and a null
            // scope is passed on to the group as null.
            if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull();

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.Except(scope?.PropertyOwnerScope)));
            }

            // Same pattern as Except. Only the set operation called on the group differs.
            if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull();

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.Intersect(scope?.PropertyOwnerScope)));
            }

            if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull();

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.Union(scope?.PropertyOwnerScope)));
            }

            // The options arrive as an int and are cast to LinkedWithOptions without a range
            // check. An enum cast keeps values that match no named member unchanged.
            if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull();
                var options = operationImpl.GetParam<int>(1);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.LinkedWith(scope?.PropertyOwnerScope, (LinkedWithOptions)options)));
            }

            // The generic GetEnumerable is bound at run time. The object type from parameter 0 is
            // turned into a System.Type and used to close the method, which is then invoked with
            // no arguments.
            if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                var type = operationImpl.GetParam<int>(0);
                var systemType = ObjectManager.GetTypeFromObjectType((ObjectType)type);
                // First picks the first public method named GetEnumerable and throws
                // InvalidOperationException if none exists. The result must be an IEnumerable of a
                // type assignable to IPropertyOwner, or the cast on the next line throws.
                var enumerableProperty =
                    Group.GetType().GetMethods().First(x => x.Name == "GetEnumerable").MakeGenericMethod(systemType).Invoke(Group, new object[] { });
                // The enumerator is created with the wrapper group as its owner. The reply is the
                // result of its first MoveNext, which is true when the sequence yields at least
                // one item.
                var enumerator = ObjectManager.CreateScopeEnumerator(Group.WrapperGroup, (IEnumerable<IPropertyOwner>)enumerableProperty);

                return operationImpl.ReturnResult(enumerator.MoveNext());
            }

            if (Meta.IntfPropertyOwner.GetProtection.Match(index))
            {
                // The protection enum is sent as a byte, so callers must read it back with the
                // same width.
                return operationImpl.ReturnResult((byte)Group.GetProtection());
            }

            if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            {
                var type = operationImpl.GetParam<int>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var id = operationImpl.GetParam<ApiObjectIdentifier>(1);
                // The collection is built for this object with the requested object type, under
                // the identifier the caller supplied in parameter 1.
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)type, id));
            }

            if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
            {
                // The items come back typed only as IPropertyOwner. The simplify flag is forwarded
                // unchanged.
                var simplify = operationImpl.GetParam<bool>(0);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
            }

            // Parameters are, in order, the optional context group, the collection options as an
            // int, and the identifier for the new collection. The helper builds and registers the
            // result.
            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                contextGroup?.EnsureValidOrNull();
                var propertyCollectionOptionsParam = operationImpl.GetParam<int>(1);
                var propertyIdParam = operationImpl.GetParam<ApiObjectIdentifier>(2);

                var propertyCollectionResult = PropertyCollectionHelper.GetProperties(
                    this,
                    Group,
                    ObjectManager,
                    propertyIdParam,
                    contextGroup?.BaseGroup,
                    (PropertyCollectionOptions)propertyCollectionOptionsParam);

                return operationImpl.ReturnResult(propertyCollectionResult);
            }

            // Same argument layout as the previous branch. The helper restricts the result to
            // properties from the context group.
            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                contextGroup?.EnsureValidOrNull();
                var propertyCollectionOptionsParam = operationImpl.GetParam<int>(1);
                var propertyIdParam = operationImpl.GetParam<ApiObjectIdentifier>(2);

                var propertyCollectionResult = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(
                    this,
                    Group,
                    ObjectManager,
                    propertyIdParam,
                    contextGroup?.BaseGroup,
                    (PropertyCollectionOptions)propertyCollectionOptionsParam);

                return operationImpl.ReturnResult(propertyCollectionResult);
            }

            // A null definition argument is forwarded to the group as null. The call returns no
            // value.
            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                propertyDefinition?.EnsureValidOrNull();

                Group.CreateOwnProperty(propertyDefinition?.PropertyDefinition);

                return operationImpl.ReturnVoid();
            }

            // The definitions arrive as raw API object data. Each item is resolved to its wrapper
            // before the group can use it.
            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                var propertyDefinitionsParam = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                var listPropertyDefinition = new List<IPropertyDefinition>();

                // A missing collection leaves the list empty, so the group is asked to create
                // properties from an empty sequence.
                if (propertyDefinitionsParam != null)
                {
                    foreach (var item in propertyDefinitionsParam)
                    {
                        // An item that cannot be resolved yields null here. It is kept in the list
                        // for now and dropped by the filter below.
                        var propertyDefinition = (ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(item, true))?.PropertyDefinition;
                        listPropertyDefinition.Add(propertyDefinition);
                    }
                }

                // Where is lazy: the null filter runs while CreateOwnProperties enumerates. For
                // example, three items with one unresolvable reach the group as two definitions.
                var arr = listPropertyDefinition.Where(item => item != null);

                Group.CreateOwnProperties(arr);

                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                propertyDefinition?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.DeleteOwnProperty(propertyDefinition?.PropertyDefinition));
            }

            // Parameters are the definition, the contract and the value data. Any of them may be
            // null, and a missing value leaves valueData null.
            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definition?.EnsureValidOrNull();
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull();

                IPropertyValueData valueData = null;
                var propValueDataParam = operationImpl.GetParam<ApiPropValueData>(2);
                if (propValueDataParam != null)
                {
                    // The proxy needs the wrapper-level definition, which
                    // GetWrapperPropertyDefinition reads again from parameter 0, the same argument
                    // as definition above.
                    var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager,
                        GetWrapperPropertyDefinition(operationImpl),
                        propValueDataParam);
                    // The second argument records whether the caller sent actual value data. The
                    // hash and signature are copied from the parameter's Hash object.
                    valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(
                        propertyValueProxy,
                        propValueDataParam.ValueData != null,
                        propValueDataParam.Hash.Hash,
                        propValueDataParam.Hash.Signature);
                }

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.AssignPropertyValue(
                                definition?.PropertyDefinition,
                                contract?.Contract,
                                valueData)));
            }

            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                Group.Evaluate();
                return operationImpl.ReturnVoid();
            }

            // Builds valueData exactly as the assignment branch does. It returns the group's
            // uniqueness verdict directly instead of converting an object.
            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definition?.EnsureValidOrNull();
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull();

                IPropertyValueData valueData = null;
                var propValueDataParam = operationImpl.GetParam<ApiPropValueData>(2);
                if (propValueDataParam != null)
                {
                    var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager,
                        GetWrapperPropertyDefinition(operationImpl),
                        propValueDataParam);
                    valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(
                        propertyValueProxy,
                        propValueDataParam.ValueData != null,
                        propValueDataParam.Hash.Hash,
                        propValueDataParam.Hash.Signature);
                }

                return
                    operationImpl.ReturnResult(
                        Group.IsValueValidByUniqueness(
                            definition?.PropertyDefinition,
                            contract?.Contract,
                            valueData));
            }

            // The element arrives as the concrete ElementImpl rather than an interface wrapper.
            // The element passed on is null when no argument was given.
            if (Meta.Group.CanAddElementByElement.Match(index))
            {
                var elementImpl = operationImpl.GetParamImpl<ElementImpl>(0);
                elementImpl.EnsureValidOrNull();
                var element = elementImpl?.Element;

                return operationImpl.ReturnResult(Group.CanAddElement(element));
            }

            if (Meta.Group.RemoveElementByElement.Match(index))
            {
                var elementImpl = operationImpl.GetParamImpl<ElementImpl>(0);
                elementImpl.EnsureValidOrNull();
                var element = elementImpl?.Element;

                return operationImpl.ReturnResult(Group.RemoveElement(element));
            }

            // Checks whether a move is allowed, using the same owner argument the MoveTo branch
            // below accepts.
            if (Meta.Group.CanMoveToByGroupOwner.Match(index))
            {
                var groupOwner = operationImpl.GetParamImpl<IGroupOwnerImpl>(0);
                groupOwner?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.CanMoveTo(groupOwner?.GroupOwner));
            }

            if (Meta.Group.MoveToByGroupOwner.Match(index))
            {
                var groupOwner = operationImpl.GetParamImpl<IGroupOwnerImpl>(0);
                groupOwner?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.MoveTo(groupOwner?.GroupOwner));
            }

            // The copy options arrive as an int and are cast to ClassificationCopyingOptions. The
            // new copy is returned as API object data.
            if (Meta.Group.CopyToByGroupOwnerAndNameOfTheCopyAndOptions.Match(index))
            {
                var groupOwner = operationImpl.GetParamImpl<IGroupOwnerImpl>(0);
                groupOwner?.EnsureValidOrNull();
                var nameOfCopy = operationImpl.GetParam<string>(1);
                var classificationCopyingOptions = operationImpl.GetParam<int>(2);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.CopyTo(groupOwner?.GroupOwner, nameOfCopy, (ClassificationCopyingOptions)classificationCopyingOptions)));
            }

            // The entry flag, icon code and id are nullable, so the caller can leave them unset.
            // The storage type travels as a byte and is cast to ObjectStorageType.
            if (Meta.Group.CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);
                var isEntryAppointed = operationImpl.GetParam<bool?>(1);
                var iconCode = operationImpl.GetParam<int?>(2);
                var guid = operationImpl.GetParam<Guid?>(3);
                var storageType = operationImpl.GetParam<byte>(4);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.CreateGroup(name, isEntryAppointed, iconCode, guid, (ObjectStorageType)storageType)));
            }

            // Both the storage type and the protection travel as bytes and are cast to their enums
            // without range checks.
            if (Meta.Group.CreateElementByNameAndIdAndStorageTypeAndProtection.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);
                var guid = operationImpl.GetParam<Guid?>(1);
                var storageType = operationImpl.GetParam<byte>(2);
                var protection = operationImpl.GetParam<byte>(3);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                            Group.CreateElement(name, guid, (ObjectStorageType)storageType, (Protection)protection)));
            }

            // Linking returns nothing, while unlinking below returns the group's result for the
            // unlink.
            if (Meta.IntfDocumentOwner.LinkDocumentByDocument.Match(index))
            {
                var documentImpl = operationImpl.GetParamImpl<DocumentImpl>(0);
                documentImpl.EnsureValidOrNull();

                Group.LinkDocument(documentImpl?.Document);

                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfDocumentOwner.UnlinkDocumentByDocument.Match(index))
            {
                var documentImpl = operationImpl.GetParamImpl<DocumentImpl>(0);
                documentImpl.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.UnlinkDocument(documentImpl?.Document));
            }

            if (Meta.Group.AddElementByElement.Match(index))
            {
                var elementImpl = operationImpl.GetParamImpl<ElementImpl>(0);
                elementImpl.EnsureValidOrNull();

                return
                    operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Group.AddElement(elementImpl?.Element)));
            }

            // Parameter 1 is a non-nullable Guid identifying the cataloged item path. It is passed
            // to the AddElement overload that takes it.
            if (Meta.Group.AddElementByElementAndMultiCatalogedItemId.Match(index))
            {
                var elementImpl = operationImpl.GetParamImpl<ElementImpl>(0);
                elementImpl.EnsureValidOrNull();

                var path = operationImpl.GetParam<Guid>(1);

                return
                    operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Group.AddElement(elementImpl?.Element, path)));
            }

            // Realizing returns the realization object as API data. Derealizing below returns the
            // group's plain result.
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull();

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(Group.RealizeContract(contract?.Contract)));
            }

            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.DerealizeContract(contract?.Contract));
            }

            // Registers a dynamic property from the contract property source. A null source is
            // forwarded as null.
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                var contractPropertySource = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
                contractPropertySource?.EnsureValidOrNull();

                Group.AddDynamicProperty(contractPropertySource?.ContractPropertySource);

                return operationImpl.ReturnVoid();
            }

            // Unlike the context-group variant, only the options are passed to the helper, wrapped
            // in an object array. The collection identifier comes from parameter 1 here rather
            // than 2.
            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                var collectionOptions = operationImpl.GetParam<int>(0);
                var id = operationImpl.GetParam<ApiObjectIdentifier>(1);

                var propertyCollectionResult = PropertyCollectionHelper.GetProperties(
                    this,
                    Group,
                    ObjectManager,
                    id,
                    new object[]
                    {
                        (PropertyCollectionOptions) collectionOptions
                    });

                return operationImpl.ReturnResult(propertyCollectionResult);
            }

            // Membership is tested against the unwrapped model owner. A null argument is passed to
            // the group as null.
            if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                var propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                propertyOwner?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.Contains(propertyOwner?.PropertyOwner));
            }

            // Looks up a property value by definition code string, with no contract or event
            // options.
            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                var code = operationImpl.GetParam<string>(0);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(Group.GetPropertyValue(code)));
            }

            // Parameters are the definition code, an optional contract and a flag that is
            // forwarded as ignoreEvents.
            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                var code = operationImpl.GetParam<string>(0);
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull();
                var ignoreEvents = operationImpl.GetParam<bool>(2);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(Group.GetProperty(code, contract?.Contract, ignoreEvents)));
            }

            // A qualifier-based lookup. The qualifier wrapper is validated and unwrapped like the
            // contract arguments.
            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                var propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                propertyQualifier?.EnsureValidOrNull();
                var ignoreEvents = operationImpl.GetParam<bool>(1);

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(Group.GetProperty(propertyQualifier?.PropertyQualifier, ignoreEvents)));
            }

            // Returns the realization of the given contract as API data, converted like the other
            // object results.
            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull();

                return
                    operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(Group.GetContractRealization(contract?.Contract)));
            }

            // These checks share one shape: unwrap an optional contract and return the group's
            // boolean answer unchanged.
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.CanRealizeContract(contract?.Contract));
            }

            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.CanDerealizeContract(contract?.Contract));
            }

            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull();

                return operationImpl.ReturnResult(Group.Realizes(contract?.Contract));
            }

            // No base or local member matched, so the caller learns this type does not handle the
            // index.
            return false;
        }

        /// <summary>
        /// Builds the collection object for a member under the caller's collectionId. The reply is
        /// whether that collection reports itself alive. As elsewhere, base members are tried
        /// first.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.IntfDocumentOwner.AllDocuments.Match(index))
            {
                // Every plain collection branch wraps the matching group sequence in a new
                // CollectionImpl. The wrapper is tied to this object and the properties model
                // registry.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.AllDocuments, collectionId).IsAlive();
            }

            if (Meta.IntfDocumentOwner.Documents.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.Documents, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.RealizedContracts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.AllContracts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.AllContracts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.InheritedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.AutoAppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfGroupOwner.Groups.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.Groups, collectionId).IsAlive();
            }

            if (Meta.IntfLinkScope.LinkDefinitionEnds.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.LinkDefinitionEnds, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.Properties.Match(index))
            {
                // Properties goes through the helper instead of a direct constructor. The cast
                // requires the helper to return a CollectionImpl, otherwise an
                // InvalidCastException is thrown.
                return ((CollectionImpl)PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, Group, collectionId)).IsAlive();
            }

            if (Meta.IntfPropertyOwner.Scopes.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.Scopes, collectionId).IsAlive();
            }

            // The && short-circuits, so an Elements collection is created only when the index
            // matches; any other index yields false.
            return Meta.Group.Elements.Match(index) && new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Group.Elements, collectionId).IsAlive();
        }

        /// <summary>
        /// Reads one member value. It returns true with value set when the index is recognised.
        /// When it returns false, value holds whatever the base assigned.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Interface members are matched with Meta.Group as context, so the shared interface
            // descriptor is resolved for this type.
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Group, index))
            {
                value = ObjectManager.GetApiObjectData(Group.TileImage);
                return true;
            }
            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Group, index))
            {
                // Applicability is sent as an int. SetValue's Applicability unboxing accepts the
                // int it produces, so a value read here can be written back.
                value = (int)((IApplicableApiObject)Group).Applicability;
                return true;
            }

            // Object-valued members are converted with GetApiObjectData. HasElementFactory below
            // is returned as a plain bool.
            if (Meta.Group.ParentGroup.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Group.ParentGroup);
                return true;
            }

            if (Meta.Group.ParentCatalog.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Group.ParentCatalog);
                return true;
            }

            if (Meta.Group.ElementFactory.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Group.ElementFactory);
                return true;
            }

            if (Meta.Group.HasElementFactory.Match(index))
            {
                value = Group.HasElementFactory;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes one member value and returns true when the index is recognised, even if nothing
        /// was changed.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Group, index))
            {
                // The value is unboxed directly, so a boxed value of the wrong type throws
                // InvalidCastException. The setter runs only when the new value differs from the
                // current one.
                if (Group.Applicability != (Applicability)value)
                {
                    Group.Applicability = (Applicability)value;
                }
                return true;
            }

            if (Meta.Group.HasElementFactory.Match(index))
            {
                // Same compare-then-assign rule. Setting the current value again leaves the group
                // untouched.
                if (Group.HasElementFactory != (bool)value)
                {
                    Group.HasElementFactory = (bool)value;
                }
                return true;
            }

            // The name is matched through the changeable-name interface with Meta.Group as
            // context. A null value is accepted by the cast and compared like any string.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Group, index))
            {
                if (Group.Name != (string)value)
                {
                    Group.Name = (string)value;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base processes the notification first. This override then maps group-specific
        /// property names to their Meta descriptors and queues an API event for each.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names are compared through nameof, so they follow the interface member names. A name
            // not listed here queues nothing beyond what the base did.
            switch (propertyName)
            {
                case nameof(IPropertyOwner.TileImage):
                    // Interface members are enqueued with the group metadata type, mirroring how
                    // GetValue matches them.
                    EnqueuePropertyEvent(Welletec.Polynom.Api.Metadata.Meta.Meta.Group, Meta.IntfPropertyOwner.TileImage);
                    break;
                case nameof(IApplicableApiObject.Applicability):
                    EnqueuePropertyEvent(Welletec.Polynom.Api.Metadata.Meta.Meta.Group, Meta.IntfApplicableApiObject.Applicability);
                    break;
                case nameof(IGroup.ParentGroup):
                    EnqueuePropertyEvent(Meta.Group.ParentGroup);
                    break;
                case nameof(IGroup.ParentCatalog):
                    EnqueuePropertyEvent(Meta.Group.ParentCatalog);
                    break;
                case nameof(IGroup.ElementFactory):
                    EnqueuePropertyEvent(Meta.Group.ElementFactory);
                    break;
                case nameof(IGroup.HasElementFactory):
                    EnqueuePropertyEvent(Meta.Group.HasElementFactory);
                    break;
            }
        }

        /// <summary>
        /// Reads parameter 0 as the concrete PropertyDefinitionImpl and returns its wrapper-level
        /// definition. Both value-data branches use it to build their proxy.
        /// </summary>
        private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(
            SyncOverAsyncOperationImpl operationImpl)
        {
            return operationImpl.GetParamImpl<PropertyDefinitionImpl>(0).PropertyDefinition.WrapperPropertyDefinition;
        }

        /// <summary>
        /// Handles operations that are not generated from metadata. Only Statistic is added here,
        /// after the base has had its chance.
        /// </summary>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperationManualRealization(operationImpl, index))
            {
                return true;
            }

            if (Meta.Group.Statistic.Match(index))
            {
                var collection = Group.Statistic;
                // Each statistic item is converted separately into an array, so an empty statistic
                // yields an empty array.
                return operationImpl.ReturnResult(collection.Select(t => ObjectManager.GetApiObjectData(t)).ToArray());
            }

            return false;
        }

        /// <summary>
        /// Like the other role properties, this returns the same Group instance.
        /// </summary>
        public IPropertyOwnerScope PropertyOwnerScope => Group;
        public Wrapper.Properties.Extensions.Model.Scopes.ILinkScope ModelLinkScope
        {
            // The wrapper-level views come from the group's wrapper objects rather than from Group
            // itself. Both owner roles below share WrapperGroup.
            get { return Group.WrapperLinkScope; }
        }
        public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner
        {
            get { return Group.WrapperGroup; }
        }
        public Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner
        {
            get { return Group.WrapperGroup; }
        }

        /// <summary>
        /// Reuses a collection already known to the object manager under this identifier. A new one
        /// bound to this object and group is created only when none is found.
        /// </summary>
        public PropertyCollectionImpl GetDefaultOwnerProperties(
            ApiObjectIdentifier collectionId)
        {
            return ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ?? 
                new PropertyCollectionImpl(ObjectManager, this, Group, collectionId);
        }

        public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(
            Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
        {
            // Looks up the qualifier in the owner properties returned by
            // GetTemporalOwnerProperties, passing both flags as true.
            return GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
        }

        public Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties()
        {
            // Asks the wrapper group for its owner properties with the flag set to true. The
            // result feeds GetProperty above.
            return Group.WrapperGroup.GetOwnerProperties(true);
        }

        /// <summary>
        /// Returns false for every name without inspecting it.
        /// </summary>
        public bool CheckSimilarName(string name)
        {
            return false;
        }
    }
}
