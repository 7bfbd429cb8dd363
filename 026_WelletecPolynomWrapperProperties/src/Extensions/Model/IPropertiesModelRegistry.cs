/*
 * Declares the central registry of the properties model. It is a disposable hub that exposes the
 * common, measurements, security and storage registries, one package registry per area of the
 * properties model, a queries system, filters and session state. Beyond navigation it carries
 * operations for finding, creating and caching property values, loading objects and role ends,
 * freezing and deploying updates, and registering modified objects and creation initializers.
 * IWrappersData, declared alongside, bundles mutable shared state: a transaction manager, caches
 * with lock objects beside them, filter and full-text settings and a protection callback.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model {
    public interface IPropertiesModelRegistry : Wrapper.Common.Extensions.Model.IModelRegistry, System.IDisposable {
        /// <summary>
        /// IApplicabilityPackageRegistry has a ModelObjectsFactory of a different type, so a class
        /// implementing both interfaces needs an explicit implementation for at least one of the
        /// two.
        /// </summary>
        IPropertiesModelFactory ModelObjectsFactory { get; }
        /// <summary>
        /// Read-only int with no range stated in the contract; the type does not exclude zero or
        /// negative values.
        /// </summary>
        int SearchSplitSize { get; }
        Wrapper.Common.Extensions.Model.ICommonModelRegistry CommonModelRegistry { get; }
        Wrapper.Measurements.Extensions.Model.IMeasurementsModelRegistry MeasurementsModelRegistry { get; }
        Wrapper.Security.Extensions.Model.ISecurityModelRegistry SecurityModelRegistry { get; }
        Wrapper.Storage.Extensions.Model.IStorageModelRegistry StorageModelRegistry { get; }
        Wrapper.Properties.Extensions.Model.Concepts.IConceptsPackageRegistry ConceptsPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Contracts.IContractsPackageRegistry ContractsPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinitionsPackageRegistry PropertyDefinitionsPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Ownership.IOwnershipPackageRegistry OwnershipPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Formulas.IFormulasPackageRegistry FormulasPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Mdm.IMdmPackageRegistry MdmPackageRegistry { get; }
        IWrappersData WrappersData { get; }
        Wrapper.Properties.Extensions.Model.Catalogization.ICatalogizationPackageRegistry CatalogizationPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.StandardReferences.IStandardReferencesPackageRegistry StandardReferencesPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Links.ILinksPackageRegistry LinksPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Scopes.IScopesPackageRegistry ScopesPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Documents.IDocumentsPackageRegistry DocumentsPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Search.ISearchPackageRegistry SearchPackageRegistry { get; }
        /// <summary>
        /// Named ApplicablePackageRegistry, though it returns IApplicabilityPackageRegistry; this
        /// is the route from the main registry to the applicability lookups declared there.
        /// </summary>
        Wrapper.Properties.Extensions.Model.Applicability.IApplicabilityPackageRegistry ApplicablePackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Definitions.IDefinitionsPackageRegistry DefinitionsPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.ClassIds.IClassIdsPackageRegistry ClassIdsPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointPackageRegistry ViewpointPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactoriesPackageRegistry ElementFactoriesPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.SerialNumbersPackage.ISerialNumbersPackageRegistry SerialNumbersPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Favorites.IFavoritesPackageRegistry FavoritesPackageRegistry { get; }
        IPropertiesModelQueriesSystem QueriesSystem { get; }
        Wrapper.Properties.Extensions.Model.RestrictedLists.IRestrictedListPackageRegistry RestrictedListPackageRegistry { get; }
        Wrapper.Properties.Extensions.Model.Filters.IMainObjectsFilter MainObjectsFilter { get; }
        Wrapper.Security.Extensions.Model.IExternalAuthorizationModelRegistry ExternalAuthorizationModelRegistry { get; }
        Wrapper.Properties.Extensions.Model.Definitions.IDefinitionsSecurity DefinitionsSecurity { get; }
        /// <summary>
        /// Keyed by one CoreObjectIdentifier; each entry is a list of identifiers.
        /// </summary>
        Welletec.Polynom.Common.Cache.ObjectCache<Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.IList<Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier>> ScopeCache { get; }
        /// <summary>
        /// These flags and SessionId are read-only here; nothing in this contract lets a caller set
        /// them.
        /// </summary>
        bool IsExclusiveMode { get; }
        bool IsImporter { get; }
        bool IsActive { get; }
        int SessionId { get; }
        /// <summary>
        /// Handlers are attached with += and detached with -=; with an ordinary event
        /// implementation, an attached handler keeps its target reachable through the registry
        /// until it is removed.
        /// </summary>
        event Welletec.Polynom.Engine.Concurrency.Session.SessionStateChangeHandler SessionStateChange;
        event Welletec.Polynom.Engine.Concurrency.Interfaces.RefreshHandler RefreshEvent;
        /// <summary>
        /// The predicate equalityFunc takes an IPropertyValue and returns bool; the ids, storage
        /// type, int hash and firstOnly are plain values. The result is an IEnumerable, so a caller
        /// cannot rely on a count or on enumerating it twice without materializing it first.
        /// </summary>
        System.Collections.Generic.IEnumerable<Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue> GetPropValues(System.Collections.Generic.List<int> propValueIds, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType, int hash, System.Func<Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue, bool> equalityFunc, Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition, bool firstOnly);
        /// <summary>
        /// Takes the same parameters as FindConceptPropValues, in a different order: here proxy
        /// comes before operation and options, there it comes after them. Since operation and
        /// options are both int, swapping the two arguments still compiles.
        /// </summary>
        System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<Wrapper.Properties.Extensions.Model.Ownership.IContractPropValue>> GetFetchedConceptPropValues(Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy proxy, int operation, int options, System.Collections.Generic.ISet<Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier> conceptPropertySourceIds);
        /// <summary>
        /// Returns void, so its effect can show up only through later reads from the registry.
        /// </summary>
        void FetchPropertyDefinitionsByPropertySources(System.Collections.Generic.IEnumerable<Wrapper.Properties.Extensions.Model.Search.IPropertySource> propertySources);
        /// <summary>
        /// Yields a sequence of IList batches of IContractPropValue; conceptPropertySourceIds is an
        /// ISet, so it cannot carry duplicate identifiers.
        /// </summary>
        System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<Wrapper.Properties.Extensions.Model.Ownership.IContractPropValue>> FindConceptPropValues(Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType, int operation, int options, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy proxy, System.Collections.Generic.ISet<Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier> conceptPropertySourceIds);
        /// <summary>
        /// Accepts the same IUniqueConceptPropertyValue type that GetUniqueConceptPropertyValue
        /// returns.
        /// </summary>
        void RegisterInCache(Wrapper.Properties.Extensions.Model.Ownership.IUniqueConceptPropertyValue uniqueConceptPropertyValue);
        /// <summary>
        /// Takes the same definition, storage type and proxy as the concept lookups, but returns a
        /// single IPropertyValue instead of a sequence.
        /// </summary>
        Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue EnsurePropValue(Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy proxy);
        /// <summary>
        /// force defaults to false; C# compiles optional defaults into each call site, so a changed
        /// default reaches callers only when they are rebuilt.
        /// </summary>
        void RegisterAutoModifiedObject(Wrapper.Common.Extensions.Model.IModelObject propertyValueOwner, bool force = false);
        /// <summary>
        /// Unlike RegisterAutoModifiedObject, it takes a second object, typed IModelObject though
        /// named propDef, and has no force option.
        /// </summary>
        void RegisterManualModifiedObject(Wrapper.Common.Extensions.Model.IModelObject propertyValueOwner, Wrapper.Common.Extensions.Model.IModelObject propDef);
        /// <summary>
        /// CheckPropValueExists and GetPropValue take the same key shape, a definition, an int and
        /// a Guid; the Guid is named bigHash here and signature there.
        /// </summary>
        bool CheckPropValueExists(Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition, int hash, System.Guid bigHash);
        /// <summary>
        /// The contract does not state whether a miss returns null.
        /// </summary>
        Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue GetPropValue(Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition, int hash, System.Guid signature);
        System.Collections.Generic.IEnumerable<Wrapper.Properties.Extensions.Model.Concepts.ContractRealizerItem> GetAllContractRealizers(Wrapper.Properties.Extensions.Model.Contracts.IContract contract);
        /// <summary>
        /// loadType defaults to the enum value cast from 1, while FetchRoleObjects defaults to the
        /// one cast from 2; both defaults are fixed in callers at compile time.
        /// </summary>
        System.Collections.Generic.IEnumerable<Wrapper.Common.Extensions.Model.IModelObject> GetObjects(System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier> coreObjectIdentifiers, Welletec.Polynom.Engine.DataLayer.DataObjectLoadType loadType = (Welletec.Polynom.Engine.DataLayer.DataObjectLoadType)1);
        Wrapper.Properties.Extensions.Model.Ownership.IUniqueConceptPropertyValue GetUniqueConceptPropertyValue(Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier conceptPropertySourceId, int hash, System.Guid signature, Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue tablePropertyValue);
        /// <summary>
        /// Takes exactly the parameters of GetUniqueConceptPropertyValue and returns a Guid, which
        /// is the key type of UniqueConceptPropValueDictionary in IWrappersData.
        /// </summary>
        System.Guid CalculateUniqueConceptPropertyValueHash(Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier conceptPropertySourceId, int hash, System.Guid signature, Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue tablePropertyValue);
        void FetchRoleObjects(System.Collections.Generic.IEnumerable<Wrapper.Common.Extensions.Model.IModelObject> modelObjects, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole targetRole, Welletec.Polynom.Engine.DataLayer.DataObjectLoadType loadType = (Welletec.Polynom.Engine.DataLayer.DataObjectLoadType)2);
        /// <summary>
        /// Takes one object and one role and returns nothing, unlike FetchRoleObjects, which takes
        /// a sequence of objects.
        /// </summary>
        void LazyFetchOneEndRole(Wrapper.Common.Extensions.Model.IModelObject modelObject, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole oneEndRole);
        /// <summary>
        /// T must be a reference type implementing IModelObject; the caller names the element type
        /// of the returned sequence.
        /// </summary>
        System.Collections.Generic.IEnumerable<T> GetLazyObjects<T>(Wrapper.Common.Extensions.Model.IModelObject modelObject, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole targetRole) where T : class ,Wrapper.Common.Extensions.Model.IModelObject;
        /// <summary>
        /// Declared as a pair with no token or count, so nothing in the signatures ties an
        /// UnfreezeUpdate call to a particular FreezeUpdate; callers must keep the calls matched.
        /// </summary>
        void FreezeUpdate();
        void UnfreezeUpdate();
        Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier GetMemberReference(Wrapper.Common.Extensions.Model.IModelObject modelObject, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole role);
        void UpdateObjectSpace();
        void Deploy();
        void MakePermanent(Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass runTimeClass);
        /// <summary>
        /// Keyed by an int typeId, not by a runtime class object as MakePermanent is.
        /// </summary>
        Welletec.Polynom.Engine.Concurrency.Package.Right GetDefaultRightForClass(int typeId);
        Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery GetDefaultSearchQuery(Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition propertyDefinition);
        int GetAllNodeElementsCount();
        /// <summary>
        /// Returns the same type as IWrappersData.CheckProtectionCallback, which is settable there.
        /// </summary>
        Wrapper.Common.Extensions.Model.ICheckProtectionCallback GetCheckProtectionCallback();
        /// <summary>
        /// Keyed only by a string; the contract states no rule for null or empty names.
        /// </summary>
        Wrapper.Properties.Extensions.Model.Formulas.Evaluator.IEvaluator GetOrCreateEvaluator(string name);
        void CleanUnusedPropValues();
        /// <summary>
        /// Create takes no arguments; Get takes an IAdditionalUserOptions from the security layer
        /// and returns the restricted-list options type.
        /// </summary>
        Wrapper.Properties.Extensions.Model.Security.IRestrictedListUserOptions CreateRestrictedListUserOptions();
        Wrapper.Properties.Extensions.Model.Security.IRestrictedListUserOptions GetRestrictedListUserOptions(Wrapper.Security.Extensions.Model.IAdditionalUserOptions restrictedListUserOptions);
        /// <summary>
        /// Read-only here; IWrappersData.IgnoreFilters is a settable bool with a similar name, but
        /// this contract does not link the two.
        /// </summary>
        bool IsFiltrationIgnored { get; }
        /// <summary>
        /// Registering an initializer and initializing an object are separate calls, and the
        /// contract offers no way to remove an initializer once it is registered.
        /// </summary>
        void RegisterExternalAfterCreationInitializer(Wrapper.Common.Extensions.Model.IExternalAfterCreationInitializer initializer);
        void InitializeObjectAfterCreation(Wrapper.Common.Extensions.Model.IModelObject modelObject);
        /// <summary>
        /// Both table-row queries take a List of owners and differ only in name, ByContract versus
        /// Directly; the IEnumerable return type allows rows to be yielded lazily.
        /// </summary>
        System.Collections.Generic.IEnumerable<Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyRow> GetTablePropertyRowsAssignedByContractForPropertyOwners(System.Collections.Generic.List<Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner> owners);
        System.Collections.Generic.IEnumerable<Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyRow> GetTablePropertyRowsAssignedDirectlyForPropertyOwners(System.Collections.Generic.List<Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner> owners);
        /// <summary>
        /// Checks by a string name alone, with no definition type or scope argument.
        /// </summary>
        bool IsPropertyDefinitionWithNameExists(string name); 
    }

    /// <summary>
    /// Disposable holder of the state reached through IPropertiesModelRegistry.WrappersData; five
    /// of its nine members are settable, so any holder of the interface can replace them.
    /// </summary>
    public interface IWrappersData : System.IDisposable {
        Transactions.TransactionManager TransactionManager { get; set; }
        /// <summary>
        /// Exposed as a plain object beside BuildInConcepts, so it can serve as a lock target; the
        /// contract itself does not bind it to that cache.
        /// </summary>
        object BuiltInConceptsLocker { get; }
        Welletec.Polynom.Common.Cache.ObjectCache<int, object> BuildInConcepts { get; }
        object UniqueConceptPropValueLocker { get; }
        /// <summary>
        /// A Dictionary from Guid to lists of int ids, with a lock object beside it;
        /// System.Collections.Generic.Dictionary does not support concurrent writers, so any shared
        /// writes need outside synchronization.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<int>> UniqueConceptPropValueDictionary { get; }
        /// <summary>
        /// A settable bool kept next to the dictionary; nothing in the contract updates it when the
        /// dictionary changes.
        /// </summary>
        bool CachedUniqueConceptPropValueDictionary { get; set; }

        bool IgnoreFilters { get; set; }
        /// <summary>
        /// Typed as object, so users must cast it, and a wrong type fails only at run time.
        /// </summary>
        object FullTextManager { get; set; }
        Wrapper.Common.Extensions.Model.ICheckProtectionCallback CheckProtectionCallback { get; set; }
    }
}
