/*
 * Client-side session object that exposes session-wide catalogs, collections, lookups and factory
 * methods. Most members forward to the server through ProxyClient, passing a descriptor from
 * Meta.SessionObjects with the arguments in wire form: enums as int or byte, and property values
 * serialized. Single-object properties keep backing fields that RequestData receives by ref and
 * that SetValue also assigns when a value arrives by its meta index. Collection properties keep
 * ManagedApiCollection fields handled by EnsureManagedCollection. Two lookups keep client-side
 * caches: GetKnownConcept caches per kind, and GetByCode keeps one cache per requested type, whose
 * entries are rechecked against the object's current code and state before reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Cache;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// Implements ISessionObjects on top of ApiObject. Its only client state is the backing fields
/// below, shared by the property getters and SetValue, plus two lookup caches; every other call is
/// answered by ProxyClient.
/// </summary>
[FeatureVersionComment(ProductFeature.International, "24.0.0.400")]
[GenerateApiObjProxy]
internal class SessionObjects : ApiObject, ISessionObjects
{
    /// <summary>
    /// Backing slot for PropDefCatalog. It is handed to RequestData by ref, so that helper reads
    /// and writes the same field that SetValue assigns. The other single-object fields up to
    /// _ticketsManager, and _notificationSystem, follow the same pattern.
    /// </summary>
    private IPropDefCatalog _propDefCatalog;
    private ILinkDefCatalog _linkDefCatalog;
    private IFormulaCatalog _formulaCatalog;
    private IEventLogRoot _eventLogRoot;
    private IFullMetaInformation _fullMetaInformation;
    private ITicketsManager _ticketsManager;
    /// <summary>
    /// Backing slots for the collection properties, reached only through EnsureManagedCollection.
    /// SetValue assigns none of them, so they cannot be filled by index.
    /// </summary>
    private ManagedApiCollection _rootConcepts;
    private ManagedApiCollection _allConcepts;
    private ManagedApiCollection _allMeasureEntities;
    private ManagedApiCollection _allReferences;
    private ManagedApiCollection _allPropertyDefinitions;
    private ManagedApiCollection _allLinkDefinitions;
    private ManagedApiCollection _allPropDefGroups;
    private ManagedApiCollection _allIndexableContractPropertySources;
    private ManagedApiCollection _allPublicContractPropertySources;
    private ManagedApiCollection _allRestrictedLists;
    /// <summary>
    /// Declared apart from the other single-object fields but handled the same way, including its
    /// branch in SetValue.
    /// </summary>
    private INotificationSystem _notificationSystem;
    /// <summary>
    /// One code cache per requested type T, created on the first GetByCode&lt;T&gt; call for that
    /// type. The dictionary is locked around lookup-and-add because two threads adding the same
    /// type key would make Dictionary.Add throw on the duplicate.
    /// </summary>
    private readonly Dictionary<Type, ObjectCache<string, ICodeableApiObject>> _getByCodeCache = new();
    /// <summary>
    /// Known concepts keyed by kind, filled only by GetKnownConcept. It is built with no arguments,
    /// unlike the per-type code caches, which are given a five-minute span.
    /// </summary>
    private readonly ObjectCache<KnownConceptKind, IConcept> _knownConceptCache = new();

    /// <summary>
    /// Does no setup of its own: the meta description and object id go to ApiObject. The reference
    /// fields start null, while the two caches already exist from their initializers.
    /// </summary>
    public SessionObjects(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
    { }

    // Отдельные свойства
    [CompatibleWithTypeRootCollectionItem]
    public IPropDefCatalog PropDefCatalog => RequestData(Meta.SessionObjects.PropDefCatalog, ref _propDefCatalog);

    /// <summary>
    /// Same shape as PropDefCatalog: the descriptor names the remote property and the field is
    /// passed by ref. Pairing the wrong descriptor with a field would leave one property's value in
    /// another's slot.
    /// </summary>
    [CompatibleWithTypeRootCollectionItem]
    public ILinkDefCatalog LinkDefCatalog => RequestData(Meta.SessionObjects.LinkDefCatalog, ref _linkDefCatalog);

    [CompatibleWithTypeRootCollectionItem]
    public IFormulaCatalog FormulaCatalog => RequestData(Meta.SessionObjects.FormulaCatalog, ref _formulaCatalog);

    [CompatibleWithTypeRootCollectionItem]
    public IEventLogRoot EventLogRoot => RequestData(Meta.SessionObjects.EventLogRoot, ref _eventLogRoot);

    [CompatibleWithTypeRootCollectionItem]
    public IFullMetaInformation FullMetaInformation => RequestData(Meta.SessionObjects.FullMetaInformation, ref _fullMetaInformation);

    [CompatibleWithTypeRootCollectionItem]
    public ITicketsManager TicketsManager => RequestData(Meta.SessionObjects.TicketsManager, ref _ticketsManager);

    /// <summary>
    /// Collection properties pass the element type as the generic argument, and the descriptor,
    /// field and element type must agree. For example, AllMeasureEntities pairs IMeasureEntity with
    /// _allMeasureEntities.
    /// </summary>
    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IConcept> RootConcepts => EnsureManagedCollection<IConcept>(Meta.SessionObjects.RootConcepts, ref _rootConcepts);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IConcept> AllConcepts => EnsureManagedCollection<IConcept>(Meta.SessionObjects.AllConcepts, ref _allConcepts);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IMeasureEntity> AllMeasureEntities => EnsureManagedCollection<IMeasureEntity>(Meta.SessionObjects.AllMeasureEntities, ref _allMeasureEntities);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IReference> AllReferences => EnsureManagedCollection<IReference>(Meta.SessionObjects.AllReferences, ref _allReferences);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IPropertyDefinition> AllPropertyDefinitions => EnsureManagedCollection<IPropertyDefinition>(Meta.SessionObjects.AllPropertyDefinitions, ref _allPropertyDefinitions);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<ILinkDefinition> AllLinkDefinitions => EnsureManagedCollection<ILinkDefinition>(Meta.SessionObjects.AllLinkDefinitions, ref _allLinkDefinitions);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IPropDefGroup> AllPropDefGroups => EnsureManagedCollection<IPropDefGroup>(Meta.SessionObjects.AllPropDefGroups, ref _allPropDefGroups);

    /// <summary>
    /// This and AllPublicContractPropertySources share the element type IContractPropertySource but
    /// use separate descriptors and fields. Swapping either field would hand one list out under the
    /// other's name.
    /// </summary>
    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IContractPropertySource> AllIndexableContractPropertySources => EnsureManagedCollection<IContractPropertySource>(Meta.SessionObjects.AllIndexableContractPropertySources, ref _allIndexableContractPropertySources);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IContractPropertySource> AllPublicContractPropertySources => EnsureManagedCollection<IContractPropertySource>(Meta.SessionObjects.AllPublicContractPropertySources, ref _allPublicContractPropertySources);

    [CompatibleWithTypeRootCollectionItem]
    public IApiReadOnlyCollection<IRestrictedList> AllRestrictedLists => EnsureManagedCollection<IRestrictedList>(Meta.SessionObjects.AllRestrictedLists, ref _allRestrictedLists);

    /// <summary>
    /// Handled like the catalog properties; its slot is also writable through SetValue.
    /// </summary>
    [CompatibleWithTypeRootCollectionItem]
    public INotificationSystem NotificationSystem => RequestData(Meta.SessionObjects.NotificationSystem, ref _notificationSystem);

    /// <inheritdoc/>
    public bool CheckModified() => ProxyClient.Execute<bool, ISessionObjects>(this, Meta.SessionObjects.CheckModified);

    /// <summary>
    /// The only known-object lookup that caches on the client.
    /// </summary>
    [FeatureVersion(ProductFeature.International, "24.0.0.1050")]
    public IConcept GetKnownConcept(KnownConceptKind conceptKind)
    {
        // The kind cache is checked first. On a miss the server is asked with the kind as int, and
        // Set both stores and returns the answer, so the first call for a kind costs one round
        // trip and repeats cost none. A null answer never counts as a hit, so the next call asks
        // again.
        return _knownConceptCache.Get(conceptKind) ?? _knownConceptCache.Set(conceptKind, ProxyClient.Execute<IConcept, ISessionObjects>(this, Meta.SessionObjects.GetKnownConceptByConceptKind, (int)conceptKind));
    }

    [FeatureVersion(ProductFeature.International, "24.0.0.1050")]
    public IPropertyDefinition GetKnownPropertyDefinition(KnownPropertyDefinitionKind definitionKind)
    {
        // No cache here: this and the other GetKnown methods below make a server call every time,
        // with the kind enum sent as int.
        return ProxyClient.Execute<IPropertyDefinition, ISessionObjects>(this, Meta.SessionObjects.GetKnownPropertyDefinitionByDefinitionKind, (int)definitionKind);
    }

    [FeatureVersion(ProductFeature.International, "24.0.0.1050")]
    public ILinkDefinition GetKnownLinkDefinition(KnownLinkDefinitionKind linkKind)
    {
        return ProxyClient.Execute<ILinkDefinition, ISessionObjects>(this, Meta.SessionObjects.GetKnownLinkDefinitionByLinkKind, (int)linkKind);
    }

    [FeatureVersion(ProductFeature.International, "24.0.0.1050")]
    public IRole GetKnownRole(KnownRoleKind roleKind)
    {
        return ProxyClient.Execute<IRole, ISessionObjects>(this, Meta.SessionObjects.GetKnownRoleByRoleKind, (int)roleKind);
    }

    [FeatureVersion(ProductFeature.International, "24.0.0.1050")]
    public IPermission GetKnownPermission(KnownPermissionKind permissionKind)
    {
        return ProxyClient.Execute<IPermission, ISessionObjects>(this, Meta.SessionObjects.GetKnownPermissionByPermissionKind, (int)permissionKind);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public ILocateableApiObject Locate(string location, LocateOptions options = LocateOptions.None)
    {
        // The options flags are sent as int, and the default None sends 0. Resolution of the
        // location string happens on the server.
        return ProxyClient.Execute<ILocateableApiObject, ISessionObjects>(this, Meta.SessionObjects.LocateByLocationAndOptions, location, (int)options);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public int CompareLocations(string locationA, string locationB)
    {
        // Both strings go to the server as given, and the int comes back untouched; no comparison
        // happens on the client.
        return ProxyClient.Execute<int, ISessionObjects>(this, Meta.SessionObjects.CompareLocationsByLocationAAndLocationB, locationA, locationB);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IReadOnlyList<ILocateableApiObject> LocateObjects(IEnumerable<string> locations, LocateOptions options = LocateOptions.None)
    {
        // Resolves all locations in one request and returns a read-only list, instead of one
        // Locate round trip per string.
        return ProxyClient.GetReadOnlyCollection<ILocateableApiObject, ISessionObjects>(this, Meta.SessionObjects.LocateObjectsByLocationsAndOptions, locations, (int)options);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public bool IsValidLocation(string location)
    {
        // Validity is decided by the server, so there is no local parsing of the location.
        return ProxyClient.Execute<bool, ISessionObjects>(this, Meta.SessionObjects.IsValidLocationByLocation, location);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public string RepairLocation(string location)
    {
        // The repaired string comes from the server and is returned as is.
        return ProxyClient.Execute<string, ISessionObjects>(this, Meta.SessionObjects.RepairLocationByLocation, location);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public T Get<T>(Guid objectId) where T : class, IAbleToHaveId
    {
        // Maps the CLR type T to the API's object-type id and sends it as int with the Guid, so
        // the request names both the id and the expected type.
        var typeId = (int)ProxyClient.GetApiObjectType(typeof(T));
        return ProxyClient.Execute<T, ISessionObjects>(this, Meta.SessionObjects.GetWithTypesTByObjectId, objectId, typeId);
    }

    /// <summary>
    /// Delegates to the non-generic Get, which makes the single server call; a type mismatch then
    /// yields null rather than throwing, because the conversion uses as.
    /// </summary>
    [CompatibleWithTypeRootCollectionItem]
    public T Get<T>(ApiObjectIdentifier objectIdenitifier) where T : class, IApiObject
    {
        // The identifier names the object's type: the object is read as it is and given only when it is a T.
        return Get(objectIdenitifier) as T;
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public IApiObject Get(ApiObjectIdentifier objectIdentifier)
    {
        // The identifier is sent whole, and the result is typed only as IApiObject.
        return ProxyClient.Execute<IApiObject, ISessionObjects>(this, Meta.SessionObjects.GetByObjectIdentifier, objectIdentifier);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public IReadOnlyList<IApiObject> GetObjects(IEnumerable<ApiObjectIdentifier> objectIdentifiers)
    {
        // The batch form of Get(ApiObjectIdentifier): one request for all identifiers, returned as
        // a read-only list.
        return ProxyClient.GetReadOnlyCollection<IApiObject, ISessionObjects>(this, Meta.SessionObjects.GetObjectsByObjectIdentifiers, objectIdentifiers);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public IReadOnlyList<T> GetObjects<T>(IEnumerable<Guid> objectIds) where T : class, IAbleToHaveId
    {
        // Same type-id mapping as Get<T>(Guid), applied once for the whole batch of ids.
        var typeId = (int)ProxyClient.GetApiObjectType(typeof(T));
        return ProxyClient.GetReadOnlyCollection<T, ISessionObjects>(this, Meta.SessionObjects.GetObjectsWithTypesTByObjectIds, objectIds, typeId);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public IReadOnlyList<T> GetObjects<T>(IEnumerable<string> absoluteCodes) where T : class, IAbsoluteCodeableApiObject
    {
        // Batch lookup by absolute code, with T turned into a type id as above.
        var typeId = (int)ProxyClient.GetApiObjectType(typeof(T));
        return ProxyClient.GetReadOnlyCollection<T, ISessionObjects>(this, Meta.SessionObjects.GetObjectsWithTypesTByAbsoluteCodes, absoluteCodes, typeId);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public T Get<T>(string absoluteCode) where T : class, IAbsoluteCodeableApiObject
    {
        // Single lookup by absolute code; unlike GetByCode, no client cache is consulted or
        // filled.
        var typeId = (int)ProxyClient.GetApiObjectType(typeof(T));
        return ProxyClient.Execute<T, ISessionObjects>(this, Meta.SessionObjects.GetWithTypesTByAbsoluteCode, absoluteCode, typeId);
    }

    [FeatureVersion(ProductFeature.International, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public T GetByCode<T>(string code) where T : class, ICodeableApiObject
    {
        // A null or empty code returns null at once, with no server call and no cache access, so
        // "" never becomes a cache key.
        if (string.IsNullOrEmpty(code))
        {
            return null;
        }

        var typeId = (int)ProxyClient.GetApiObjectType(typeof(T));
        ObjectCache<string, ICodeableApiObject> cacheByType;
        // Only the find-or-create of the per-type cache runs under the lock; the reads and writes
        // on that cache further down run outside it.
        lock (_getByCodeCache)
        {
            var type = typeof(T);
            if (!_getByCodeCache.TryGetValue(type, out cacheByType))
            {
                // A type's cache is created on its first lookup. GetByCode<TA>("A") and
                // GetByCode<TB>("A") land in different caches, so the same code under two types
                // never collides.
                cacheByType = new ObjectCache<string, ICodeableApiObject>(TimeSpan.FromMinutes(5));
                _getByCodeCache.Add(type, cacheByType);
            }
        }

        // The cast holds because entries under this type key are stored only by this method for
        // the same T.
        var cachedObject = (T)cacheByType.Get(code);
        // The cached object's current Code is compared with the requested one, so an object whose
        // code was changed after caching is not returned under its old code and falls through to a
        // fresh server lookup; so is a deleted one.
        if (cachedObject != null && cachedObject.Code == code && cachedObject.State != ObjectState.Deleted)
        {
            return cachedObject;
        }

        // Reached on a cache miss or when the cached entry failed the check above; the code and
        // the type id go to the server.
        var result = ProxyClient.Execute<T, ISessionObjects>(this, Meta.SessionObjects.GetByCodeWithTypesTByCode, code, typeId);
        // A server result whose Code differs from the requested string is discarded and not
        // cached, so the cache only ever maps a code to an object reporting exactly that code; a deleted
        // object (the server's registries still know it by its code) is not given either.
        if (result == null || result.Code != code || result.State == ObjectState.Deleted)
        {
            // The code check uses string equality, which is ordinal and case-sensitive. A result
            // reporting "ABC" for a request of "abc" yields null here and is not cached.
            return null;
        }

        // Reset writes the entry whether or not one exists, replacing a stale entry that failed
        // the check above. An entry the server no longer confirms stays in the cache but keeps
        // failing that check.
        cacheByType.Reset(code, (ICodeableApiObject)result);
        return result;
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    public IElement GetByUniqueId(string uniqueId)
    {
        // Server lookup by unique id; the result is typed as IElement.
        return ProxyClient.Execute<IElement, ISessionObjects>(this, Meta.SessionObjects.GetByUniqueIdByUniqueId, uniqueId);
    }

    /// <summary>
    /// Still callable, but marked obsolete with a message pointing to Locate and LocateObjects.
    /// </summary>
    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    [CompatibleWithTypeRootCollectionItem]
    [Obsolete("Т.к. теперь есть Locate и LocateObjects")]
    public IPropertyOwnerScope Search(string searchText)
    {
        return ProxyClient.Execute<IPropertyOwnerScope, ISessionObjects>(this, Meta.SessionObjects.SearchBySearchText, searchText);
    }

    /// <inheritdoc/>
    public void Refresh()
    {
        // A server call with no arguments and no result. The client-side code and concept caches
        // are not cleared here.
        ProxyClient.Execute<ISessionObjects>(this, Meta.SessionObjects.Refresh);
    }

    /// <inheritdoc/>
    public IReference CreateReference(string name, int? iconCode = null, Guid? id = null, 
                                      ObjectStorageType storageType = ObjectStorageType.Persistent, Guid? documentCatalogId = null, Guid? viewpointCatalogId = null)
    {
        // Nullable arguments go through unchanged, and storageType is narrowed to byte; the
        // default is Persistent.
        return ProxyClient.Execute<IReference, ISessionObjects>(this, 
                                               Meta.SessionObjects.CreateReferenceByNameAndIconCodeAndIdAndStorageTypeAndDocumentCatalogIdAndViewpointCatalogId, 
                                               name, iconCode, id, (byte)storageType, documentCatalogId, viewpointCatalogId);
    }

    /// <inheritdoc/>
    public IComplexCondition CreateComplexCondition(IntersectionType intersectionType, IEnumerable<ICondition> conditions = null,
                                       Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Transient)
    {
        // intersectionType and storageType are sent as bytes. The default storage here is
        // Transient, unlike the Persistent default of CreateReference and CreateConcept.
        return ProxyClient.Execute<IComplexCondition, ISessionObjects>(this, 
                                                      Meta.SessionObjects.CreateComplexConditionByIntersectionTypeAndConditionsAndIdAndStorageType, 
                                                      (byte)intersectionType, conditions, id, (byte)storageType);
    }

    /// <inheritdoc/>
    public IConcept CreateConcept(string name, string code = null, IConcept superConcept = null, string description = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
    {
        // superConcept is passed as an API object reference, not as an id; with the defaults, only
        // name is required.
        return ProxyClient.Execute<IConcept, ISessionObjects>(this, 
                                             Meta.SessionObjects.CreateConceptByNameAndCodeAndSuperConceptAndDescriptionAndIdAndStorageType, 
                                             name, code, superConcept, description, id, (byte)storageType);
    }

    /// <inheritdoc/>
    public IClassificationTree CreateClassificationTree(ClassificationTreeOptions options = ClassificationTreeOptions.Default)
    {
        // Builds the tree on the server, with the options flags sent as int.
        return ProxyClient.Execute<IClassificationTree, ISessionObjects>(this, Meta.SessionObjects.CreateClassificationTreeByOptions, (int)options);
    }

    /// <inheritdoc/>
    public IFormulaTree CreateFormulaTree(FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas)
    {
        // Same pattern as CreateClassificationTree; the default shows formulas.
        return ProxyClient.Execute<IFormulaTree, ISessionObjects>(this, Meta.SessionObjects.CreateFormulaTreeByOptions, (int)options);
    }

    /// <inheritdoc/>
    public IConceptClassificationTree CreateConceptClassificationTree(ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowNameAndDescription)
    {
        // Options sent as int; the default shows name and description.
        return ProxyClient.Execute<IConceptClassificationTree, ISessionObjects>(this, Meta.SessionObjects.CreateConceptClassificationTreeByOptions, (int)options);
    }

    /// <inheritdoc/>
    public IConceptPropertySourceTree CreateConceptPropertySourceTree(IEnumerable<IPropertyOwnerScope> scopes = null, ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.None, 
                                                          IEnumerable<IConcept> exceptConcepts = null, IEnumerable<PropertyType> allowedPropertyTypes = null)
    {
        // Each allowed property type is narrowed to ushort, then widened to int, into an array. A
        // null filter stays null through ?. instead of becoming an empty array.
        return ProxyClient.Execute<IConceptPropertySourceTree, ISessionObjects>(this, 
                                                               Meta.SessionObjects.CreateConceptPropertySourceTreeByScopesAndOptionsAndExceptConceptsAndAllowedPropertyTypes, 
                                                               scopes, (int)options, exceptConcepts, allowedPropertyTypes?.Select<PropertyType, int>(item => (ushort)item).ToArray());
    }

    /// <inheritdoc/>
    public ILinkableEndsTree CreateLinkableEndsTree(IEnumerable<IPropertyOwnerScope> scopes, LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.None, ISet<LinkEndMultiplicity> showMultiplicities = null)
    {
        // The multiplicity set is passed as is, and null is allowed by default.
        return ProxyClient.Execute<ILinkableEndsTree, ISessionObjects>(this, 
                                                      Meta.SessionObjects.CreateLinkableEndsTreeByScopesAndOptionsAndShowMultiplicities, 
                                                      scopes, (int)options, showMultiplicities);
    }

    /// <inheritdoc/>
    public IElementLinksTree CreateLinksTree(IEnumerable<IPropertyOwnerScope> scopes, IEnumerable<ILinkDefinitionEnd> linkDefinitionEnds = null, ElementLinksTreeOptions options = ElementLinksTreeOptions.None)
    {
        // linkDefinitionEnds may be null; options are sent as int.
        return ProxyClient.Execute<IElementLinksTree, ISessionObjects>(this, 
                                                      Meta.SessionObjects.CreateLinksTreeByScopesAndLinkDefinitionEndsAndOptions, 
                                                      scopes, linkDefinitionEnds, (int)options);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.2005")]
    public INamedPropertyOwnerScope CreateNamedPropertyOwnerScope(IEnumerable<IPropertyOwner> owners, string name = null)
    {
        // Built on the client through the NamedPropertyOwnerScope factory, which gets ProxyClient;
        // no meta descriptor of this object is involved.
        return NamedPropertyOwnerScope.CreateByOwners(ProxyClient, owners, name);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.2005")]
    public INamedPropertyOwnerScope CreateNamedPropertyOwnerScope(IPropertyOwnerScope scope, string name = null)
    {
        // Same local factory route as the owners overload, starting from an existing scope
        // instead.
        return NamedPropertyOwnerScope.CreateByScope(ProxyClient, scope, name);
    }

    /// <inheritdoc/>
    public ILinkDefClassificationTree CreateLinkDefClassificationTree(LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.None, ISet<LinkEndMultiplicity> showMultiplicities = null)
    {
        // Options sent as int and the multiplicity set passed unchanged, like
        // CreateLinkableEndsTree but without scopes.
        return ProxyClient.Execute<ILinkDefClassificationTree, ISessionObjects>(this, 
                                                               Meta.SessionObjects.CreateLinkDefClassificationTreeByOptionsAndShowMultiplicities, 
                                                               (int)options, showMultiplicities);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IMeasureClassificationTree CreateMeasureClassificationTree()
    {
        // No arguments; the tree is created on the server.
        return ProxyClient.Execute<IMeasureClassificationTree, ISessionObjects>(this, Meta.SessionObjects.CreateMeasureClassificationTree);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IMeasureEntity CreateMeasureEntity(string name, string code = null, string description = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
    {
        // Like CreateConcept but with no super-concept, and with the storage type as byte
        // defaulting to Persistent.
        return ProxyClient.Execute<IMeasureEntity, ISessionObjects>(this,
                                                   Meta.SessionObjects.CreateMeasureEntityByNameAndCodeAndDescriptionAndIdAndStorageType,
                                                   name, code, description, id, (byte)storageType);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IPropDefClassificationTree CreatePropDefClassificationTree(PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None, IEnumerable<PropertyType> allowedPropertyTypes = null)
    {
        // Uses the same ushort-to-int conversion of allowed property types as
        // CreateConceptPropertySourceTree, with null kept as null.
        return ProxyClient.Execute<IPropDefClassificationTree, ISessionObjects>(this, 
                                                               Meta.SessionObjects.CreatePropDefClassificationTreeByOptionsAndAllowedPropertyTypes, 
                                                               (int)options, allowedPropertyTypes?.Select<PropertyType, int>(item => (ushort)item).ToArray());
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IScopeClassificationTree CreateScopeClassificationTree(IEnumerable<IPropertyOwnerScope> scopes, ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements)
    {
        // The default option is ShowElements, unlike the Default used by CreateClassificationTree.
        return ProxyClient.Execute<IScopeClassificationTree, ISessionObjects>(this, 
                                                               Meta.SessionObjects.CreateScopeClassificationTreeByScopesAndOptions, 
                                                               scopes, (int)options);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IScopeTree CreateScopeTree(ScopeTreeKind kind, ILinkDefinitionEnd linkDefinitionEnd = null, ScopeTreeOptions options = ScopeTreeOptions.Default)
    {
        // kind and options are sent as ints; linkDefinitionEnd is optional.
        return ProxyClient.Execute<IScopeTree, ISessionObjects>(this, 
                                                               Meta.SessionObjects.CreateScopeTreeByKindAndLinkDefinitionEndAndOptions, 
                                                               (int)kind, linkDefinitionEnd, (int)options);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public ISecurityTree CreateSecurityTree()
    {
        // Server-built tree with no arguments.
        return ProxyClient.Execute<ISecurityTree, ISessionObjects>(this, Meta.SessionObjects.CreateSecurityTree);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IEventLogTree CreateEventLogTree()
    {
        // Server-built tree with no arguments.
        return ProxyClient.Execute<IEventLogTree, ISessionObjects>(this, Meta.SessionObjects.CreateEventLogTree);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public ISimpleCondition CreateSimpleCondition(IContract contract, IPropertyDefinition definition, int operation, IPropertyValueData data, ILinkDefinitionEnd linkDefinitionEnd = null, int options = 0, Guid? id = null, 
                                                  ObjectStorageType storageType = ObjectStorageType.Transient)
    {
        // The value data is serialized by PropertyValue.GetApiPropValueDataSerialize before
        // sending. operation and options go through as raw ints, and storage defaults to
        // Transient.
        return ProxyClient.Execute<ISimpleCondition, ISessionObjects>(this, 
                                                     Meta.SessionObjects.CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType, 
                                                     contract, definition, operation, PropertyValue.GetApiPropValueDataSerialize(data), linkDefinitionEnd, options, id, (byte)storageType);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public ISimpleCondition CreateSimpleCondition(ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, IPropertyValueData data, int options = 0, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Transient)
    {
        // Same as the contract overload, but the target is described by one qualifier in place of
        // contract, definition and link end.
        return ProxyClient.Execute<ISimpleCondition, ISessionObjects>(this, 
                                                     Meta.SessionObjects.CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType, 
                                                     searchConditionTargetQualifier, operation, PropertyValue.GetApiPropValueDataSerialize(data), options, id, (byte)storageType);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public ITransaction StartTransaction()
    {
        // The server creates and returns the transaction; nothing about it is held in this object.
        return ProxyClient.Execute<ITransaction, ISessionObjects>(this, Meta.SessionObjects.StartTransaction);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public ITransaction GetActiveTransaction()
    {
        // Whatever the server reports as active is returned without a local check.
        return ProxyClient.Execute<ITransaction, ISessionObjects>(this, Meta.SessionObjects.GetActiveTransaction);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IReadOnlyList<IScopeTree> GetScopeTrees(ScopeTreeOptions options)
    {
        // Options sent as int; the result is a read-only list.
        return ProxyClient.GetReadOnlyCollection<IScopeTree, ISessionObjects>(this, Meta.SessionObjects.GetScopeTreesByOptions, (int)options);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IWideOperation CreateWideOperation()
    {
        // Created locally with ProxyClient; this method makes no server call.
        return new WideOperation(ProxyClient);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IReadOnlyList<UserFromSqlData> GetSqlLogins()
    {
        // Returns data structs rather than API objects, in a read-only list.
        return ProxyClient.GetReadOnlyCollection<UserFromSqlData, ISessionObjects>(this, Meta.SessionObjects.GetSqlLogins);
    }

    [FeatureVersion(ProductFeature.International, "24.0.0.3000")]
    public string SplitTcsLocation(string location)
    {
        // Delegates to a dedicated ProxyClient helper, passing this object, instead of the generic
        // Execute path.
        return ProxyClient.SplitTcsLocation(this, location);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IReadOnlyDictionary<IPropertyOwner, IReadOnlyDictionary<IPropertyQualifier, IPropertyValue>> GetPropertyValues(IEnumerable<IPropertyOwner> propertyOwners, IEnumerable<IPropertyQualifier> propertyQualifiers)
    {
        // Delegates to ProxyClient. The result maps each owner to its values keyed by qualifier.
        return ProxyClient.GetPropertyValues(this, propertyOwners, propertyQualifiers);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public bool CheckSimilarName(IPropertyOwner propertyOwner, string name)
    {
        // Sent to the server with the owner and the candidate name; the bool answer is returned
        // unchanged.
        return ProxyClient.Execute<bool, ISessionObjects>(this, Meta.SessionObjects.CheckSimilarNameByPropertyOwnerAndName, propertyOwner, name);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public void PrepareSubscribe()
    {
        // Forwards to ProxyClient without passing this object or a meta descriptor;
        // CompleteSubscribe does the same.
        ProxyClient.PrepareSubscribe();
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public void CompleteSubscribe()
    {
        // Forwards to ProxyClient like PrepareSubscribe.
        ProxyClient.CompleteSubscribe();
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IApiReadOnlyCollection<T> ToCollectionFromEnumerable<T>(IEnumerable<T> enumerable) where T : class, IApiObject
    {
        // Uses ExecuteCollection, so the caller gets an API collection rather than the plain
        // read-only list other batch calls return.
        return ProxyClient.ExecuteCollection<T, ISessionObjects>(this, Meta.SessionObjects.ToCollectionFromEnumerableWithTypesTByEnumerable, enumerable);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public ICompatibilityConditionForElement CreateCompatibilityCondition(ILinkDefinitionEnd linkDefinitionEnd, IElement element)
    {
        // The element overload; the result type differs from the link-end-only overload below.
        return ProxyClient.Execute<ICompatibilityConditionForElement, ISessionObjects>(this, Meta.SessionObjects.CreateCompatibilityConditionByLinkDefinitionEndAndElement, linkDefinitionEnd, element);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public ICompatibilityConditionForPropValue CreateCompatibilityCondition(ILinkDefinitionEnd linkDefinitionEnd)
    {
        // With no element, the server returns a condition meant for property values.
        return ProxyClient.Execute<ICompatibilityConditionForPropValue, ISessionObjects>(this, Meta.SessionObjects.CreateCompatibilityConditionByLinkDefinitionEnd, linkDefinitionEnd);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public IRestrictedList CreateRestrictedList(string name, string code = null)
    {
        // code is optional and sent as null when omitted.
        return ProxyClient.Execute<IRestrictedList, ISessionObjects>(this, Meta.SessionObjects.CreateRestrictedListByNameAndCode, name, code);
    }

    [FeatureVersion(ProductFeature.TCS, "24.0.0.3000")]
    public string ExportMeasurementsToXml()
    {
        // The XML is built on the server and returned as a single string.
        return ProxyClient.Execute<string, ISessionObjects>(this, Meta.SessionObjects.ExportMeasurementsToXml);
    }

    /// <inheritdoc/>
    [RestrictedOperation]
    protected override bool SetValue(byte index, object value)
    {
        // The base class gets the first chance; only indexes it does not claim are matched here.
        if (base.SetValue(index, value))
        {
            return true;
        }
        // Each Match tests the index against one descriptor, and the value is cast to that
        // property's interface. A wrong type throws InvalidCastException, while a null value is
        // stored and clears the slot.
        if (Meta.SessionObjects.PropDefCatalog.Match(index))
        {
            _propDefCatalog = (IPropDefCatalog)value;
            return true;
        }

        if (Meta.SessionObjects.LinkDefCatalog.Match(index))
        {
            _linkDefCatalog = (ILinkDefCatalog)value;
            return true;
        }

        if (Meta.SessionObjects.FormulaCatalog.Match(index))
        {
            _formulaCatalog = (IFormulaCatalog)value;
            return true;
        }

        if (Meta.SessionObjects.EventLogRoot.Match(index))
        {
            _eventLogRoot = (IEventLogRoot)value;
            return true;
        }

        if (Meta.SessionObjects.FullMetaInformation.Match(index))
        {
            _fullMetaInformation = (IFullMetaInformation)value;
            return true;
        }

        if (Meta.SessionObjects.TicketsManager.Match(index))
        {
            _ticketsManager = (ITicketsManager)value;
            return true;
        }

        if (Meta.SessionObjects.NotificationSystem.Match(index))
        {
            _notificationSystem = (INotificationSystem)value;
            return true;
        }

        // No descriptor matched, so false reports the index as unhandled. The collection
        // descriptors are never matched in this method.
        return false;
    }
}
