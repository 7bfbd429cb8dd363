/*
 * Acts as the registry for the properties model. It holds the package and model registries it is
 * given and builds property values, contract property values and table rows from the raw data
 * objects of the core object manager. Lookups generally look first at objects already loaded in
 * memory and then query the database, unless the storage is transient or the object space is in
 * exclusive mode. A map from property definition type to the runtime class of its value data is
 * filled in the constructor and used by nearly every lookup and creation. Long results are handed
 * back lazily in windows of SearchSplitSize items. A cache of unique concept property values keyed
 * by a computed Guid is shared through the object space's wrappers data and guarded by that data's
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Filters;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using IRestrictedListUserOptions = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security.IRestrictedListUserOptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model
{
    /// <summary>
    ///     Реестр объектов, относящихся к пакету "Свойства".
    /// </summary>
    public class PropertiesModelRegistry : ModelRegistry, IPropertiesModelRegistry
    {
        /// <summary>
        ///     Фабрика вычислителей формул.
        /// </summary>
        private readonly EvaluatorFactory _evaluatorFactory;

        /// <summary>
        ///     Словарь свойств, по типам определений свойств.
        /// </summary>
        private readonly Dictionary<PropertyDefinitionType, IRunTimeClass> _propValueByDefinitionType =
            new Dictionary<PropertyDefinitionType, IRunTimeClass>();

        /// <summary>
        ///     Список внешних инициализаторов объектов после создания.
        /// </summary>
        private readonly List<IExternalAfterCreationInitializer> _initializers =
            new List<IExternalAfterCreationInitializer>();

        /// <summary>
        ///     Размер поискового "окна" для обработки результатов поисков.
        /// </summary>
        public int SearchSplitSize { get; } = 50;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesModelRegistry"/> class.
        /// </summary>
        /// <param name="modelObjectsFactory">Фабрика объектов модели.</param>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="commonModelRegistry">Реестр модели "Общие объекты ядра системы".</param>
        /// <param name="measurementsModelRegistry">Реестр моедли "Единицы измерения".</param>
        /// <param name="securityModelRegistry">Реестр модели "Права доступа".</param>
        /// <param name="storageModelRegistry">Реестр модели "Хранилище".</param>
        /// <param name="conceptsPackageRegistry">Реестр, относяциийся к пакету "Концепты"</param>
        /// <param name="contractsPackageRegistry">Реестр, относяциийся к пакету "Контракты"</param>
        /// <param name="propertyDefinitionsPackageRegistry">Реестр, относяциийся к пакету "Определения свойств"</param>
        /// <param name="ownershipPackageRegistry">Реестр, относяциийся к пакету "Присвоение"</param>
        /// <param name="formulasPackageRegistry">Реестр, относяциийся к пакету "Формулы"</param>
        /// <param name="catalogizationPackageRegistry">Реестр, относяциийся к пакету "Унификация"</param>
        /// <param name="applicablePackageRegistry">Реестр, относяциийся к пакету "Применяемость"</param>
        /// <param name="mdmPackageRegistry">Реестр, относяциийся к пакету "MDM"</param>
        /// <param name="standardReferencesPackageRegistry">Реестр, относяциийся к пакету "Ссылки на НД"</param>
        /// <param name="linksPackageRegistry">Реестр, относяциийся к пакету "Ссылки"</param>
        /// <param name="scopesPackageRegistry">Реестр, относяциийся к пакету "Области видимости"</param>
        /// <param name="documentsPackageRegistry">Реестр, относяциийся к пакету "Документы"</param>
        /// <param name="searchPackageRegistry">Реестр, относяциийся к пакету "Поиск"</param>
        /// <param name="definitionsPackageRegistry">Реестр, относяциийся к пакету "Определения"</param>
        /// <param name="classIdsPackageRegistry">Реестр, относяциийся к пакету "ИД типов объектов"</param>
        /// <param name="viewpointPackageRegistry">Реестр, относяциийся к пакету "Основы аналитики"</param>
        /// <param name="elementFactoriesPackageRegistry">Реестр, относяциийся к пакету "Фабрика элементов"</param>
        /// <param name="serialNumbersPackageRegistry">Реестр, относяциийся к пакету "Серийные номера"</param>
        /// <param name="favoritesPackageRegistry">Реестр, относяциийся к пакету "Избранное"</param>
        /// <param name="restrictedListPackageRegistry">Реестр, относяциийся к пакету "Закрытые показатели"</param>
        /// <param name="externalAuthorizationModelRegistry">Реестр модели "Внешняя авторизация".</param>
        /// <param name="queriesSystem">Система запросов.</param>
        /// <param name="mainObjectsFilter">Фильтр основных объектов.</param>
        public PropertiesModelRegistry(IPropertiesModelFactory modelObjectsFactory, ICoreObjectManager objectManager,
            ICommonModelRegistry commonModelRegistry, IMeasurementsModelRegistry measurementsModelRegistry,
            ISecurityModelRegistry securityModelRegistry, IStorageModelRegistry storageModelRegistry,
            IConceptsPackageRegistry conceptsPackageRegistry, IContractsPackageRegistry contractsPackageRegistry,
            IPropertyDefinitionsPackageRegistry propertyDefinitionsPackageRegistry,
            IOwnershipPackageRegistry ownershipPackageRegistry, IFormulasPackageRegistry formulasPackageRegistry,
            ICatalogizationPackageRegistry catalogizationPackageRegistry,
            IApplicabilityPackageRegistry applicablePackageRegistry, IMdmPackageRegistry mdmPackageRegistry,
            IStandardReferencesPackageRegistry standardReferencesPackageRegistry,
            ILinksPackageRegistry linksPackageRegistry, IScopesPackageRegistry scopesPackageRegistry,
            IDocumentsPackageRegistry documentsPackageRegistry, ISearchPackageRegistry searchPackageRegistry,
            IDefinitionsPackageRegistry definitionsPackageRegistry, IClassIdsPackageRegistry classIdsPackageRegistry,
            IViewpointPackageRegistry viewpointPackageRegistry,
            IElementFactoriesPackageRegistry elementFactoriesPackageRegistry,
            ISerialNumbersPackageRegistry serialNumbersPackageRegistry, IFavoritesPackageRegistry favoritesPackageRegistry,
            IRestrictedListPackageRegistry restrictedListPackageRegistry, IExternalAuthorizationModelRegistry externalAuthorizationModelRegistry,
            IPropertiesModelQueriesSystem queriesSystem, IMainObjectsFilter mainObjectsFilter)
            : base(modelObjectsFactory, objectManager)
        {
            // Every registry property is get-only, so the constructor is the only place these can
            // be set; all of them are plain copies of the arguments, with no null checks.
            LinksPackageRegistry = linksPackageRegistry;
            ScopesPackageRegistry = scopesPackageRegistry;
            DocumentsPackageRegistry = documentsPackageRegistry;
            SearchPackageRegistry = searchPackageRegistry;
            DefinitionsPackageRegistry = definitionsPackageRegistry;
            ClassIdsPackageRegistry = classIdsPackageRegistry;
            ViewpointPackageRegistry = viewpointPackageRegistry;
            ElementFactoriesPackageRegistry = elementFactoriesPackageRegistry;
            ModelObjectsFactory = modelObjectsFactory;
            CommonModelRegistry = commonModelRegistry;
            MeasurementsModelRegistry = measurementsModelRegistry;
            SecurityModelRegistry = securityModelRegistry;
            StorageModelRegistry = storageModelRegistry;
            ConceptsPackageRegistry = conceptsPackageRegistry;
            ContractsPackageRegistry = contractsPackageRegistry;
            PropertyDefinitionsPackageRegistry = propertyDefinitionsPackageRegistry;
            OwnershipPackageRegistry = ownershipPackageRegistry;
            FormulasPackageRegistry = formulasPackageRegistry;
            CatalogizationPackageRegistry = catalogizationPackageRegistry;
            ApplicablePackageRegistry = applicablePackageRegistry;
            MdmPackageRegistry = mdmPackageRegistry;
            StandardReferencesPackageRegistry = standardReferencesPackageRegistry;
            SerialNumbersPackageRegistry = serialNumbersPackageRegistry;
            FavoritesPackageRegistry = favoritesPackageRegistry;
            RestrictedListPackageRegistry = restrictedListPackageRegistry;
            QueriesSystem = queriesSystem;
            MainObjectsFilter = mainObjectsFilter;
            ExternalAuthorizationModelRegistry = externalAuthorizationModelRegistry;

            // The evaluator factory is handed this registry while it is still being built; it is
            // created after all the registry properties are assigned, so they are already set if
            // it reads them.
            _evaluatorFactory = new EvaluatorFactory(this);

            // Must run in the constructor because GetPropValues, GetFetchedConceptPropValues,
            // InnerFindEqualPropValue, CreatePropertyValue and GetDefaultSearchQuery all index
            // this map by definition type; a type absent from it makes those calls throw
            // KeyNotFoundException.
            FillPropValueByDefinitionTypeDictionary();
        }

        /// <inheritdoc/>
        public bool IsFiltrationIgnored => WrappersDataEx.EnsureWrappersData(_objectManager, this)?.IgnoreFilters ?? true;

        /// <inheritdoc/>
        public IPropertiesModelFactory ModelObjectsFactory { get; }

        /// <inheritdoc/>
        public ICommonModelRegistry CommonModelRegistry { get; }

        /// <inheritdoc/>
        public IMeasurementsModelRegistry MeasurementsModelRegistry { get; }

        /// <inheritdoc/>
        public ISecurityModelRegistry SecurityModelRegistry { get; }

        /// <inheritdoc/>
        public IStorageModelRegistry StorageModelRegistry { get; }

        /// <inheritdoc/>
        public IExternalAuthorizationModelRegistry ExternalAuthorizationModelRegistry { get; }

        /// <inheritdoc/>
        public IConceptsPackageRegistry ConceptsPackageRegistry { get; }

        /// <inheritdoc/>
        public IContractsPackageRegistry ContractsPackageRegistry { get; }

        /// <inheritdoc/>
        public IPropertyDefinitionsPackageRegistry PropertyDefinitionsPackageRegistry { get; }

        /// <inheritdoc/>
        public IOwnershipPackageRegistry OwnershipPackageRegistry { get; }

        /// <inheritdoc/>
        public IFormulasPackageRegistry FormulasPackageRegistry { get; }

        /// <inheritdoc/>
        public IMdmPackageRegistry MdmPackageRegistry { get; }

        /// <inheritdoc/>
        public IWrappersData WrappersData => WrappersDataEx.EnsureWrappersData(_objectManager.ObjectSpace(), this);

        /// <inheritdoc/>
        public ICatalogizationPackageRegistry CatalogizationPackageRegistry { get; }

        /// <inheritdoc/>
        public IStandardReferencesPackageRegistry StandardReferencesPackageRegistry { get; }

        /// <inheritdoc/>
        public ILinksPackageRegistry LinksPackageRegistry { get; }

        /// <inheritdoc/>
        public IScopesPackageRegistry ScopesPackageRegistry { get; }

        /// <inheritdoc/>
        public IDocumentsPackageRegistry DocumentsPackageRegistry { get; }

        /// <inheritdoc/>
        public ISearchPackageRegistry SearchPackageRegistry { get; }

        /// <inheritdoc/>
        public IDefinitionsPackageRegistry DefinitionsPackageRegistry { get; }

        /// <inheritdoc/>
        public IClassIdsPackageRegistry ClassIdsPackageRegistry { get; }

        /// <inheritdoc/>
        public IViewpointPackageRegistry ViewpointPackageRegistry { get; }

        /// <inheritdoc/>
        public IElementFactoriesPackageRegistry ElementFactoriesPackageRegistry { get; }

        /// <inheritdoc/>
        public ISerialNumbersPackageRegistry SerialNumbersPackageRegistry { get; }

        /// <inheritdoc/>
        public IFavoritesPackageRegistry FavoritesPackageRegistry { get; }

        /// <inheritdoc/>
        public IPropertiesModelQueriesSystem QueriesSystem { get; }

        /// <inheritdoc/>
        public IRestrictedListPackageRegistry RestrictedListPackageRegistry { get; }

        /// <inheritdoc/>
        public IMainObjectsFilter MainObjectsFilter { get; }

        /// <inheritdoc/>
        public IDefinitionsSecurity DefinitionsSecurity => DefinitionsPackageRegistry.ModelObjectsFactory
            .CreateDefinitionsSecurity(_objectManager.Instance<DefinitionsSecurityData>());

        /// <inheritdoc/>
        public ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> ScopeCache =>
            ((FullTextManager)WrappersDataEx.EnsureWrappersData(_objectManager, this).FullTextManager).ScopeCache;

        /// <inheritdoc/>
        public IApplicabilityPackageRegistry ApplicablePackageRegistry { get; }

        /// <inheritdoc/>
        [SuppressMessage("ReSharper", "CognitiveComplexity")]
        public IEnumerable<IPropertyValue> GetPropValues(List<int> propValueIds, CoreObjectStorageType storageType,
            int hash, Func<IPropertyValue, bool> equalityFunc, IPropertyDefinition propertyDefinition,
            bool firstOnly)
        {
            // The storage type drives two decisions below: which in-memory objects are kept, and
            // whether the database stage is skipped.
            bool transient = storageType == CoreObjectStorageType.Transient;

            List<IPropertyValue> result = new List<IPropertyValue>();

            PropertyDefinitionType type = propertyDefinition.Type;
            // The dictionary indexer throws KeyNotFoundException for a definition type not
            // registered in FillPropValueByDefinitionTypeDictionary.
            IRunTimeClass runTimeClass = _propValueByDefinitionType[type];

            // A null id list skips the in-memory stage entirely; the database stage may still run.
            if (propValueIds != null)
            {
                // Candidates are loaded lightweight and kept only if their transient flag matches
                // the request: a transient search keeps only transient objects, any other keeps
                // only non-transient ones. The filters then check the value type, hash, definition
                // (compared by reference, not by identifier) and, last, the caller's equality
                // function, so the costlier comparison runs only on objects that passed the cheap
                // checks.
                foreach (IPropertyValue prop in from t in _objectManager.GetObjects(runTimeClass, propValueIds, storageType, DataObjectLoadType.Lightweight).OfType<PropValueData>()
                                                where transient ? t.IsTransient : !t.IsTransient
                                                select (IPropertyValue)ModelObjectsFactory.Create(t) into t
                                                where type == t.GetPropertyValueType()
                                                where t.Hash == hash && ReferenceEquals(t.Definition, propertyDefinition) && equalityFunc(t)
                                                select t)
                {
                    result.Add(prop);
                    // With firstOnly the first in-memory match returns at once as a one-element
                    // list, and the database is never queried.
                    if (firstOnly)
                    {
                        return result;
                    }
                }
            }

            // In exclusive mode, or for transient storage, only the in-memory result is returned,
            // which may be empty.
            if (transient || IsExclusiveMode)
            {
                return result; // no need to search in the database
            }

            // The database stage filters on the classifier table by Hash and by the definition's
            // identifier, and then applies the same equality function. Unlike the in-memory stage,
            // it does not check storage type.
            foreach (IPropertyValue prop in from t in _objectManager
                                                
                                            .Select(runTimeClass.ClassifierType)
                                                
                                            .Where(runTimeClass.ClassifierType, "Hash", ComparisonMethod.Equal, hash)
                                                
                                            .Where(runTimeClass.ClassifierType, "PropDef", ComparisonMethod.Equal, propertyDefinition.Identifier)
                                                
                                            .Execute<PropValueData>(DataObjectLoadType.Lightweight).Select(data => (IPropertyValue)ModelObjectsFactory.Create(data))
                                            where ((IAbleToDie)t).IsAlive // Closed Data will be selected from database, so we need to check it
                                            where equalityFunc(t)
                                            select t)
            {
                // With firstOnly, the loop stops after the first database match and the list,
                // holding any in-memory matches plus this one, is returned.
                result.Add(prop);
                if (firstOnly)
                {
                    break;
                }
            }

            return result;
        }

        /// <inheritdoc/>
        public IEnumerable<IList<IContractPropValue>> GetFetchedConceptPropValues(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, IPropertyValueProxy proxy, int operation, int options,
            ISet<CoreObjectIdentifier> conceptPropertySourceIds)
        {
            // Like GetPropValues, this throws KeyNotFoundException for an unmapped definition
            // type.
            IRunTimeClass runTimeClass = _propValueByDefinitionType[propertyDefinition.Type];

            // Only objects already fetched into the object manager are considered here. The
            // definition is matched by Id rather than by reference, and Suited compares each value
            // against the proxy with the given operation and options. The query is lazy and runs
            // only as the windows below are enumerated.
            IEnumerable<IPropertyValue> fetchedPropValues =
                _objectManager.GetFetchedObjects(runTimeClass, DataObjectLoadType.Lightweight)
                    .OfType<PropValueData>().Where(t =>
                        t.StorageType == storageType && ((IAbleToHaveIdData)t.PropDef).Id == ((IAbleToHaveId)propertyDefinition).Id)
                    .Select(data => (IPropertyValue)ModelObjectsFactory.Create(data))
                    .Where(t => ((IPropertyValueCommon)t).Suited(operation, options, (IPropertyValueCommon)proxy));

            List<IContractPropValue> conceptPropValues;

            // Property values are processed 50 at a time; for each window the ContractPropValues
            // role is fetched fully in one batch call, so the lazy reads in the inner loop do not
            // load objects one by one.
            foreach (IList<IPropertyValue> suitedPropValues in fetchedPropValues.SplitSequence(SearchSplitSize))
            {
                // The buffer restarts for each outer window but carries over between property
                // values inside it, so one yielded list can mix contract values of several
                // property values.
                conceptPropValues = new List<IContractPropValue>();

                FetchRoleObjects(suitedPropValues, PropValueData.RoleContractPropValues, DataObjectLoadType.Full);

                foreach (IPropertyValue propertyValue in suitedPropValues)
                {
                    // These reads go through the role fetched in the batch call above.
                    IEnumerable<ContractPropValueData> contractPropValueDatas =
                        propertyValue.Data.ContractPropValues.GetLazyObjects<ContractPropValueData>();

                    foreach (IList<ContractPropValueData> contractPropValueDataWindow in contractPropValueDatas.SplitSequence(SearchSplitSize))
                    {
                        // A null source id set means no filtering; otherwise only contract values
                        // whose source identifier is in the set are kept.
                        conceptPropValues.AddRange(contractPropValueDataWindow.Where(t => conceptPropertySourceIds == null || conceptPropertySourceIds.Contains(((IObjectIdentifier)t.ContractPropertySource).Identifier)).Select(data => OwnershipPackageRegistry.ModelObjectsFactory.CreateContractPropValue(data)));

                        // Once the buffer holds at least 50 items it is yielded and a new buffer
                        // is started. Each yielded window is a separate list, so a caller may keep
                        // it without copying. A
                        // window can hold more than 50 items, because a whole inner slice of up to
                        // 50 is added before the check. For example, 40 buffered plus a slice of
                        // 30 yields a window of 70.
                        if (conceptPropValues.Count >= SearchSplitSize)
                        {
                            yield return conceptPropValues;

                            conceptPropValues = new List<IContractPropValue>();
                        }
                    }
                }

                // The remainder is flushed at the end of each outer window and empty buffers are
                // never yielded. For example, 30 property values with one contract value each give
                // a single window of 30; 50 with one each give one window of 50 and nothing at the
                // flush.
                if (conceptPropValues.Count > 0)
                {
                    yield return conceptPropValues;
                }
            }
        }

        /// <inheritdoc/>
        public void FetchPropertyDefinitionsByPropertySources(IEnumerable<IPropertySource> propertySources)
        {
            // Loads the PropertyDefinition role of all sources in one lightweight batch call, so
            // later reads of each source's definition do not fetch one at a time.
            _objectManager.FetchRoleObjects(propertySources.Select(source => source.Data), PropertySourceData.RolePropertyDefinition, DataObjectLoadType.Lightweight);
        }

        /// <inheritdoc/>
        public IEnumerable<IList<IContractPropValue>> FindConceptPropValues(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, int operation, int options, IPropertyValueProxy proxy, ISet<CoreObjectIdentifier> conceptPropertySourceIds)
        {
            // The fast path is taken only when operation is 1 (the same operation code
            // FindEqualPropValues passes to Suited), a proxy is given and it reports fast-equal
            // for these options. That path goes through the Hash index. Every other case uses the
            // in-memory Suited scan followed by a database query.
            IEnumerable<IList<IContractPropValue>> fetchedConceptPropValues =
                operation == 1 && proxy != null && proxy.IsFastEqual(options)
                    ? FindFastEqualConceptPropValues(propertyDefinition, storageType, proxy, options, conceptPropertySourceIds)
                    : FindSuitedConceptPropValues(propertyDefinition, storageType, proxy, operation, options, conceptPropertySourceIds);

            // Re-yielding keeps the method lazy: neither search starts until the caller enumerates
            // the result.
            foreach (IList<IContractPropValue> window in fetchedConceptPropValues)
            {
                yield return window;
            }
        }

        /// <inheritdoc/>
        public void RegisterInCache(IUniqueConceptPropertyValue uniqueConceptPropertyValue)
        {
            // WrappersData resolves the wrappers data on each access, so it is read once here so
            // that the lock and the dictionary come from the same object.
            IWrappersData wrappersData = WrappersData;

            // The same lock guards the dictionary in GetUniqueConceptPropertyValue, so
            // registration and lookup never see a half-built list.
            lock (wrappersData.UniqueConceptPropValueLocker)
            {
                Guid bigHash = uniqueConceptPropertyValue.GetSelfHash();

                // The first value with a given key creates its id list; later values with the same
                // key share it.
                if (!wrappersData.UniqueConceptPropValueDictionary.TryGetValue(bigHash, out List<int> uniqueValueIds))
                {
                    uniqueValueIds = new List<int>();
                    wrappersData.UniqueConceptPropValueDictionary.Add(bigHash, uniqueValueIds);
                }

                // Registering the same object twice leaves one entry; Contains is a linear scan of
                // the list for that key.
                if (!uniqueValueIds.Contains(((IIdentificable)uniqueConceptPropertyValue).ObjectId))
                {
                    uniqueValueIds.Add(((IIdentificable)uniqueConceptPropertyValue).ObjectId);
                }
            }
        }

        /// <inheritdoc/>
        public IPropertyValue EnsurePropValue(IPropertyDefinition propertyDefinition,
           CoreObjectStorageType storageType, IPropertyValueProxy proxy)
        {
            // A null proxy returns null before the lock is taken, so no value is created for it.
            if (proxy.IsNull)
            {
                return null;
            }

            // The search and the creation run under the definition's lock, so another caller using
            // the same lock cannot create an equal value between this search and this creation.
            propertyDefinition.EnterLock();

            try
            {
                // An existing value equal to the proxy (for doubles also in the same unit) is
                // reused; only when none is found is a new one created in the requested storage.
                return FindStrongEqualPropValue(propertyDefinition, storageType, proxy)
                    ?? CreatePropertyValue(propertyDefinition, storageType, proxy);
            }
            finally
            {
                // The lock is released even if the creation throws, for example on a type mismatch
                // between definition and proxy.
                propertyDefinition.ExitLock();
            }
        }

        /// <inheritdoc/>
        public void RegisterAutoModifiedObject(IModelObject propertyValueOwner, bool force = false)
        {
            // The request is passed straight to the transaction manager of this object space's
            // wrappers data; this registry keeps no record of it.
            WrappersDataEx.EnsureWrappersData(_objectManager, this)
                .TransactionManager.RegisterAutoModifiedObject(propertyValueOwner, force);
        }

        /// <inheritdoc/>
        public void RegisterManualModifiedObject(IModelObject propertyValueOwner, IModelObject propDef)
        {
            // Like RegisterAutoModifiedObject, this only forwards to the transaction manager, here
            // with the definition that was changed by hand.
            WrappersDataEx.EnsureWrappersData(_objectManager, this)
                .TransactionManager.RegisterManualModifiedObject(propertyValueOwner, propDef);
        }

        /// <inheritdoc/>
        public bool CheckPropValueExists(IPropertyDefinition propertyDefinition, int hash, Guid bigHash)
        {
            // Existence is decided by the same signature lookup as GetPropValue, in permanent
            // storage.
            return GetPropValue(propertyDefinition, hash, bigHash) != null;
        }

        /// <inheritdoc/>
        public IPropertyValue GetPropValue(IPropertyDefinition propertyDefinition, int hash, Guid signature)
        {
            // Storage is fixed to Permanent, so in-memory transient objects are ignored, and the
            // database is also searched unless the object space is in exclusive mode. A candidate
            // matches when its signature equals the one given.
            return FindStrongEqualPropValue(propertyDefinition, CoreObjectStorageType.Permanent, hash, signature);
        }

        /// <inheritdoc/>
        public bool IsExclusiveMode => _objectManager.ObjectSpace().IsExclusiveMode;

        /// <inheritdoc />
        public bool IsImporter => WrappersDataEx.EnsureWrappersData(_objectManager, this)?.TransactionManager.IsImporter ?? false;

        /// <summary>
        /// Признак является ли контекст активным.
        /// </summary>
        public bool IsActive => _objectManager.ObjectSpace().IsActive;

        /// <summary>
        /// Id сессии (короткий).
        /// </summary>
        public int SessionId => _objectManager.ObjectSpace().ShortId;

        /// <inheritdoc />
        public event SessionStateChangeHandler SessionStateChange
        {
            // Subscriptions are not stored here; each add or remove is forwarded to the session
            // info of the current object space.
            add => _objectManager.ObjectSpace().SessionInfo.StateChange += value;
            remove => _objectManager.ObjectSpace().SessionInfo.StateChange -= value;
        }

        /// <inheritdoc />
        public event RefreshHandler RefreshEvent
        {
            // As with SessionStateChange, the handler is attached to or detached from the object
            // space's own event.
            add => _objectManager.ObjectSpace().RefreshEvent += value;
            remove => _objectManager.ObjectSpace().RefreshEvent -= value;
        }

        /// <inheritdoc/>
        public IEnumerable<ContractRealizerItem> GetAllContractRealizers(IContract contract)
        {
            // The standard concepts are read once up front, so the queries and lambdas below
            // compare against the same instances.
            IConcept classificationItemConcept = ConceptsPackageRegistry.ElementConcept;
            IConcept documentConcept = ConceptsPackageRegistry.DocumentConcept;
            IConcept fileConcept = ConceptsPackageRegistry.FileConcept;
            IConcept viewpointConcept = ConceptsPackageRegistry.ViewpointConcept;
            IConcept groupConcept = ConceptsPackageRegistry.GroupConcept;

            // Only the exact concept instance held by the concepts registry selects this branch.
            // It returns every readable element, document, file, viewpoint and group, each tagged
            // with its own concept, and Union drops items that compare equal under
            // ContractRealizerItem's equality.
            if (ReferenceEquals(contract, ConceptsPackageRegistry.NameAndDescriptionConcept))
            {
                return
                    _objectManager.GetObjects<ElementData>(DataObjectLoadType.Full).Where(t => t.AccessRead)
                      .Select(t => CreateContractRealizerItem(classificationItemConcept, t))
                      .Union(_objectManager.GetObjects<DocumentData>(DataObjectLoadType.Full).Where(t => t.AccessRead)
                      .Select(t => CreateContractRealizerItem(documentConcept, t)))
                      .Union(_objectManager.GetObjects<FileData>(DataObjectLoadType.Full).Where(t => t.AccessRead)
                      .Select(t => CreateContractRealizerItem(fileConcept, t)))
                      .Union(_objectManager.GetObjects<ViewpointData>(DataObjectLoadType.Full).Where(t => t.AccessRead)
                      .Select(t => CreateContractRealizerItem(viewpointConcept, t)))
                      .Union(_objectManager.GetObjects<GroupData>(DataObjectLoadType.Full).Where(t => ((CoreObject)t).AccessRead)
                      .Select(t => CreateContractRealizerItem(groupConcept, t)));
            }

            // For the five standard concepts, the owners are every object of the matching data
            // type; the read-access filter is applied once at the end.
            IEnumerable<IPropertyValueOwnerData> suitableOwners;

            if (ReferenceEquals(contract, classificationItemConcept))
            {
                suitableOwners = _objectManager.GetObjects<ElementData>(DataObjectLoadType.Full);
            }
            else if (ReferenceEquals(contract, documentConcept))
            {
                suitableOwners = _objectManager.GetObjects<DocumentData>(DataObjectLoadType.Full);
            }
            else if (ReferenceEquals(contract, fileConcept))
            {
                suitableOwners = _objectManager.GetObjects<FileData>(DataObjectLoadType.Full);
            }
            else if (ReferenceEquals(contract, viewpointConcept))
            {
                suitableOwners = _objectManager.GetObjects<ViewpointData>(DataObjectLoadType.Full);
            }
            else if (ReferenceEquals(contract, groupConcept))
            {
                suitableOwners = _objectManager.GetObjects<GroupData>(DataObjectLoadType.Full);
            }
            else
            {
                // Any other contract has its realizers fetched fully through the contract's role
                // before they are read, so the Select below reads objects already loaded.
                _objectManager.FetchRoleObjects(new ICoreObject[] { contract.Data },
                    IContractDataProxy.RoleContractRealizer,
                    DataObjectLoadType.Full);

                suitableOwners = contract.ContractRealizer.Select(owner => owner.Data);
            }

            // Owners are filtered by read access through IAccessable, and each is tagged with the
            // contract that was requested; the sequence is lazy.
            return suitableOwners.Where(t => ((IAccessable)t).AccessRead).Select(t => CreateContractRealizerItem(contract, t));
        }

        /// <inheritdoc/>
        public IEnumerable<IModelObject> GetObjects(IEnumerable<CoreObjectIdentifier> coreObjectIdentifiers,
            DataObjectLoadType loadType = DataObjectLoadType.Full)
        {
            // The result is lazy, and each data object is wrapped by the model factory as it is
            // enumerated.
            return _objectManager.GetObjects(coreObjectIdentifiers, loadType).Select(ModelObjectsFactory.Create);
        }

        /// <inheritdoc/>
        public IUniqueConceptPropertyValue GetUniqueConceptPropertyValue(CoreObjectIdentifier conceptPropertySourceId,
            int hash, Guid signature, ITablePropertyValue tablePropertyValue)
        {
            // The key is computed before the lock is taken, so the lock covers only dictionary
            // work and object loading.
            Guid bigHash = CalculateUniqueConceptPropertyValueHash(conceptPropertySourceId, hash, signature, tablePropertyValue);

            IWrappersData wrappersData = WrappersDataEx.EnsureWrappersData(_objectManager, this);

            // This is the same lock RegisterInCache takes; C# Monitor locks are re-entrant, so a
            // registration that takes it again on this thread while it is held here does not
            // block.
            lock (wrappersData.UniqueConceptPropValueLocker)
            {
                // In exclusive mode the first lookup loads every unique contract property value
                // and registers it in the cache; the flag set below keeps this from running again
                // for the same wrappers data.
                if (IsExclusiveMode && !wrappersData.CachedUniqueConceptPropValueDictionary)
                {
                    foreach (IUniqueConceptPropertyValue uniqueConceptPropertyValue in _objectManager
                        .AllInstances<IUniqueContractPropertyValueData>().Select(data =>
                            OwnershipPackageRegistry.ModelObjectsFactory.CreateUniqueContractPropertyValue(data)))
                    {
                        uniqueConceptPropertyValue.SelfRegisterInCache();
                    }

                    wrappersData.CachedUniqueConceptPropValueDictionary = true;
                }

                // A cache hit gives only candidate ids. Each candidate is loaded lightweight and
                // rechecked on hash, signature, source identifier and table value, because the ids
                // in one list share only the computed key.
                if (wrappersData.UniqueConceptPropValueDictionary.TryGetValue(bigHash, out List<int> uniqueValueIds))
                {
                    UniqueContractPropertyValueData uniqueContractPropertyValueDataFromCache = _objectManager.GetObjects(typeof(UniqueContractPropertyValueData), uniqueValueIds, 
                            CoreObjectStorageType.Permanent, DataObjectLoadType.Lightweight).Cast<UniqueContractPropertyValueData>()
                        .FirstOrDefault(t => (t.Hash == hash && t.Signature == signature) // proper exclusive values have the same hash and signature
                            && ((IObjectIdentifier)t.CustomizedPropertySource).Identifier.Equals(conceptPropertySourceId)
                            && Equals(t.TablePropertyValue, tablePropertyValue?.Data));

                    // Both sides are cast to CoreObject, so that type's comparison decides whether
                    // a cached candidate matched; otherwise the search goes on below.
                    if ((CoreObject)uniqueContractPropertyValueDataFromCache != (CoreObject)null)
                    {
                        return OwnershipPackageRegistry.ModelObjectsFactory.CreateUniqueContractPropertyValue(uniqueContractPropertyValueDataFromCache);
                    }
                }
            }

            // In exclusive mode the cache is the only source consulted, so a miss returns null
            // without a database query.
            if (IsExclusiveMode)
            {
                return null;
            }

            // The query narrows by signature, hash and source in the database; the same conditions
            // are checked again in memory below.
            ISearchQuery searchQuery = _objectManager.Select(typeof(UniqueContractPropertyValueData))
                .Where(typeof(UniqueContractPropertyValueData), "Signature", ComparisonMethod.Equal, signature)
                .Where(typeof(UniqueContractPropertyValueData), "Hash", ComparisonMethod.Equal, hash)
                .Where(typeof(UniqueContractPropertyValueData), "CustomizedPropertySource", ComparisonMethod.Equal, conceptPropertySourceId);

            // Without a table value the query does not filter on the table. The in-memory static
            // Equals then keeps only rows whose table value is also null, since Equals(null, null)
            // is true and Equals(x, null) is false for a non-null x.
            if (tablePropertyValue != null)
            {
                searchQuery = searchQuery.Where(typeof(UniqueContractPropertyValueData), "TablePropertyValue", ComparisonMethod.Equal, tablePropertyValue.Identifier);
            }

            IEnumerable<UniqueContractPropertyValueData> uniqueContractPropertyValueDatas =
                searchQuery.Execute<UniqueContractPropertyValueData>(DataObjectLoadType.Lightweight);

            // The first row that passes the checks is wrapped by the ownership factory; if none
            // passes, FirstOrDefault hands it null.
            return OwnershipPackageRegistry.ModelObjectsFactory.CreateUniqueContractPropertyValue(
                uniqueContractPropertyValueDatas.FirstOrDefault(t => (t.Hash == hash && t.Signature == signature) // proper exclusive values have the same hash and signature
                    && ((IObjectIdentifier)t.CustomizedPropertySource).Identifier.Equals(conceptPropertySourceId)
                    && Equals(t.TablePropertyValue, tablePropertyValue?.Data)));
        }

        /// <inheritdoc/>
        public Guid CalculateUniqueConceptPropertyValueHash(CoreObjectIdentifier conceptPropertySourceId, int hash, Guid signature, ITablePropertyValue tablePropertyValue)
        {
            // The capacity of 40 is only an initial size; MemoryStream grows if the written bytes
            // exceed it.
            using (MemoryStream valueStream = new MemoryStream(40)) // concept source id, signature, hash, table property value id
            {
                // The bytes are written in a fixed order (source id, signature, hash, then an
                // optional table value id); changing the order would change every key and stop
                // matches against keys already in the cache dictionary.
                valueStream.WriteBytes(conceptPropertySourceId.ToByteArray());
                valueStream.WriteBytes(signature.ToByteArray());
                // BitConverter writes the four bytes of the int in the machine's byte order.
                valueStream.WriteBytes(BitConverter.GetBytes(hash));

                // A null table value adds no bytes, so the key then covers only the first three
                // parts.
                if (tablePropertyValue != null)
                {
                    byte[] tablePropertyValueIdBytes = tablePropertyValue.Identifier.ToByteArray();
                    valueStream.WriteBytes(tablePropertyValueIdBytes);
                }

                // The whole byte buffer is reduced to a Guid, which is the key used in the unique
                // concept property value dictionary.
                return FastMd5.CalculateToGuid(valueStream.ToArray());
            }
        }

        /// <inheritdoc/>
        public void FetchRoleObjects(IEnumerable<IModelObject> modelObjects, IRunTimeRole targetRole,
            DataObjectLoadType loadType = DataObjectLoadType.Lightweight)
        {
            // One batch call loads the given role for all objects at once, lightweight by default.
            _objectManager.FetchRoleObjects(modelObjects.Select(o => o.Data), targetRole, loadType);
        }

        /// <inheritdoc/>
        public void LazyFetchOneEndRole(IModelObject modelObject, IRunTimeRole oneEndRole)
        {
            // The single object's role is loaded fully; the null-conditional passes an array whose
            // only element is null when modelObject is null.
            _objectManager.FetchRoleObjects(new[] { modelObject?.Data }, oneEndRole, DataObjectLoadType.Full);
        }

        /// <inheritdoc/>
        public IEnumerable<T> GetLazyObjects<T>(IModelObject modelObject, IRunTimeRole targetRole) where T : class, IModelObject
        {
            // The role's value must be an ICoreObjectCollection and every element must wrap to T;
            // otherwise the casts throw InvalidCastException, the second one only during
            // enumeration.
            return ((ICoreObjectCollection)modelObject.Data.GetMemberValue(targetRole))
                .GetObjects(DataObjectLoadType.Full).Select(data => (T)ModelObjectsFactory.Create(data));
        }

        /// <inheritdoc/>
        public void FreezeUpdate()
        {
            // Locks the object manager; each call is to be matched by UnfreezeUpdate.
            _objectManager.Lock();
        }

        /// <inheritdoc/>
        public void UnfreezeUpdate()
        {
            // Releases the lock taken by FreezeUpdate.
            _objectManager.Unlock();
        }

        /// <inheritdoc/>
        public CoreObjectIdentifier GetMemberReference(IModelObject modelObject, IRunTimeRole role)
        {
            // Reads the reference stored in the role without wrapping the referenced object.
            return modelObject.Data.GetMemberReference(role, true);
        }

        /// <inheritdoc/>
        public void UpdateObjectSpace()
        {
            // Forwards to the object manager's update.
            _objectManager.Update();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only the model factory is disposed; the registries this class holds are left to
            // their owners.
            ModelObjectsFactory.Dispose();
        }
        
        /// <inheritdoc/>
        public void Deploy()
        {
            // Deployment runs inside a sequence transaction, so sequence values drawn during it
            // are committed or rolled back together with its outcome.
            ISequenceTransaction transaction = _objectManager.ObjectSpace().SequencesManager().BeginTransaction();
            try
            {
                PropertiesModelDeployer.InnerDeploy(this, _objectManager.AccessControlManager);
                transaction.Commit();
            }
            catch (Exception)
            {
                // On any exception the transaction is rolled back, and throw; rethrows the
                // original exception with its stack trace.
                transaction.Rollback();
                throw;
            }
        }

        /// <inheritdoc/>
        public void MakePermanent(IRunTimeClass @class)
        {
            // Only objects of the class that are already fetched are made permanent; objects not
            // loaded in this session are untouched.
            foreach (ICoreObject coreObject in _objectManager.GetFetchedObjects(@class, DataObjectLoadType.Lightweight))
            {
                coreObject.SetPermanent();
            }
        }

        /// <inheritdoc/>
        public Right GetDefaultRightForClass(int typeId)
        {
            // Forwards to the access control manager, with the class given by its type id.
            return _objectManager.AccessControlManager.GetDefaultRightForClass(typeId);
        }

        /// <summary>
        /// Инициализация словаря свойств, по типам определений свойств.
        /// </summary>
        private void FillPropValueByDefinitionTypeDictionary()
        {
            // Dictionary.Add throws on a duplicate key, so listing a type twice would make
            // construction fail; a type not listed here causes KeyNotFoundException wherever it is
            // looked up.
            _propValueByDefinitionType.Add(PropertyDefinitionType.Binary, BinaryPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Boolean, BooleanPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Color, ColorPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.DateTime, DateTimePropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Enum, EnumPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Set, SetPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Image, ImagePropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Double, DoublePropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Integer, IntegerPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Optical, OpticPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Rtf, RtfPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.String, StringPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Guid, GuidPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.EnumBool, EnumBoolPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.EnumDouble, EnumDoublePropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.EnumInt, EnumIntPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.EnumString, EnumStringPropertyValueData.RunTimeClass());
            _propValueByDefinitionType.Add(PropertyDefinitionType.Table, TablePropertyValueData.RunTimeClass());
        }

        /// <inheritdoc/>
        public ISearchQuery GetDefaultSearchQuery(IPropertyDefinition propertyDefinition)
        {
            // The value class of the definition type supplies the table to join.
            Type t = _propValueByDefinitionType[propertyDefinition.Type].ClassifierType;
            // Selects contract property values joined to the value table through PropValue,
            // limited to this definition. No value condition is applied, so callers must filter
            // the results themselves.
            return _objectManager
                .Select(typeof(ContractPropValueData))
                .Join(t)
                .On(typeof(ContractPropValueData), "PropValue")
                .Where(t, "PropDef", ComparisonMethod.Equal, propertyDefinition.Identifier);
        }

        /// <inheritdoc/>
        public int GetAllNodeElementsCount()
        {
            // Counts through a query on MultiCatalogedItemData rather than by loading the objects.
            return _objectManager.Select(typeof(MultiCatalogedItemData)).Count();
        }

        /// <summary>
        /// Поиск последовательности контрактных значений объекта свойства, подходящих по указанным критериям и отфильтрованных ранее.
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="storageType">Хранилище данных, в котором будет осуществлён поиск.</param>
        /// <param name="operation">Метод сравнения.</param>
        /// <param name="options">Код доп. опций.</param>
        /// <param name="proxy">Значение свойства, задающее источник инф-ции для сравнения.</param>
        /// <param name="conceptPropertySourceIds">Id источников контрактных значений свойств.</param>
        /// <returns>Последовательность найденных  объектов.</returns>
        private IEnumerable<IList<IContractPropValue>> FindSuitedConceptPropValues(IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType,
            IPropertyValueProxy proxy, int operation, int options, ISet<CoreObjectIdentifier> conceptPropertySourceIds)
        {
            // Matches already fetched into memory are yielded first.
            IEnumerable<IList<IContractPropValue>> fetchedConceptPropValues =
                GetFetchedConceptPropValues(propertyDefinition, storageType, proxy, operation, options, conceptPropertySourceIds);

            foreach (IList<IContractPropValue> window in fetchedConceptPropValues)
            {
                yield return window;
            }

            // Transient storage lives only in memory, so the database stage is skipped.
            if (storageType == CoreObjectStorageType.Transient)
            {
                yield break;
            }

            // For permanent storage the database is searched after memory.
            IEnumerable<IList<IContractPropValue>> persistentConceptPropValues =
                GetPersistentConceptPropValues(propertyDefinition, proxy, operation, options, conceptPropertySourceIds);

            foreach (IList<IContractPropValue> window in persistentConceptPropValues)
            {
                yield return window;
            }
        }

        /// <summary>
        /// Получение последовательности контрактных значений объекта свойства из базы данных.
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="proxy">Значение свойства, задающее источник инф-ции для сравнения.</param>
        /// <param name="operation">Метод сравнения.</param>
        /// <param name="options">Код доп. опций.</param>
        /// <param name="conceptPropertySourceIds">Id источников контрактных значений свойств.</param>
        /// <returns>Последовательность найденных  объектов.</returns>
        private IEnumerable<IList<IContractPropValue>> GetPersistentConceptPropValues(IPropertyDefinition propertyDefinition,
            IPropertyValueProxy proxy, int operation, int options, ISet<CoreObjectIdentifier> conceptPropertySourceIds)
        {
            // The definition may supply a quick query for this proxy and operation; a null result
            // means it has none.
            ISearchQuery query = propertyDefinition.GetQuickSearchQuery(proxy, operation, options);

            if (query == null)
            {
                // The fallback query has no value condition, so every contract value of the
                // definition comes back and the Suited filter below does all the selecting.
                query = GetDefaultSearchQuery(propertyDefinition);

                // this removes possible multiple queries caching - see DefaultSearchQuery
                List<IPropertyValue> propertyValues = propertyDefinition.PropValues.ToList();
            }

            // Adds the source id condition to whichever query was chosen.
            ConceptPropertySource.ModifySearchQuery(query, conceptPropertySourceIds);

            IEnumerable<IContractPropValue> conceptPropValues =
                query.Execute<ContractPropValueData>(DataObjectLoadType.Lightweight).Select(data => OwnershipPackageRegistry.ModelObjectsFactory.CreateContractPropValue(data));

            // Results are taken in windows of 50 and filtered; empty windows are skipped, so a
            // yielded window can hold fewer than 50 items.
            foreach (IList<IContractPropValue> conceptPropValueWindow in conceptPropValues.SplitSequence(SearchSplitSize))
            {
                // now we need to "manually" filter IPropertyValue instances, because QuickSearchQuery is semantically "contains" and not "suited"
                List<IContractPropValue> filteredConceptPropValueWindow =
                    conceptPropValueWindow.Where(t => t.PropertyValue.Suited(operation, options, proxy)).ToList();

                if (filteredConceptPropValueWindow.Count > 0)
                {
                    yield return filteredConceptPropValueWindow;
                }
            }
        }

        /// <summary>
        /// Поиск последовательности контрактных значений объекта свойства, подходящих по указанным критериям и отфильтрованных ранее - по методу FastEqual..
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="storageType">Хранилище данных, в котором будет осуществлён поиск.</param>
        /// <param name="proxy">Значение свойства, задающее источник инф-ции для сравнения.</param>
        /// <param name="options">Код доп. опций.</param>
        /// <param name="conceptPropertySourceIds">Id источников контрактных значений свойств.</param>
        private IEnumerable<IList<IContractPropValue>> FindFastEqualConceptPropValues(
            IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, IPropertyValueProxy proxy, int options,
            ISet<CoreObjectIdentifier> conceptPropertySourceIds)
        {
            // Equal values come from the Hash index search with operation 1; their contract values
            // are then collected.
            IEnumerable<IPropertyValue> equalPropValues = FindEqualPropValues(propertyDefinition, storageType, proxy, options);

            foreach (IList<IContractPropValue> window in FindSuitedConceptPropValues(equalPropValues, conceptPropertySourceIds))
            {
                yield return window;
            }
        }

        /// <summary>
        /// Метод получения подходящих контрактных значений по найденным значениям объекта свойства.
        /// </summary>
        /// <param name="suitedPropValues">Найденные объекты.</param>
        /// <param name="conceptPropertySourceIds">Id источников.</param>
        private IEnumerable<IList<IContractPropValue>> FindSuitedConceptPropValues(IEnumerable<IPropertyValue> suitedPropValues, ISet<CoreObjectIdentifier> conceptPropertySourceIds)
        {
            // All contract values of all equal property values are gathered into a list before the
            // source filter runs; the filter asks the ownership registry for each value's source
            // identifier, and a null set keeps everything.
            IEnumerable<IContractPropValue> conceptPropValues = suitedPropValues
                .SelectMany(suitedPropValue => suitedPropValue.ContractPropValues)
                .ToList()
                .Where(t => conceptPropertySourceIds == null || conceptPropertySourceIds.Contains(OwnershipPackageRegistry.RequestConceptPropValueConceptPropertySourceIdentifier(t)));

            // The filtered list is cut into windows of up to SearchSplitSize items.
            return conceptPropValues.SplitSequence(SearchSplitSize);
        }

        /// <summary>
        /// Поиск последовательности объектов свойств с одинаковым значением.
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="storageType">Хранилище данных, в котором будет осуществлён поиск.</param>
        /// <param name="proxy">Значение свойства, задающее источник инф-ции для сравнения.</param>
        /// <param name="options">Код доп. опций.</param>
        private IEnumerable<IPropertyValue> FindEqualPropValues(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, IPropertyValueProxy proxy, int options)
        {
            // A null proxy yields an empty sequence instead of failing.
            if (proxy.IsNull)
            {
                return Array.Empty<IPropertyValue>();
            }

            // The proxy's type must equal the definition's type; a mismatch throws
            // PropertyDefinitionsException with both types in the message.
            PropertyDefinitionType type = proxy.PropertyDefinitionType;

            if (propertyDefinition.Type != type)
            {
                throw new PropertyDefinitionsException(string.Format(
                   StringResources.PropertyDefinitionTypesAndValuesDoNotMatch,
                    propertyDefinition.Type, type));
            }

            // firstOnly is false here, so every value that passes Suited with operation 1 is
            // returned, from memory and, for permanent storage outside exclusive mode, from the
            // database.
            return InnerFindEqualPropValue(propertyDefinition, storageType, proxy.Hash,
                value => value.Suited(1, options, proxy), false);
        }

        /// <summary>
        /// Поиск объекта свойства с совпадающей сигнатурой. Объекты, созданные ранее и не сохранённые в БД, игнорируются.
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="storageType">Хранилище данных, в котором будет осуществлён поиск.</param>
        /// <param name="proxy">Значение свойства, задающее источник инф-ции для сравнения.</param>
        private IPropertyValue FindStrongEqualPropValue(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, IPropertyValueProxy proxy)
        {
            // A null proxy finds nothing; EnsurePropValue already returns before this point in
            // that case.
            if (proxy.IsNull)
            {
                return null;
            }

            PropertyDefinitionType type = proxy.PropertyDefinitionType;
            PropertyDefinitionType propertyDefinitionType = propertyDefinition.Type;

            // A mismatch between the definition type and the proxy type throws
            // PropertyDefinitionsException.
            if (propertyDefinitionType != type)
            {
                throw new PropertyDefinitionsException(string.Format(
                   StringResources.PropertyDefinitionTypesAndValuesDoNotMatch,
                    propertyDefinitionType, type));
            }

            // For a double proxy against a double value, the measure unit ids must also be equal
            // before Equal is called, so equal numbers in different units are distinct values;
            // other types use Equal alone. firstOnly stops at the first match.
            return InnerFindEqualPropValue(propertyDefinition, storageType, proxy.Hash, value =>
                    proxy is DoublePropertyValueProxy proxyDouble &&
                    value is IDoublePropertyValue doublePropertyValue ? proxyDouble.MeasureUnitObjectId == doublePropertyValue.MeasureUnitObjectId && value.Equal(proxy) :
                    value.Equal(proxy), true)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Поиск объекта свойства с совпадающей сигнатурой. Объекты, созданные ранее и не сохранённые в БД, игнорируются.
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="storageType">Хранилище данных, в котором будет осуществлён поиск.</param>
        /// <param name="hash">Хеш значения.</param>
        /// <param name="signature">Сигнатура.</param>
        private IPropertyValue FindStrongEqualPropValue(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, int hash, Guid signature)
        {
            // The candidate's signature must equal the given one; firstOnly stops at the first
            // match.
            return InnerFindEqualPropValue(propertyDefinition, storageType, hash,
                value => value.GetSignature() == signature, true).FirstOrDefault();
        }

        /// <summary>
        /// Внутренний поиск объекта свойства.
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="storageType">Хранилище данных, в котором будет осуществлён поиск.</param>
        /// <param name="hash">Хеш значения.</param>
        /// <param name="equalityFunc">Функция, определяющая равенство.</param>
        /// <param name="firstOnly">Только один.</param>
        private IEnumerable<IPropertyValue> InnerFindEqualPropValue(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, int hash, Func<IPropertyValue, bool> equalityFunc, bool firstOnly)
        {
            // The Hash index of the value class is used, so this finds values of the right class
            // but possibly of other definitions.
            IRunTimeIndex index = _propValueByDefinitionType[propertyDefinition.Type].GetIndex(new[] { "Hash" });

            // Only the ids are taken from the index hits; GetPropValues reloads them and filters
            // by definition, hash and equality.
            List<int> propValueIds = _objectManager.FindByIndex(index, new object[] { hash }).Select(t => t.ObjectId).ToList();

            // The hash is passed along so the database stage of GetPropValues can query on it too.
            return GetPropValues(propValueIds, storageType, hash, equalityFunc, propertyDefinition, firstOnly);
        }

        /// <summary>
        /// Создание значения свойства.
        /// </summary>
        /// <param name="propertyDefinition">Определение значения.</param>
        /// <param name="storageType">Хранилище данных, в котором будет создан объект.</param>
        /// <param name="proxy">Заполнение свойства, задающее содержимое для создаваемого объекта.</param>
        private IPropertyValue CreatePropertyValue(IPropertyDefinition propertyDefinition,
            CoreObjectStorageType storageType, IPropertyValueProxy proxy)
        {
            PropertyDefinitionType type = proxy.PropertyDefinitionType;
            PropertyDefinitionType propertyDefinitionType = propertyDefinition.Type;

            // A mismatch between the definition type and the proxy type throws
            // PropertyDefinitionsException before anything is created.
            if (propertyDefinitionType != type)
            {
                throw new PropertyDefinitionsException(string.Format(
                    StringResources.PropertyDefinitionTypesAndValuesDoNotMatch,
                    propertyDefinitionType, type));
            }

            // The proxy supplies the value-specific parameters, and PropDef links the new value to
            // its definition's data.
            Dictionary<string, object> createParams = proxy.GetPropValueCreateParameters();
            createParams.Add("PropDef", propertyDefinition.Data);

            IRunTimeClass runTimeClass = _propValueByDefinitionType[propertyDefinition.Type];

            // Only table values get a fresh Guid Id; the comparison is by reference against the
            // class object stored in the map, so it relies on RunTimeClass() returning that same
            // instance.
            if (ReferenceEquals(runTimeClass, TablePropertyValueData.RunTimeClass()))
            {
                createParams.Add("Id", Guid.NewGuid());
            }

            // The data object is created in the requested storage and wrapped by the model
            // factory.
            IPropertyValue propertyValueCreated = (IPropertyValue)ModelObjectsFactory.Create(_objectManager.Create(runTimeClass, storageType, createParams));
            
            // The proxy's content is applied through the definition after creation, once the value
            // object exists.
            propertyDefinition.AssignPropertyValueProxy(propertyValueCreated, proxy);

            return propertyValueCreated;
        }

        /// <summary>
        /// Создание элемента реализаций контракта.
        /// </summary>
        /// <param name="contract">Контракт.</param>
        /// <param name="data">Данные, реализующие контракт.</param>
        private ContractRealizerItem CreateContractRealizerItem(IContract contract, IPropertyValueOwnerData data)
        {
            // The item pairs the contract's Id with a scope item for the owner, which uses the
            // common registry's object id generator.
            return new ContractRealizerItem(((IAbleToHaveId)contract).Id, new PropertyOwnerScopeItem(
                (IPropertyOwner)ModelObjectsFactory.Create(data), CommonModelRegistry.ObjectIdGenerator));
        }

        /// <inheritdoc/>
        public ICheckProtectionCallback GetCheckProtectionCallback()
        {
            // Reads the protection callback stored in this object space's wrappers data.
            return WrappersDataEx.EnsureWrappersData(_objectManager.ObjectSpace(), this).CheckProtectionCallback;
        }

        /// <inheritdoc/>
        public IEvaluator GetOrCreateEvaluator(string name)
        {
            // Evaluators are looked up or created by name through the factory built in the
            // constructor.
            return _evaluatorFactory.GetOrCreate(name);
        }

        /// <summary>
        /// Очистить неиспользуемые значения свойств.
        /// </summary>
        public void CleanUnusedPropValues()
        {
            // Every subclass of the value class is visited, so all value types are covered.
            foreach (IRunTimeClass runTimeClass in PropValueData.RunTimeClass().AllSubClasses)
            {
                // Only objects returned by GetCreatedObjects are checked; a value with neither
                // contract nor direct references is deleted.
                foreach (PropValueData propValueData in _objectManager.GetCreatedObjects<PropValueData>(runTimeClass,
                    t => !t.ContractPropValues.Any() && !t.DirectPropValues.Any()))
                {
                    propValueData.Delete();
                }
            }
        }

        /// <inheritdoc/>
        public IRestrictedListUserOptions CreateRestrictedListUserOptions()
        {
            // Persistent, as the user's other options: a permanent (system) object can't be changed once stored.
            var data = _objectManager.Create<PropertiesAdditionalUserOptionsData>(CoreObjectStorageType.Persistent, null);
            // The new options data is wrapped by the model factory.
            return ModelObjectsFactory.CreateRestrictedListUserOptions(data);
        }

        /// <inheritdoc/>
        public IRestrictedListUserOptions GetRestrictedListUserOptions(IAdditionalUserOptions restrictedListUserOptions)
        {
            // A plain cast: an options object of another type throws InvalidCastException.
            return (IRestrictedListUserOptions)restrictedListUserOptions;
        }

        /// <inheritdoc/>
        public void RegisterExternalAfterCreationInitializer(IExternalAfterCreationInitializer initializer)
        {
            // Initializers are kept in registration order; adding the same one twice makes it run
            // twice.
            _initializers.Add(initializer);
        }

        /// <inheritdoc/>
        public void InitializeObjectAfterCreation(IModelObject modelObject)
        {
            // Each initializer runs in turn on the object; an exception stops the ones after it.
            foreach (IExternalAfterCreationInitializer initializer in _initializers)
            {
                initializer.Initialize(modelObject);
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ITablePropertyRow> GetTablePropertyRowsAssignedByContractForPropertyOwners(List<IPropertyOwner> owners)
        {
            // The owner ids go into a set for fast membership checks; alreadyReturned keeps a row
            // from being yielded by both the in-memory and the database stage.
            HashSet<CoreObjectIdentifier> ownersHashSet = owners.Select(owner => owner.Identifier).ToHashSet();
            HashSet<ITablePropertyRowData> alreadyReturned = new HashSet<ITablePropertyRowData>();

            // Rows already fetched into memory are checked first.
            IEnumerable<ITablePropertyRowData> fetchedObjects =
                _objectManager.GetFetchedObjects(TablePropertyRowData.RunTimeClass(), DataObjectLoadType.Lightweight)
                    .OfType<ITablePropertyRowData>();

            // A row qualifies when its table value has a contract property value whose owner is in
            // the given set.
            foreach (ITablePropertyRowData fetchedTablePropertyRow in fetchedObjects.Where(o => 
                ((IPropValueData)o.TablePropertyValue).ContractPropValues.Any(data => ownersHashSet.Contains(data.PropValueOwner.Identifier))))
            {
                // HashSet.Add returns false for a row already yielded, so each row is yielded
                // once.
                if (alreadyReturned.Add(fetchedTablePropertyRow))
                {
                    yield return PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyRow(fetchedTablePropertyRow);
                }
            }

            Type tablePropertyRowType = typeof(TablePropertyRowData);
            Type tablePropertyValueType = typeof(TablePropertyValueData);
            Type contractPropValueType = typeof(ContractPropValueData);

            // The database query joins rows to table values and on to contract property values,
            // and keeps those whose owner is in the list.
            ISearchQuery query = _objectManager.Select(tablePropertyRowType);
            query.Join(tablePropertyValueType).On(tablePropertyRowType, "TablePropertyValue")
                .Join(contractPropValueType).On(tablePropertyValueType, "ContractPropValues")
                .Where(contractPropValueType, "PropValueOwner", ComparisonMethod.In,
                    owners.Select(owner => owner.Identifier));

            IEnumerable<ITablePropertyRowData> objects = query.Execute<ITablePropertyRowData>(DataObjectLoadType.Lightweight);

            // Rows already yielded from memory are skipped here.
            foreach (ITablePropertyRowData tablePropertyRowData in objects)
            {
                if (alreadyReturned.Add(tablePropertyRowData))
                {
                    yield return PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyRow(tablePropertyRowData);
                }
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ITablePropertyRow> GetTablePropertyRowsAssignedDirectlyForPropertyOwners(List<IPropertyOwner> owners)
        {
            // The same two-stage scheme as the contract version, but following direct property
            // values and their DirectOwner.
            HashSet<CoreObjectIdentifier> ownersHashSet = owners.Select(owner => owner.Identifier).ToHashSet();
            HashSet<ITablePropertyRowData> alreadyReturned = new HashSet<ITablePropertyRowData>();

            IEnumerable<ITablePropertyRowData> fetchedObjects =
                _objectManager.GetFetchedObjects(TablePropertyRowData.RunTimeClass(), DataObjectLoadType.Lightweight)
                    .OfType<ITablePropertyRowData>();

            // A row qualifies when its table value has a direct property value whose owner is in
            // the set.
            foreach (ITablePropertyRowData fetchedTablePropertyRow in fetchedObjects.Where(o =>
               ((IPropValueData)o.TablePropertyValue).DirectPropValues.Any(data => ownersHashSet.Contains(data.DirectOwner.Identifier))))
            {
                if (alreadyReturned.Add(fetchedTablePropertyRow))
                {
                    yield return PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyRow(fetchedTablePropertyRow);
                }
            }

            Type tablePropertyRowType = typeof(TablePropertyRowData);
            Type tablePropertyValueType = typeof(TablePropertyValueData);
            Type directPropValueType = typeof(DirectPropValueData);

            // The database query joins rows to table values and on to direct property values,
            // filtered by DirectOwner.
            ISearchQuery query = _objectManager.Select(tablePropertyRowType);
            query.Join(tablePropertyValueType).On(tablePropertyRowType, "TablePropertyValue")
                .Join(directPropValueType).On(tablePropertyValueType, "DirectPropValues")
                .Where(directPropValueType, "DirectOwner", ComparisonMethod.In,
                    owners.Select(owner => owner.Identifier));

            IEnumerable<ITablePropertyRowData> objects = query.Execute<ITablePropertyRowData>(DataObjectLoadType.Lightweight);

            // Duplicates of rows already yielded from memory are dropped.
            foreach (ITablePropertyRowData tablePropertyRowData in objects)
            {
                if (alreadyReturned.Add(tablePropertyRowData))
                {
                    yield return PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyRow(tablePropertyRowData);
                }
            }
        }

        /// <inheritdoc/>
        public bool IsPropertyDefinitionWithNameExists(string name)
        {
            // Each definition class is checked with its own count query, and || stops at the first
            // class that has a match.
            return IsThereItemWithName(BinaryPropertyDefinitionData.RunTimeClass(), "Name", name) 
                || IsThereItemWithName(BooleanPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(ColorPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(DateTimePropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(DoublePropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(EnumPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(GuidPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(ImagePropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(IntegerPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(OpticPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(SetPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(RtfPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(StringPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(GuidPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(EnumBoolPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(EnumDoublePropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(EnumIntPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(EnumStringPropertyDefinitionData.RunTimeClass(), "Name", name)
                || IsThereItemWithName(TablePropertyDefinitionData.RunTimeClass(), "Name", name);
        }

        /// <summary>
        /// Builds a condition comparing the named member to the given text with case ignored, and
        /// counts the matches in the database; any count above zero means the name is taken.
        /// </summary>
        private bool IsThereItemWithName(IRunTimeClass runTimeClass, string memberName, string name)
        {
            ISearchQuery query = _objectManager.CreateSearchQuery(runTimeClass);

            query.ConditionTree.Add(runTimeClass[memberName], ComparisonMethod.Equal, name, LogicalOperator.And)
                .IgnoreCase = true;

            return query.Count() > 0;
        }
    }
}
