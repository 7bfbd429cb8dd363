/*
 * Exposes a wrapped session-objects model to remote API callers by sending numbered operations,
 * member collections and property reads to it. Each override first lets the base class try the
 * index and only then checks the SessionObjects metadata entries in turn, so the first match wins
 * and false means nothing here handled it. Operation branches read positional parameters from the
 * operation object, turn API object data back into model objects through ObjectManager, call the
 * model, and convert the result back to API data before ReturnResult. Property change events
 * raised by the model are mapped to metadata entries and queued for clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using DataContractObjects = Welletec.Polynom.Api.DataContract.Objects;
using APODataContract = Welletec.Polynom.Api.DataContract.Objects.ApiObjectData;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Metadata = Welletec.Polynom.Api.Metadata.Meta.Meta;

    /// <summary>
    /// Adapter between the API layer and one ISessionObjects instance. ModelObjectImpl supplies the
    /// shared dispatch, and this class adds the SessionObjects members. Every branch goes through
    /// SessionObjects for model work and through ObjectManager for moving between API data and
    /// model objects.
    /// </summary>
    internal class SessionObjectsImpl : ModelObjectImpl, ISessionObjectsImpl
    {
        /// <summary>
        /// Taken from ObjectManager once in the constructor. It is used only when
        /// ExecuteOperationManualRealization builds an ObjectCollectionImpl.
        /// </summary>
        private readonly IPropertiesModelRegistry _propertiesModelRegistry;

        /// <summary>
        /// The wrapped model object every branch calls into. It is set once in the constructor and
        /// never replaced.
        /// </summary>
        public ISessionObjects SessionObjects { get; }

        /// <summary>
        /// Handles one synchronous operation identified by its metadata index. Parameters are read
        /// by position from operationImpl, so the position numbers in each branch must match the
        /// order of that operation's parameters. It returns whatever ReturnResult or ReturnVoid
        /// returns, or false when no branch matches the index.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // The base class is asked first, so an index that ModelObjectImpl already handles
            // never reaches the SessionObjects entries below.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // Each Match compares the index with one metadata entry, and the else-if chain stops
            // at the first hit. An index matching two entries would only ever run the earlier
            // branch.
            if (Metadata.SessionObjects.CheckModified.Match(index))
            {
                return operationImpl.ReturnResult(this.SessionObjects.CheckModified());
            }
            else if (Metadata.SessionObjects.GetKnownConceptByConceptKind.Match(index))
            {
                // The kind arrives as an int and is cast straight to the enum with no range check.
                // C# allows undefined values, so 99 becomes (KnownConceptKind)99 and the model
                // alone decides what to do with it.
                int conceptKind = operationImpl.GetParam<int>(0);
                // GetApiObjectData turns the model object into API data for the caller. The same
                // conversion wraps every single-object result in this method.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.GetKnownConcept((Welletec.Polynom.Api.KnownConceptKind)conceptKind)));
            }
            else if (Metadata.SessionObjects.GetKnownPropertyDefinitionByDefinitionKind.Match(index))
            {
                int definitionKind = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.GetKnownPropertyDefinition((Welletec.Polynom.Api.KnownPropertyDefinitionKind)definitionKind)));
            }
            else if (Metadata.SessionObjects.GetKnownLinkDefinitionByLinkKind.Match(index))
            {
                int linkKind = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.GetKnownLinkDefinition((Welletec.Polynom.Api.KnownLinkDefinitionKind)linkKind)));
            }
            else if (Metadata.SessionObjects.GetKnownRoleByRoleKind.Match(index))
            {
                int roleKind = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.GetKnownRole((Welletec.Polynom.Api.KnownRoleKind)roleKind)));
            }
            else if (Metadata.SessionObjects.GetKnownPermissionByPermissionKind.Match(index))
            {
                int permissionKind = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.GetKnownPermission((Welletec.Polynom.Api.KnownPermissionKind)permissionKind)));
            }
            else if (Metadata.SessionObjects.LocateByLocationAndOptions.Match(index))
            {
                // Location is parameter 0 and the options flags are parameter 1. Both come as
                // plain values, and the options int is cast to LocateOptions.
                string location = operationImpl.GetParam<string>(0);
                int options = operationImpl.GetParam<int>(1);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.Locate(location, (Welletec.Polynom.Api.LocateOptions)options)));
            }
            else if (Metadata.SessionObjects.CompareLocationsByLocationAAndLocationB.Match(index))
            {
                string locationA = operationImpl.GetParam<string>(0);
                string locationB = operationImpl.GetParam<string>(1);
                // The comparison result goes back to the caller as it is, with no ObjectManager
                // conversion.
                return operationImpl.ReturnResult(this.SessionObjects.CompareLocations(locationA, locationB));
            }
            else if (Metadata.SessionObjects.LocateObjectsByLocationsAndOptions.Match(index))
            {
                IEnumerable<string> locations = operationImpl.GetParam<IEnumerable<string>>(0);
                int options = operationImpl.GetParam<int>(1);
                // The located objects are converted as a list typed to ILocateableApiObject
                // instead of one by one.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectDataList<ILocateableApiObject>(this.SessionObjects.LocateObjects(locations, (Welletec.Polynom.Api.LocateOptions)options)));
            }
            else if (Metadata.SessionObjects.IsValidLocationByLocation.Match(index))
            {
                string location = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(this.SessionObjects.IsValidLocation(location));
            }
            else if (Metadata.SessionObjects.RepairLocationByLocation.Match(index))
            {
                string location = operationImpl.GetParam<string>(0);
                // The repaired location is returned as is, like IsValidLocation above.
                return operationImpl.ReturnResult(this.SessionObjects.RepairLocation(location));
            }
            else if (Metadata.SessionObjects.GetWithTypesTByObjectId.Match(index))
            {
                // This branch calls the generic Get<T>(Guid) of the model, with T chosen at run
                // time. Parameter 0 is the id and parameter 1 is the object type number.
                Guid objectId = operationImpl.GetParam<Guid>(0);

                int objectType = operationImpl.GetParam<int>(1);

                // ObjectManager maps the numeric object type to the CLR type used as the generic
                // argument below.
                Type convetedTypeObjectType = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectType);

                // Reflection picks the first public method named Get that has any parameter whose
                // type name, lowercased, is "guid", and closes it over the resolved type. If no
                // method matches, First throws InvalidOperationException.
                var generic = SessionObjects.GetType().GetMethods().First(x => x.Name == "Get"
                    && x.GetParameters().ToList().Any(p => p.ParameterType.Name.ToLower() == "guid")).MakeGenericMethod(convetedTypeObjectType);

                // Invoke runs the closed generic method on the model. An exception thrown inside
                // it comes back wrapped in TargetInvocationException.
                object? result = generic.Invoke(SessionObjects, new object?[] { objectId });

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
            }
            else if (Metadata.SessionObjects.GetWithTypesTByObjectIdenitifier.Match(index))
            {
                // Same reflective pattern as the Guid branch, but the Get overload is chosen by a
                // parameter type named ApiObjectIdentifier.
                ApiObjectIdentifier objectIdentifier = operationImpl.GetParam<ApiObjectIdentifier>(0);

                int objectType = operationImpl.GetParam<int>(1);

                Type convetedTypeObjectType = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectType);

                var generic = SessionObjects.GetType().GetMethods().First(x => x.Name == "Get"
                    && x.GetParameters().ToList().Any(p => p.ParameterType.Name.ToLower() == "apiobjectidentifier")).MakeGenericMethod(convetedTypeObjectType);

                // The data-contract identifier is rebuilt as an API identifier through Create. Its
                // ObjectType is passed as an int, so the two identifier types share the numeric
                // object type.
                object? result = generic.Invoke(SessionObjects, new object?[] { Welletec.Polynom.Api.ApiObjectIdentifier.Create(objectIdentifier.ObjectId, (int)objectIdentifier.ObjectType) });

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
            }
            else if (Metadata.SessionObjects.GetByObjectIdentifier.Match(index))
            {
                ApiObjectIdentifier objectIdentifier = operationImpl.GetParam<ApiObjectIdentifier>(0);
                // This is the non-generic Get. It uses the same identifier rebuild but needs no
                // reflection because the return type is fixed.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.Get(Welletec.Polynom.Api.ApiObjectIdentifier.Create(objectIdentifier.ObjectId, (int)objectIdentifier.ObjectType))));
            }
            else if (Metadata.SessionObjects.GetObjectsByObjectIdentifiers.Match(index))
            {
                // Select is lazy, so each identifier is converted only when GetObjects enumerates
                // the sequence.
                IEnumerable<Welletec.Polynom.Api.ApiObjectIdentifier> ids = operationImpl.GetParam<IEnumerable<ApiObjectIdentifier>>(0).Select(a => Welletec.Polynom.Api.ApiObjectIdentifier.Create(a.ObjectId, (int)a.ObjectType));
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectDataList<IApiObject>(this.SessionObjects.GetObjects(ids)));
            }
            else if (Metadata.SessionObjects.GetObjectsWithTypesTByObjectIds.Match(index))
            {
                IEnumerable<Guid> objectIds = operationImpl.GetParam<IEnumerable<Guid>>(0);

                int objectType = operationImpl.GetParam<int>(1);

                Type convetedTypeObjectType = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectType);

                // The filter needs a parameter whose type is the open name IEnumerable`1 with a
                // Guid type argument. That tells this GetObjects overload apart from the one
                // taking strings below.
                var generic = SessionObjects.GetType().GetMethods().First(x => x.Name == "GetObjects"
                    && x.GetParameters().ToList().Any(p => p.ParameterType.Name == "IEnumerable`1"
                        && p.ParameterType.GenericTypeArguments.Any(g => g.Name.ToLower() == "guid"))).MakeGenericMethod(convetedTypeObjectType);

                object? result = generic.Invoke(SessionObjects, new object?[] { objectIds });

                // The reflective result is only known as object, so the untyped
                // GetApiObjectDataList overload converts it.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectDataList(result));
            }
            else if (Metadata.SessionObjects.GetObjectsWithTypesTByAbsoluteCodes.Match(index))
            {
                IEnumerable<string> codes = operationImpl.GetParam<IEnumerable<string>>(0);

                int objectType = operationImpl.GetParam<int>(1);

                Type convetedTypeObjectType = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectType);

                // Same selection as the Guid list, but the IEnumerable type argument must be named
                // string, so absolute codes reach the string overload.
                var generic = SessionObjects.GetType().GetMethods().First(x => x.Name == "GetObjects"
                    && x.GetParameters().ToList().Any(p => p.ParameterType.Name == "IEnumerable`1"
                        && p.ParameterType.GenericTypeArguments.Any(g => g.Name.ToLower() == "string"))).MakeGenericMethod(convetedTypeObjectType);

                object? result = generic.Invoke(SessionObjects, new object?[] { codes });

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectDataList(result));
            }
            else if (Metadata.SessionObjects.GetWithTypesTByAbsoluteCode.Match(index))
            {
                string code = operationImpl.GetParam<string>(0);

                int objectType = operationImpl.GetParam<int>(1);

                Type convetedTypeObjectType = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectType);

                // Picks the first Get overload with a parameter whose type name, lowercased, is
                // "string". This path handles a single absolute code.
                var generic = SessionObjects.GetType().GetMethods().First(x => x.Name == "Get"
                    && x.GetParameters().ToList().Any(p => p.ParameterType.Name.ToLower() == "string")).MakeGenericMethod(convetedTypeObjectType);

                object? result = generic.Invoke(SessionObjects, new object?[] { code });

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
            }
            else if (Metadata.SessionObjects.GetByCodeWithTypesTByCode.Match(index))
            {
                string code = operationImpl.GetParam<string>(0);

                int objectType = operationImpl.GetParam<int>(1);

                Type convetedTypeObjectType = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectType);

                // Same as the absolute-code branch, but it targets a method named GetByCode, so a
                // different model lookup runs for the same string input.
                var generic = SessionObjects.GetType().GetMethods().First(x => x.Name == "GetByCode"
                    && x.GetParameters().ToList().Any(p => p.ParameterType.Name.ToLower() == "string")).MakeGenericMethod(convetedTypeObjectType);

                object? result = generic.Invoke(SessionObjects, new object?[] { code });

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(result));
            }
            else if (Metadata.SessionObjects.GetByUniqueIdByUniqueId.Match(index))
            {
                string uniqueId = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.GetByUniqueId(uniqueId)));
            }
            else if (Metadata.SessionObjects.SearchBySearchText.Match(index))
            {
                string searchText = operationImpl.GetParam<string>(0);
                // Search returns a single object here, converted like the other lookups.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.Search(searchText)));
            }
            else if (Metadata.SessionObjects.Refresh.Match(index))
            {
                // Refresh has no result, so the branch signals completion with ReturnVoid instead
                // of ReturnResult.
                this.SessionObjects.Refresh();
                return operationImpl.ReturnVoid();
            }
            else if (Metadata.SessionObjects.CreateReferenceByNameAndIconCodeAndIdAndStorageTypeAndDocumentCatalogIdAndViewpointCatalogId.Match(index))
            {
                // Six positional parameters follow. Icon code, id and both catalog ids may be
                // null, and the storage type comes as a byte cast to ObjectStorageType.
                string name = operationImpl.GetParam<string>(0);
                int? iconCode = operationImpl.GetParam<int?>(1);
                Guid? id = operationImpl.GetParam<Guid?>(2);
                byte storageType = operationImpl.GetParam<byte>(3);
                Guid? documentCatalogId = operationImpl.GetParam<Guid?>(4);
                Guid? viewpointCatalogId = operationImpl.GetParam<Guid?>(5);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateReference(name, iconCode, id, (Welletec.Polynom.Api.ObjectStorageType)storageType, documentCatalogId, viewpointCatalogId)));
            }
            else if (Metadata.SessionObjects.CreateComplexConditionByIntersectionTypeAndConditionsAndIdAndStorageType.Match(index))
            {
                byte intersectionType = operationImpl.GetParam<byte>(0);
                // A null collection is allowed and is treated as no conditions.
                IReadOnlyCollection<APODataContract>? conditions = operationImpl.GetParam<IReadOnlyCollection<APODataContract>?>(1);
                var conditionsImpl = new List<ICondition>();
                if (conditions != null)
                {
                    foreach (APODataContract item in conditions)
                    {
                        // Each item is resolved to its condition impl with strong typing. An item
                        // that fails to resolve adds null despite the null-forgiving operator, and
                        // the Where below removes it.
                        conditionsImpl.Add(this.ObjectManager.GetObjectImpl<IConditionImpl>(item, strongType: true)?.Condition!);
                    }
                }

                // Where is deferred, so nulls are skipped while the model enumerates. For example,
                // three items with one unresolved give the model two conditions.
                IEnumerable<ICondition> conditionsRealiz = conditionsImpl.Where(item => item != null);
                Guid? id = operationImpl.GetParam<Guid?>(2);
                byte storageType = operationImpl.GetParam<byte>(3);
                // The intersection type came as a byte at position 0, while id and storage type
                // are read at positions 2 and 3 after the conditions.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateComplexCondition((Welletec.Polynom.Api.IntersectionType)intersectionType, conditionsRealiz, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Metadata.SessionObjects.CreateConceptByNameAndCodeAndSuperConceptAndDescriptionAndIdAndStorageType.Match(index))
            {
                string name = operationImpl.GetParam<string>(0);
                string? code = operationImpl.GetParam<string?>(1);
                // GetParamImpl returns null when position 2 carries no concept, and null then goes
                // to CreateConcept as the super concept.
                IConcept? superConcept = operationImpl.GetParamImpl<ConceptImpl>(2)?.Concept;
                string? description = operationImpl.GetParam<string?>(3);
                Guid? id = operationImpl.GetParam<Guid?>(4);
                byte storageType = operationImpl.GetParam<byte>(5);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateConcept(name, code, superConcept, description, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Metadata.SessionObjects.CreateClassificationTreeByOptions.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateClassificationTree((Welletec.Polynom.Api.ClassificationTreeOptions)options)));
            }
            else if (Metadata.SessionObjects.CreateFormulaTreeByOptions.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateFormulaTree((Welletec.Polynom.Api.FormulaTreeOptions)options)));
            }
            else if (Metadata.SessionObjects.CreateConceptClassificationTreeByOptions.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateConceptClassificationTree((Welletec.Polynom.Api.ConceptClassificationTreeOptions)options)));
            }
            else if (Metadata.SessionObjects.CreateConceptPropertySourceTreeByScopesAndOptionsAndExceptConceptsAndAllowedPropertyTypes.Match(index))
            {
                // Scopes and except-concepts use the same pattern: resolve each item, allow null
                // entries, then filter them with a lazy Where.
                IReadOnlyCollection<APODataContract>? scopes = operationImpl.GetParam<IReadOnlyCollection<APODataContract>?>(0);
                var scopesImpl = new List<IPropertyOwnerScope>();
                if (scopes != null)
                {
                    foreach (APODataContract item in scopes)
                    {
                        scopesImpl.Add(this.ObjectManager.GetObjectImpl<IPropertyOwnerScopeImpl>(item, strongType: true)?.PropertyOwnerScope!);
                    }
                }

                IEnumerable<IPropertyOwnerScope> scopesRealiz = scopesImpl.Where(item => item != null);
                int options = operationImpl.GetParam<int>(1);
                IReadOnlyCollection<APODataContract>? exceptConcepts = operationImpl.GetParam<IReadOnlyCollection<APODataContract>?>(2);
                var exceptConceptsImpl = new List<IConcept>();
                if (exceptConcepts != null)
                {
                    foreach (APODataContract item in exceptConcepts)
                    {
                        exceptConceptsImpl.Add(this.ObjectManager.GetObjectImpl<IConceptImpl>(item, strongType: true)?.Concept!);
                    }
                }

                IEnumerable<IConcept> exceptConceptsRealiz = exceptConceptsImpl.Where(item => item != null);
                // A null list of allowed types stays null instead of becoming empty, so the model
                // can tell "no restriction given" apart from an empty restriction.
                IEnumerable<int>? allowedPropertyTypesIEnumerableInt = operationImpl.GetParam<IEnumerable<int>?>(3);
                List<Welletec.Polynom.Api.PropertyType>? allowedPropertyTypes = null;
                if (allowedPropertyTypesIEnumerableInt != null)
                {
                    // Each int is narrowed to ushort before the enum cast. For example 5 becomes
                    // PropertyType 5, while in an unchecked context 65541 wraps to 5 as well.
                    allowedPropertyTypes = allowedPropertyTypesIEnumerableInt.Select(item => (Welletec.Polynom.Api.PropertyType)(ushort)item).ToList();
                }

                // Options are cast to ConceptPropertySourcesTreeOptions, and the two filtered
                // sequences and the list go to the model in its parameter order.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateConceptPropertySourceTree(scopesRealiz, (Welletec.Polynom.Api.ConceptPropertySourcesTreeOptions)options, exceptConceptsRealiz, allowedPropertyTypes)));
            }
            else if (Metadata.SessionObjects.CreateLinkableEndsTreeByScopesAndOptionsAndShowMultiplicities.Match(index))
            {
                IReadOnlyCollection<APODataContract>? scopes = operationImpl.GetParam<IReadOnlyCollection<APODataContract>?>(0);
                var scopesImpl = new List<IPropertyOwnerScope>();
                if (scopes != null)
                {
                    foreach (APODataContract item in scopes)
                    {
                        scopesImpl.Add(this.ObjectManager.GetObjectImpl<IPropertyOwnerScopeImpl>(item, strongType: true)?.PropertyOwnerScope!);
                    }
                }

                IEnumerable<IPropertyOwnerScope> scopesRealiz = scopesImpl.Where(item => item != null);
                int options = operationImpl.GetParam<int>(1);
                // The multiplicities arrive as ints and, like the allowed types above, stay null
                // when none are sent.
                IReadOnlyCollection<int>? showMultiplicities = operationImpl.GetParam<IReadOnlyCollection<int>?>(2);
                HashSet<Welletec.Polynom.Api.LinkEndMultiplicity>? showMultiplicitiesRealiz = null;
                if (showMultiplicities != null)
                {
                    // ToHashSet drops repeats, so [1, 1, 2] reaches the model as a set of two
                    // multiplicities.
                    showMultiplicitiesRealiz = showMultiplicities.Select(item => (Welletec.Polynom.Api.LinkEndMultiplicity)item).ToHashSet();
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateLinkableEndsTree(scopesRealiz, (Welletec.Polynom.Api.LinkDefClassificationTreeOptions)options, showMultiplicitiesRealiz)));
            }
            else if (Metadata.SessionObjects.CreateLinksTreeByScopesAndLinkDefinitionEndsAndOptions.Match(index))
            {
                // Builds the links tree from two resolved sequences, scopes at position 0 and link
                // definition ends at position 1, with null entries filtered out of each.
                IReadOnlyCollection<APODataContract>? scopes = operationImpl.GetParam<IReadOnlyCollection<APODataContract>?>(0);
                var scopesImpl = new List<IPropertyOwnerScope>();
                if (scopes != null)
                {
                    foreach (APODataContract item in scopes)
                    {
                        scopesImpl.Add(this.ObjectManager.GetObjectImpl<IPropertyOwnerScopeImpl>(item, strongType: true)?.PropertyOwnerScope!);
                    }
                }

                IEnumerable<IPropertyOwnerScope> scopesRealiz = scopesImpl.Where(item => item != null);
                IReadOnlyCollection<APODataContract>? ends = operationImpl.GetParam<IReadOnlyCollection<APODataContract>?>(1);
                var endsImpl = new List<ILinkDefinitionEnd>();
                if (ends != null)
                {
                    foreach (APODataContract item in ends)
                    {
                        endsImpl.Add(this.ObjectManager.GetObjectImpl<ILinkDefinitionEndImpl>(item, strongType: true)?.LinkDefinitionEnd!);
                    }
                }

                IEnumerable<ILinkDefinitionEnd> endsRealiz = endsImpl.Where(item => item != null);
                int options = operationImpl.GetParam<int>(2);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateLinksTree(scopesRealiz, endsRealiz, (Welletec.Polynom.Api.ElementLinksTreeOptions)options)));
            }
            else if (Metadata.SessionObjects.CreateNamedPropertyOwnerScopeByOwnersAndName.Match(index))
            {
                // Owners that fail to resolve are dropped the same way before the named scope is
                // created. The name comes from position 1.
                IReadOnlyCollection<APODataContract>? owners = operationImpl.GetParam<IReadOnlyCollection<APODataContract>?>(0);
                var ownersImpl = new List<IPropertyOwner>();
                if (owners != null)
                {
                    foreach (APODataContract item in owners)
                    {
                        ownersImpl.Add(this.ObjectManager.GetObjectImpl<IPropertyOwnerImpl>(item, strongType: true)?.PropertyOwner!);
                    }
                }

                IEnumerable<IPropertyOwner> ownersRealiz = ownersImpl.Where(item => item != null);
                string name = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateNamedPropertyOwnerScope(ownersRealiz, name)));
            }
            else if (Metadata.SessionObjects.CreateNamedPropertyOwnerScopeByScopeAndName.Match(index))
            {
                IPropertyOwnerScopeImpl? scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                // The validity check runs only for a scope that was supplied, and a missing scope
                // goes to the model as null.
                scope?.EnsureValidOrNull("scope");
                string name = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateNamedPropertyOwnerScope(scope?.PropertyOwnerScope, name)));
            }
            else if (Metadata.SessionObjects.CreateLinkDefClassificationTreeByOptionsAndShowMultiplicities.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                // Options are at position 0 and multiplicities at position 1, the reverse of the
                // linkable-ends branch.
                IReadOnlyCollection<int>? showMultiplicities = operationImpl.GetParam<IReadOnlyCollection<int>?>(1);

                HashSet<Welletec.Polynom.Api.LinkEndMultiplicity>? showMultiplicitiesRealiz = null;
                if (showMultiplicities != null)
                {
                    showMultiplicitiesRealiz = showMultiplicities.Select(item => (Welletec.Polynom.Api.LinkEndMultiplicity)item).ToHashSet();
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateLinkDefClassificationTree((Welletec.Polynom.Api.LinkDefClassificationTreeOptions)options, showMultiplicitiesRealiz)));
            }
            else if (Metadata.SessionObjects.CreateMeasureClassificationTree.Match(index))
            {
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateMeasureClassificationTree()));
            }
            else if (Metadata.SessionObjects.CreateMeasureEntityByNameAndCodeAndDescriptionAndIdAndStorageType.Match(index))
            {
                string name = operationImpl.GetParam<string>(0);
                // Unlike CreateConcept, code and description are read as non-nullable strings
                // here.
                string code = operationImpl.GetParam<string>(1);
                string description = operationImpl.GetParam<string>(2);
                Guid? id = operationImpl.GetParam<Guid?>(3);
                byte storageType = operationImpl.GetParam<byte>(4);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateMeasureEntity(name, code, description, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Metadata.SessionObjects.CreatePropDefClassificationTreeByOptionsAndAllowedPropertyTypes.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                // Same ushort narrowing and null handling as in the concept property source tree
                // branch.
                IEnumerable<int>? allowedPropertyTypesInt = operationImpl.GetParam<IEnumerable<int>?>(1);
                List<Welletec.Polynom.Api.PropertyType>? allowedPropertyTypes = null;
                if (allowedPropertyTypesInt != null)
                {
                    allowedPropertyTypes = allowedPropertyTypesInt.Select(item => (Welletec.Polynom.Api.PropertyType)(ushort)item).ToList();
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreatePropDefClassificationTree((Welletec.Polynom.Api.PropDefClassificationTreeOptions)options, allowedPropertyTypes)));
            }
            else if (Metadata.SessionObjects.CreateScopeClassificationTreeByScopesAndOptions.Match(index))
            {
                IReadOnlyCollection<DataContractObjects.ApiObjectData>? scopes = operationImpl.GetParam<IReadOnlyCollection<DataContractObjects.ApiObjectData>?>(0);
                var scopesImpl = new List<IPropertyOwnerScope>();
                if (scopes != null)
                {
                    foreach (DataContractObjects.ApiObjectData item in scopes)
                    {
                        // Same scope resolution as the other tree branches, written with a
                        // positional strongType argument.
                        scopesImpl.Add(ObjectManager.GetObjectImpl<IPropertyOwnerScopeImpl>(item, true)?.PropertyOwnerScope!);
                    }
                }

                IEnumerable<IPropertyOwnerScope> scopesRealiz = scopesImpl.Where(item => item != null);
                int options = operationImpl.GetParam<int>(1);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateScopeClassificationTree(scopesRealiz, (Welletec.Polynom.Api.ClassificationTreeOptions)options)));
            }
            else if (Metadata.SessionObjects.CreateScopeTreeByKindAndLinkDefinitionEndAndOptions.Match(index))
            {
                int kind = operationImpl.GetParam<int>(0);
                // The link definition end is optional, and null is passed on when position 1 is
                // empty.
                ILinkDefinitionEnd? end = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(1)?.LinkDefinitionEnd;
                int options = operationImpl.GetParam<int>(2);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateScopeTree((Welletec.Polynom.Api.ScopeTreeKind)kind, end, (Welletec.Polynom.Api.ScopeTreeOptions)options)));
            }
            else if (Metadata.SessionObjects.CreateSecurityTree.Match(index))
            {
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateSecurityTree()));
            }
            else if (Metadata.SessionObjects.CreateEventLogTree.Match(index))
            {
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateEventLogTree()));
            }
            else if (Metadata.SessionObjects.CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType.Match(index))
            {
                // The contract and the definition are each checked for validity only when present,
                // and both may be null when passed to the model.
                IContractImpl? contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull("contract");
                IPropertyDefinitionImpl? definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(1);
                definition?.EnsureValidOrNull("definition");
                int op = operationImpl.GetParam<int>(2);
                IPropertyValueData? data = null;
                // The condition value is optional. Without it, data stays null and no proxy is
                // built.
                ApiPropValueData? dataApi = operationImpl.GetParam<ApiPropValueData?>(3);
                if (dataApi is not null)
                {
                    // Building the proxy needs the wrapper property definition, which
                    // GetWrapperPropertyDefinition finds by reading this operation's parameters
                    // again.
                    PropertyValueProxy proxy = PropertyValueImpl.CreatePropertyValueProxy(this.ObjectManager, GetWrapperPropertyDefinition(operationImpl), dataApi);
                    // The second argument records whether the API value carried value data. The
                    // hash and signature are copied from the incoming value.
                    data = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, dataApi.ValueData is not null, dataApi.Hash.Hash, dataApi.Hash.Signature);
                }

                ILinkDefinitionEnd? end = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(4)?.LinkDefinitionEnd;
                int options = operationImpl.GetParam<int>(5);
                Guid? id = operationImpl.GetParam<Guid?>(6);
                byte storageType = operationImpl.GetParam<byte>(7);
                // The operation code and options pass through as ints. Only the storage type is
                // cast to an enum here.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateSimpleCondition(contract?.Contract, definition?.PropertyDefinition, op, data, end, options, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Metadata.SessionObjects.CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType.Match(index))
            {
                // Same flow as the contract-based overload, but a single search condition target
                // qualifier replaces the contract, definition and link end, so every later
                // position shifts down.
                ISearchConditionTargetQualifierImpl? searchConditionTargetQualifier = operationImpl.GetParamImpl<ISearchConditionTargetQualifierImpl>(0);
                searchConditionTargetQualifier?.EnsureValidOrNull("searchConditionTargetQualifier");
                int op = operationImpl.GetParam<int>(1);
                IPropertyValueData? data = null;
                ApiPropValueData? dataApi = operationImpl.GetParam<ApiPropValueData?>(2);
                if (dataApi is not null)
                {
                    // GetWrapperPropertyDefinition is used here too, even though this overload
                    // takes its parameters in a different order.
                    PropertyValueProxy proxy = PropertyValueImpl.CreatePropertyValueProxy(this.ObjectManager, GetWrapperPropertyDefinition(operationImpl), dataApi);
                    data = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, dataApi.ValueData is not null, dataApi.Hash.Hash, dataApi.Hash.Signature);
                }

                int options = operationImpl.GetParam<int>(3);
                Guid? id = operationImpl.GetParam<Guid?>(4);
                byte storageType = operationImpl.GetParam<byte>(5);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateSimpleCondition(searchConditionTargetQualifier?.SearchConditionTargetQualifier, op, data, options, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }
            else if (Metadata.SessionObjects.StartTransaction.Match(index))
            {
                // The new transaction is returned as API object data, like the other factory
                // results.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.StartTransaction()));
            }
            else if (Metadata.SessionObjects.GetActiveTransaction.Match(index))
            {
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.GetActiveTransaction()));
            }
            else if (Metadata.SessionObjects.GetScopeTreesByOptions.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                // The scope trees come back as a list typed to IScopeTree.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectDataList<IScopeTree>(this.SessionObjects.GetScopeTrees((Welletec.Polynom.Api.ScopeTreeOptions)options)));
            }
            else if (Metadata.SessionObjects.CreateWideOperation.Match(index))
            {
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateWideOperation()));
            }
            else if (Metadata.SessionObjects.GetSqlLogins.Match(index))
            {
                // The login list is converted as UserFromSqlData structs instead of API objects.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectDataList<Welletec.Polynom.Api.DataContract.Struct.UserFromSqlData>(
                    this.SessionObjects.GetSqlLogins()));
            }
            else if (Metadata.SessionObjects.SplitTcsLocationByLocation.Match(index))
            {
                string location = operationImpl.GetParam<string>(0);
                // The split result of SplitTcsLocation goes back to the caller unconverted.
                return operationImpl.ReturnResult(SessionObjects.SplitTcsLocation(location));
            }
            else if (Metadata.SessionObjects.GetPropertyValuesByPropertyOwnersAndPropertyQualifiers.Match(index))
            {
                // Owners and qualifiers are each resolved item by item. Entries that do not
                // resolve are dropped by the deferred Where filters.
                var propertyOwnersRaw = operationImpl.GetParam<IReadOnlyCollection<DataContractObjects.ApiObjectData>?>(0);
                var propertyOwners = new List<IPropertyOwner>();
                if (propertyOwnersRaw != null)
                {
                    foreach (DataContractObjects.ApiObjectData item in propertyOwnersRaw)
                    {
                        propertyOwners.Add(ObjectManager.GetObjectImpl<IPropertyOwnerImpl>(item, strongType: true)?.PropertyOwner!);
                    }
                }

                IEnumerable<IPropertyOwner> propertyOwnersRealiz = propertyOwners.Where(item => item != null);
                IReadOnlyCollection<DataContractObjects.ApiObjectData>? propertyQualifiers = operationImpl.GetParam<IReadOnlyCollection<DataContractObjects.ApiObjectData>?>(1);
                var propertyQualifiersImpl = new List<IPropertyQualifier>();
                if (propertyQualifiers != null)
                {
                    foreach (DataContractObjects.ApiObjectData item in propertyQualifiers)
                    {
                        propertyQualifiersImpl.Add(ObjectManager.GetObjectImpl<IPropertyQualifierImpl>(item, strongType: true)?.PropertyQualifier!);
                    }
                }

                IEnumerable<IPropertyQualifier> propertyQualifiersRealiz = propertyQualifiersImpl.Where(item => item != null);
                // ToDictionary turns the values returned by the model into the data sent back to
                // the caller.
                return operationImpl.ReturnResult(ObjectManager.ToDictionary(SessionObjects.GetPropertyValues(propertyOwnersRealiz, propertyQualifiersRealiz)));
            }
            else if (Metadata.SessionObjects.CheckSimilarNameByPropertyOwnerAndName.Match(index))
            {
                IPropertyOwnerImpl? propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                // The owner is validated only when present, and a null owner is passed to
                // CheckSimilarName as is.
                propertyOwner?.EnsureValidOrNull("propertyOwner");
                string analogName = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(SessionObjects.CheckSimilarName(propertyOwner?.PropertyOwner, analogName));
            }
            else if (Metadata.SessionObjects.PrepareSubscribe.Match(index))
            {
                // PrepareSubscribe and CompleteSubscribe take no parameters in this path and
                // return nothing.
                SessionObjects.PrepareSubscribe();
                return operationImpl.ReturnVoid();
            }
            else if (Metadata.SessionObjects.CompleteSubscribe.Match(index))
            {
                SessionObjects.CompleteSubscribe();
                return operationImpl.ReturnVoid();
            }
            else if (Metadata.SessionObjects.ToCollectionFromEnumerableWithTypesTByEnumerable.Match(index))
            {
                // Calls the generic ToCollectionFromEnumerable<T> of the model. The source
                // sequence is at position 0, the type number at position 1, and the id for the new
                // collection at position 2.
                IEnumerable<IApiObject> enumerable = operationImpl.GetParam<IEnumerable<IApiObject>>(0);

                int objectType = operationImpl.GetParam<int>(1);

                Type convetedTypeObjectType = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectType);

                // The overload is found by an IEnumerable`1 parameter whose type argument is named
                // T, which is the method's own generic parameter before MakeGenericMethod closes
                // it.
                var generic = SessionObjects.GetType().GetMethods().First(x => x.Name == "ToCollectionFromEnumerable"
                    && x.GetParameters().ToList().Any(p => p.ParameterType.Name == "IEnumerable`1"
                        && p.ParameterType.GenericTypeArguments.Any(g => g.Name.ToLower() == "t"))).MakeGenericMethod(convetedTypeObjectType);

                object? result = generic.Invoke(SessionObjects, new object?[] { enumerable });

                ApiObjectIdentifier resultId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // The result is cast to IModelCollection and registered under the caller-supplied
                // id, with this object as the owner.
                return operationImpl.ReturnResult(ObjectManager.GetModelCollection((Wrapper.Common.Extensions.Model.IModelCollection)result!, resultId, this));
            }
            else if (Metadata.SessionObjects.CreateCompatibilityConditionByLinkDefinitionEndAndElement.Match(index))
            {
                LinkDefinitionEndImpl? linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                // Both parameters are checked for validity, and each may still be null when passed
                // on to CreateCompatibilityCondition.
                linkDefinitionEndImpl.EnsureValidOrNull("linkDefinitionEndImpl");
                ILinkDefinitionEnd? linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;

                ElementImpl? elementImpl = operationImpl.GetParamImpl<ElementImpl>(1);
                elementImpl.EnsureValidOrNull("elementImpl");
                IElement? element = elementImpl?.Element;

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateCompatibilityCondition(linkDefinitionEnd, element)));
            }
            else if (Metadata.SessionObjects.CreateCompatibilityConditionByLinkDefinitionEnd.Match(index))
            {
                LinkDefinitionEndImpl? linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                // This overload takes only the link definition end and calls the one-argument
                // CreateCompatibilityCondition.
                linkDefinitionEndImpl.EnsureValidOrNull("linkDefinitionEndImpl");
                ILinkDefinitionEnd? linkDefinitionEnd = linkDefinitionEndImpl?.LinkDefinitionEnd;

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateCompatibilityCondition(linkDefinitionEnd)));
            }
            else if (Metadata.SessionObjects.CreateRestrictedListByNameAndCode.Match(index))
            {
                string name = operationImpl.GetParam<string>(0);
                string code = operationImpl.GetParam<string>(1);
                // Name and code are both plain strings at positions 0 and 1.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.SessionObjects.CreateRestrictedList(name, code)));
            }
            else if (Metadata.SessionObjects.ExportMeasurementsToXml.Match(index))
            {
                // The exported XML is returned as the model produced it.
                return operationImpl.ReturnResult(SessionObjects.ExportMeasurementsToXml());
            }

            // No SessionObjects entry matched, so false tells the caller this object did not
            // handle the index.
            return false;
        }

        /// <summary>
        /// Opens a member collection under the caller-chosen collectionId. The base class is tried
        /// first, then each SessionObjects collection member.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Metadata.SessionObjects.RootConcepts.Match(index))
            {
                // Each request builds a new CollectionImpl around the model's live collection,
                // registered under collectionId with this object as owner. The branch returns
                // whether that collection is alive.
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.RootConcepts, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllConcepts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllConcepts, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllMeasureEntities.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllMeasureEntities, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllReferences.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllReferences, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllPropertyDefinitions.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllPropertyDefinitions, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllLinkDefinitions.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllLinkDefinitions, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllPropDefGroups.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllPropDefGroups, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllIndexableContractPropertySources.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllIndexableContractPropertySources, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllPublicContractPropertySources.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllPublicContractPropertySources, collectionId).IsAlive();
            }
            else if (Metadata.SessionObjects.AllRestrictedLists.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.SessionObjects.AllRestrictedLists, collectionId).IsAlive();
            }

            return false;
        }

        /// <summary>
        /// Reads one property by metadata index into value and returns true when it was handled.
        /// Every value here is a model object converted with GetApiObjectData.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Catalogs and service objects are read from the model on each call rather than
            // cached, so the current value is always the one sent.
            if (Metadata.SessionObjects.PropDefCatalog.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.SessionObjects.PropDefCatalog);
                return true;
            }
            else if (Metadata.SessionObjects.LinkDefCatalog.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.SessionObjects.LinkDefCatalog);
                return true;
            }
            else if (Metadata.SessionObjects.FormulaCatalog.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.SessionObjects.FormulaCatalog);
                return true;
            }
            else if (Metadata.SessionObjects.EventLogRoot.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.SessionObjects.EventLogRoot);
                return true;
            }
            else if (Metadata.SessionObjects.FullMetaInformation.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.SessionObjects.FullMetaInformation);
                return true;
            }
            else if (Metadata.SessionObjects.TicketsManager.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.SessionObjects.TicketsManager);
                return true;
            }
            else if (Metadata.SessionObjects.NotificationSystem.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.SessionObjects.NotificationSystem);
                return true;
            }

            // On false, value holds whatever the base call assigned, because out parameters must
            // be set before returning.
            return false;
        }

        /// <summary>
        /// No SessionObjects property is settable, so only the base class can accept a write.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns a model property change into a queued API event. The base class handles its own
        /// properties first.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // The case labels must equal the model's property names exactly. Any other name is
            // ignored after the base handling.
            switch (propertyName)
            {
                case "PropDefCatalog":
                    this.EnqueuePropertyEvent(Metadata.SessionObjects.PropDefCatalog);
                    break;
                case "LinkDefCatalog":
                    this.EnqueuePropertyEvent(Metadata.SessionObjects.LinkDefCatalog);
                    break;
                case "FormulaCatalog":
                    this.EnqueuePropertyEvent(Metadata.SessionObjects.FormulaCatalog);
                    break;
                case "EventLogRoot":
                    this.EnqueuePropertyEvent(Metadata.SessionObjects.EventLogRoot);
                    break;
                case "FullMetaInformation":
                    this.EnqueuePropertyEvent(Metadata.SessionObjects.FullMetaInformation);
                    break;
                case "TicketsManager":
                    this.EnqueuePropertyEvent(Metadata.SessionObjects.TicketsManager);
                    break;
                case "NotificationSystem":
                    this.EnqueuePropertyEvent(Metadata.SessionObjects.NotificationSystem);
                    break;
            }
        }

        /// <summary>
        /// Protected constructor. The same model object is handed to the base class along with the
        /// SessionObjects metadata, and is also kept here as SessionObjects.
        /// </summary>
        protected SessionObjectsImpl(ObjectManager objectManager, ISessionObjects fullMdmSessionObjects)
            : base(objectManager, Metadata.SessionObjects, fullMdmSessionObjects, false)
        {
            // The registry is read from ObjectManager after the base constructor has run, so it
            // matches the manager this object belongs to.
            this._propertiesModelRegistry = this.ObjectManager.PropertiesModelRegistry;
            this.SessionObjects = fullMdmSessionObjects;
        }

        /// <summary>
        /// Subscribes each received entity through ObjectManager in order. An empty collection
        /// subscribes nothing.
        /// </summary>
        private void CompleteSubscribeEntities(IReadOnlyCollection<APODataContract> entityIds)
        {
            foreach (APODataContract id in entityIds)
            {
                this.ObjectManager.SubscribeApiEntity(id);
            }
        }

        /// <summary>
        /// Finds the wrapper property definition that a simple-condition value must be built
        /// against. First it tries parameter 1 as a property definition, then parameter 0 as a
        /// qualifier. It returns null when neither gives one.
        /// </summary>
        private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition? GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            // TryGetParam lets parameter 1 be something other than API object data. The definition
            // path is used only when it reads and resolves to a PropertyDefinitionImpl.
            if (operationImpl.TryGetParam(1, out DataContractObjects.ApiObjectData? pd))
            {
                Welletec.Polynom.Api.IPropertyDefinition? pdImpl = this.ObjectManager.GetObjectImpl<PropertyDefinitionImpl>(pd, strongType: true)?.PropertyDefinition;
                if (pdImpl is not null)
                {
                    return pdImpl.WrapperPropertyDefinition;
                }
            }

            // Otherwise parameter 0 is resolved against four impl types. Only the ones the object
            // really is yield a non-null impl.
            DataContractObjects.ApiObjectData qualifier = operationImpl.GetParam<DataContractObjects.ApiObjectData>(0);
            ConceptPropertySourceImpl? conceptPropertySourceImpl = this.ObjectManager.GetObjectImpl<ConceptPropertySourceImpl>(qualifier);
            ContractPropertySourceImpl? contractPropertySourceImpl = this.ObjectManager.GetObjectImpl<ContractPropertySourceImpl>(qualifier);
            NestedContractPropertySourceWrapperImpl? nestedWrapperImpl = this.ObjectManager.GetObjectImpl<NestedContractPropertySourceWrapperImpl>(qualifier);
            TablePropertyDefinitionColumnImpl? tableColumnImpl = this.ObjectManager.GetObjectImpl<TablePropertyDefinitionColumnImpl>(qualifier);
            // The null-coalescing chain takes the first match in this order: concept property
            // source, contract property source, nested contract property source wrapper, table
            // column.
            Welletec.Polynom.Api.ISearchConditionTargetQualifier? qualifierWrapper = (conceptPropertySourceImpl?.ConceptPropertySource as Welletec.Polynom.Api.ISearchConditionTargetQualifier)
                ?? contractPropertySourceImpl?.ContractPropertySource
                ?? nestedWrapperImpl?.NestedContractPropertySourceWrapper as Welletec.Polynom.Api.ISearchConditionTargetQualifier
                ?? tableColumnImpl?.TablePropertyDefinitionColumn;

            // When the qualifier's wrapper object is itself a contract property source, it
            // supplies the definition directly.
            Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition? wrapperPropertyDefinition = (qualifierWrapper?.WrapperSearchConditionTargetQualifier as Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource)?.GetPropertyDefinition();
            if (wrapperPropertyDefinition is null)
            {
                // If not, the qualifier must be a nested wrapper whose nested item is a contract
                // property source. Any other shape ends with null.
                if (qualifierWrapper?.WrapperSearchConditionTargetQualifier is not Wrapper.Properties.Extensions.Model.Contracts.INestedContractPropertySourceWrapper wrapper)
                {
                    return null;
                }

                if (wrapper.NestedItem is not Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource nestedWrapper)
                {
                    return null;
                }

                wrapperPropertyDefinition = nestedWrapper.GetPropertyDefinition();
            }

            return wrapperPropertyDefinition;
        }

        /// <summary>
        /// Handles the operations that need hand-written conversions. It is tried after the base
        /// class, and returns false when none of its four indexes match.
        /// </summary>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperationManualRealization(operationImpl, index))
            {
                return true;
            }

            if (Metadata.SessionObjects.GetSqlLogins.Match(index))
            {
                // The model is called by method name through CallWrapper, and its wrapper-level
                // login list is converted by ObjectManager.ToUserFromSqlData.
                return operationImpl.ReturnResult(this.ObjectManager.ToUserFromSqlData(this.SessionObjects.CallWrapper<IReadOnlyList<Wrapper.FullMdm.Classes.UserFromSqlData>>("GetSqlLogins")));
            }
            else if (Metadata.SessionObjects.GetPropertyDefinitionMetadataByPropertyType.Match(index))
            {
                ushort propertyType = operationImpl.GetParam<ushort>(0);
                // The property type is read as a ushort, and the metadata is built by
                // ObjectManager without touching SessionObjects.
                return operationImpl.ReturnResult(ObjectManager.GetPropertyDefinitionMetadata(ObjectManager, (Welletec.Polynom.Api.PropertyType)propertyType));
            }
            else if (Metadata.SessionObjects.ToCollectionFromEnumerableWithTypesTByEnumerable.Match(index))
            {
                // In this path the source comes as API object data at position 0 and the result id
                // at position 1. The positions differ from the reflective branch in
                // ExecuteOperation.
                IReadOnlyCollection<APODataContract> enumerable = operationImpl.GetParam<IReadOnlyCollection<APODataContract>>(0);
                ApiObjectIdentifier resultId = operationImpl.GetParam<ApiObjectIdentifier>(1);

                // Each item is resolved to its ObjectImpl and replaced by the inner model object.
                // Select is lazy, so resolution happens when the collection enumerates it.
                var realItems = enumerable.Select(t => ObjectManager.GetObjectImpl<ObjectImpl>(t, strongType: true)?.InnerObject);
                var objectCollectionImpl = new ObjectCollectionImpl(this.ObjectManager, this._propertiesModelRegistry, this, realItems, resultId);
                // The caller gets the new collection's identifier rather than converted data.
                return operationImpl.ReturnResult(objectCollectionImpl.Identifier);
            }
            else if (Metadata.SessionObjects.CompleteSubscribe.Match(index))
            {
                // Parameter 0 lists the entities to subscribe, and each one is subscribed by
                // CompleteSubscribeEntities before ReturnVoid.
                IReadOnlyCollection<APODataContract> entityIds = operationImpl.GetParam<IReadOnlyCollection<APODataContract>>(0);
                this.CompleteSubscribeEntities(entityIds);
                return operationImpl.ReturnVoid();
            }

            return false;
        }
    }
}
