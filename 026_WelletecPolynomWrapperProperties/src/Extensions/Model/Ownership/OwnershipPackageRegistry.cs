/*
 * Looks up which property values each property owner holds and creates the data objects behind
 * ownership model objects, all through the shared core object manager. Creation methods build data
 * objects there and wrap them with the typed ModelObjectsFactory. GetAssignedPropValues, and its
 * wrapper SafeGetAssignedPropValues that feeds it owners in parts, treat owners two ways.
 * Persistent owners are queried in the store by id. Non-persistent owners are read from their
 * in-memory owner properties. Both paths fill one AssignedPropValue accumulator, which
 * InnerGetAssignedPropValues turns into a per-owner dictionary, adding contract defaults and
 * trimming entries for owners the access callback rejects. Init must supply the properties
 * registry before value lookups, default filling, GetAllConceptualProperties or
 * TryGetUnmeasuredDoublePropertyValue run, because they dereference it directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Measurements;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    /// <summary>
    /// Registry for the ownership package; object manager access comes from the ModelRegistry base,
    /// and value lookups need Init to have been called after construction.
    /// </summary>
    public class OwnershipPackageRegistry : ModelRegistry, IOwnershipPackageRegistry
    {
        /// <summary>
        /// Factory that builds the stored collection member behind AllDirectPropValues.
        /// </summary>
        private readonly IMembersFactory _collectionWrappersFactory;
        /// <summary>
        /// Slot passed by ref to EnsureStoredCollectionMember; a WeakReference does not keep its
        /// target alive, so the member held here can be collected between accesses.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IDirectPropValue>> _allDirectPropValuesMember;
        /// <summary>
        /// Assigned only in Init and null before it, so every member that reads it depends on Init
        /// having run.
        /// </summary>
        private IPropertiesModelRegistry _propertiesModelRegistry;

        /// <summary>
        /// The same factory instance goes to the base registry and to the typed ModelObjectsFactory
        /// property, so both refer to one factory.
        /// </summary>
        public OwnershipPackageRegistry(
            IOwnershipPackageFactory modelObjectsFactory,
            IMembersFactory collectionWrappersFactory,
            ICoreObjectManager objectManager) : base(modelObjectsFactory, objectManager)
        {
            _collectionWrappersFactory = collectionWrappersFactory;
            // Sets the typed property that hides the base one; the methods below use this typed
            // view to reach ownership-specific create methods.
            ModelObjectsFactory = modelObjectsFactory;
        }

        /// <summary>
        /// Completes setup after construction; call it before GetAllAssignedPropValues,
        /// GetSomeAssignedPropValues with default sources, GetAllConceptualProperties or
        /// TryGetUnmeasuredDoublePropertyValue, otherwise they throw NullReferenceException.
        /// </summary>
        public void Init(IPropertiesModelRegistry propertiesModelRegistry)
        {
            _propertiesModelRegistry = propertiesModelRegistry;
        }

        /// <summary>
        /// Все конкретные значения свойств.
        /// </summary>
        public IModelCollection<IDirectPropValue> AllDirectPropValues =>
            _collectionWrappersFactory.EnsureStoredCollectionMember(
                ref _allDirectPropValuesMember,
                _objectManager.AllInstances<IDirectPropValueData>(),
                this, nameof(AllDirectPropValues)).Collection;


        /// <summary>
        /// Получает фабрику моделируемых объектов.
        /// </summary>
        /// <value>Фабрика моделируемых объектов.</value>
        public new IOwnershipPackageFactory ModelObjectsFactory { get; }


        /// <summary>
        /// Производит предварительную выборку данных о значениях свойства для переданного объекта-владельца (предком которого тот может являться).
        /// </summary>
        public void Prefetch(IPropertyOwner propertyOwner)
        {
            // Wraps the single owner in an array and uses the batched overload; an owner already
            // marked Prefetched makes this call do nothing.
            Prefetch(new[] { propertyOwner });
        }

        /// <summary>
        /// Производит предварительную выборку данных о значениях свойства для переданных объектов-владельцев (предком которых они могут являться).
        /// </summary>
        public void Prefetch(IList<IPropertyOwner> propValueOwners, ISwitchCallback switchCallback = null)
        {
            // Owners already prefetched are filtered out, so repeating a call with the same owners
            // fetches nothing; an empty or fully prefetched input returns here before any store
            // work.
            var propValueOwnerList = propValueOwners.Where(t => !t.Prefetched).ToList();
            if (propValueOwnerList.Count == 0)
                return;

            foreach (var item in propValueOwnerList)
            {
                // The flags are set before any fetch. An owner whose type has no classifier, or a
                // fetch that throws part way, still counts as prefetched and is not retried by
                // later calls.
                item.Prefetched = true;
            }

            // Groups the owners' data objects by exact runtime type, because each role is looked
            // up on that type's classifier; e.g. three owners of type A and two of type B give two
            // groups and two rounds of fetches.
            var groups = propValueOwnerList
                .Select(t => t.Data)
                .GroupBy(t => t.GetType());
            foreach (var group in groups)
            {
                IRunTimeClassifier runTimeClassifier;
                // Types with no registered classifier are skipped without error, so their owners
                // get no prefetched data.
                if (!_objectManager.ModelManager.TryGetClassifier(group.Key, out runTimeClassifier))
                {
                    continue;
                }

                var propValueOwnerDataList = group
                    .ToList();

                // Loads the direct property values of every owner in the group in one role fetch.
                // The next calls do the same, by role name, for contract realizations, property
                // definitions, owner formulas and contract property values.
                _objectManager.FetchRoleObjects(
                    propValueOwnerDataList,
                    (IRunTimeRole)runTimeClassifier["DirectPropValueData"],
                    DataObjectLoadType.Unchanged);

                // Lets the caller run its own work between fetch steps; a null callback skips
                // this.
                switchCallback?.Switch();

                _objectManager.FetchRoleObjects(
                    propValueOwnerDataList,
                    (IRunTimeRole)runTimeClassifier["ContractRealizationData"],
                    DataObjectLoadType.Unchanged);

                switchCallback?.Switch();

                _objectManager.FetchRoleObjects(
                    propValueOwnerDataList,
                    (IRunTimeRole)runTimeClassifier["PropDef"],
                    DataObjectLoadType.Unchanged);

                switchCallback?.Switch();

                // Owner formulas are fetched the same way as the roles before, between two
                // callback switches.
                _objectManager.FetchRoleObjects(
    propValueOwnerDataList,
    (IRunTimeRole)runTimeClassifier["OwnerFormulaData"],
    DataObjectLoadType.Unchanged);
                switchCallback?.Switch();

                // Contract property values must be loaded here, because the flattening step below
                // reads ContractPropValueData on every owner data.
                _objectManager.FetchRoleObjects(
                    propValueOwnerDataList,
                    (IRunTimeRole)runTimeClassifier["ContractPropValueData"],
                    DataObjectLoadType.Unchanged);
                switchCallback?.Switch();

                // Flattens the contract property values of all owners in the group and drops null
                // entries, so their referenced values can be fetched in one more batch.
                var contractPropValues = propValueOwnerDataList
                    .SelectMany(t => t.ContractPropValueData)
                    .Where(t => t != null)
                    .ToList();

                // Second-level fetch: loads the PropValue role of each contract property value
                // collected above. It depends on the previous fetch having populated
                // ContractPropValueData.
                _objectManager.FetchRoleObjects(contractPropValues, ContractPropValueData.RolePropValue, DataObjectLoadType.Unchanged);
                switchCallback?.Switch();
            }
        }

        /// <summary>
        /// Возвращает значения аттрибутов, описывающих свойства объекта или его концептуального наследника, связанных с определением свойства.
        /// </summary>
        public IEnumerable<IPropertyQualifier> DetectPropertyQualifiers(IContract contract, IPropertyDefinition propertyDefinition)
        {
            // With no contract, or when the contract is an own concept, the definition itself is
            // the only qualifier; e.g. a null contract yields a one-element array holding
            // propertyDefinition.
            if (contract == null || contract is IConcept concept && concept.IsOwnConcept())
            {
                return new[] { propertyDefinition };
            }

            // Otherwise the contract's sources for this definition are used. A null result falls
            // through to the definition, while an empty collection is returned as it is.
            var contractPropertySourceCollection = contract.GetContractPropertySources(propertyDefinition);
            if (contractPropertySourceCollection != null)
            {
                return contractPropertySourceCollection;
            }

            return new[] { propertyDefinition };
        }

        public IPropertyQualifier DetectNotLinkedPropertyQualifier(IContract contract, IPropertyDefinition propertyDefinition)
        {
            // Same shortcut as DetectPropertyQualifiers: a null contract or an own concept
            // resolves straight to the definition.
            if (contract == null || contract is IConcept concept && concept.IsOwnConcept())
            {
                return propertyDefinition;
            }

            var contractPropertySourceCollection = contract.GetContractPropertySources(propertyDefinition);
            // Picks the first source whose IsLinked is false. When every source is linked, or
            // there are no sources, the definition itself is returned.
            var notLinkedSource = contractPropertySourceCollection
                .FirstOrDefault(source => !source.IsLinked);
            if (notLinkedSource != null)
            {
                return notLinkedSource;
            }

            return propertyDefinition;
        }

        public IProperty CreateProperty(IPropertyValueOwner propertyValueOwner, IPropertyQualifier propertyQualifier, OwnerPropertyOptions options)
        {
            // The qualifier's runtime type picks the property kind. A contract property source
            // yields a conceptual property and requires the owner to be an IPropertyOwner.
            // Anything else is cast to IPropertyDefinition and yields a direct property, so a
            // qualifier of neither type throws InvalidCastException.
            var contractPropertySource = propertyQualifier as IContractPropertySource;
            if (contractPropertySource != null)
            {
                return ModelObjectsFactory.CreateConceptualProperty((IPropertyOwner)propertyValueOwner, contractPropertySource, options);
            }

            return ModelObjectsFactory.CreateDirectProperty(propertyValueOwner, (IPropertyDefinition)propertyQualifier, options);
        }

        /// <summary>
        /// Возвращает список всех объектов владельцев значений свойств, присвоивших целевому атрибуту свойства переданное значение.
        /// </summary>
        /// <param name="contractPropertySource">Значение атрибута, определяющее источник-значение целевого свойства, значения которого требуется получить.</param>
        /// <returns>Множество объектов владельцев значений свойств.</returns>
        public ISet<IPropertyOwner> GetAssignedPropertyValueOwners(IContractPropertySource contractPropertySource)
        {
            // Loads the source's PropValueOwner role with a Checked load before the role is
            // enumerated. The HashSet collapses any owner listed more than once.
            _objectManager.FetchRoleObjects(new[] { contractPropertySource.Data }, ContractPropertySourceData.RolePropValueOwner, DataObjectLoadType.Checked);
            return new HashSet<IPropertyOwner>(contractPropertySource.PropValueOwner);
        }

        /// <summary>
        /// Возвращает список объектов владельцев значений свойств, присвоивших переданное значение определению переданному объекту, действующему из переданного контракта.
        /// </summary>
        /// <param name="contract">Контракт, из которого происходит обращение.</param>
        /// <param name="propertyDefinition">Определение обрабатываемого  свойства.</param>
        /// <returns>Множество объектов владельцев значений свойств.</returns>
        public ISet<IPropertyOwner> GetAssignedPropertyValueOwners(IContract contract, IPropertyDefinition propertyDefinition)
        {
            // Resolves the definition into the qualifiers visible from the contract, then gathers
            // owners per qualifier into one set, so an owner reached through two qualifiers
            // appears once.
            var propertyQualifiers = DetectPropertyQualifiers(contract, propertyDefinition);

            var result = new HashSet<IPropertyOwner>();
            foreach (var propertyQualifier in propertyQualifiers)
            {
                // Contract property sources go through the overload above. A plain definition
                // contributes those of its direct owners that are IPropertyOwner.
                var propertySource = propertyQualifier as IContractPropertySource;
                if (propertySource != null)
                {
                    result.UnionWith(GetAssignedPropertyValueOwners(propertySource));
                }
                else
                {
                    result.UnionWith(((IPropertyDefinition)propertyQualifier).DirectOwner.OfType<IPropertyOwner>());
                }
            }

            // When no qualifier produced an owner, falls back to the definition's own direct
            // owners; e.g. a contract whose two sources have no assigned owners still returns the
            // owners that set the definition directly.
            if (result.Count > 0) return result;

            return new HashSet<IPropertyOwner>(propertyDefinition.DirectOwner.OfType<IPropertyOwner>());
        }

        public IUniqueConceptPropertyValue CreateUniqueConceptPropertyValue(IContractPropertySource sourceConceptPropertySource, Guid signature, int hash, ITablePropertyValue tablePropertyValue)
        {
            // Reference attributes receive the data objects, not the model wrappers. A null
            // wrapper becomes a null attribute value through the ?. operator.
            var attrs = new Dictionary<string, object>
            {
                { "CustomizedPropertySource", sourceConceptPropertySource?.Data },
                { "Signature", signature },
                { "Hash", hash },
                { "TablePropertyValue", tablePropertyValue?.Data }
            };

            // Data is created with persistent storage and then wrapped by the typed factory.
            var data = _objectManager.Create<UniqueContractPropertyValueData>(CoreObjectStorageType.Persistent, attrs);
            return ModelObjectsFactory.CreateUniqueContractPropertyValue(data);
        }

        public IInheritableTableSettings CreateInheritableTableSettings()
        {
            // Creates persistent settings data with no initial attributes and wraps it.
            return ModelObjectsFactory.CreateInheritableTableSettings(
                _objectManager.Create<InheritableTableSettingsData>(CoreObjectStorageType.Persistent, null));
        }

        /// <summary>
        /// Создаёт заготовку датаобъекта настроек табличного свойства.
        /// </summary>
        /// <param name="sourceTableSettings">Датаобъект настроек родителя.</param>
        public IInheritableTableSettings CreateInheritableTableSettings(IInheritableTableSettings sourceTableSettings)
        {
            // Starts from new empty persistent settings. For each source column, a column with the
            // same qualifier is added and the source column's inner measure unit is copied onto
            // it, in the source's enumeration order.
            var tableSettings = CreateInheritableTableSettings();
            foreach (var sourceTableColumnDefinition in sourceTableSettings.TableColumnDefinitions)
            {
                tableSettings.AddTableColumnDefinition(sourceTableColumnDefinition.PropertyQualifier).InnerMeasureUnit = sourceTableColumnDefinition.InnerMeasureUnit;
            }
            return tableSettings;
        }

        public CoreObjectIdentifier RequestConceptPropValueConceptPropertySourceIdentifier(IContractPropValue contractPropValue)
        {
            // Returns the stored member reference to the contract property source rather than the
            // resolved model object.
            return contractPropValue.Data.GetMemberReference(ContractPropValueData.RoleContractPropertySource);
        }

        public CoreObjectIdentifier RequestConceptPropValuePropValueOwnerIdentifier(IContractPropValue contractPropValue)
        {
            // Same as above, for the reference to the value's owner.
            return contractPropValue.Data.GetMemberReference(ContractPropValueData.RolePropValueOwner);
        }

        public IEnumerable<IPropertyOwner> GetPropValueOwnersByIdentifiers(List<CoreObjectIdentifier> propValueOwnerIdentifiers)
        {
            // Objects that are not IPropertyValueOwnerData are dropped. The Select is deferred, so
            // wrappers are created only as the caller enumerates.
            return _objectManager.GetObjects(propValueOwnerIdentifiers)
                .OfType<IPropertyValueOwnerData>()
                .Select(data => (IPropertyOwner)ModelObjectsFactory.Create(data));
        }

        public IHierarchicalTableSettings CreateHierarchicalTableSettings(IStructureItemWithTableSettings item)
        {
            // A fresh settings object from the factory is bound to the given structure item before
            // it is returned; CreateCustomTableSettings below does the same for custom settings.
            var tableSettings = ModelObjectsFactory.CreateHierarchicalTableSettings();
            tableSettings.StructureItem = item;
            return tableSettings;
        }

        public ICustomTableSettings CreateCustomTableSettings(IStructureItemWithTableSettings item)
        {
            var tableSettings = ModelObjectsFactory.CreateCustomTableSettings();
            tableSettings.StructureItem = item;
            return tableSettings;
        }

        /// <summary>
        /// Wraps GetAssignedPropValues: owners are deduplicated, passed on in parts, and the
        /// per-part dictionaries are merged into one result keyed by owner data.
        /// </summary>
        public Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> SafeGetAssignedPropValues(IEnumerable<IPropertyOwner> propertyValueOwners, IEnumerable<IPropertyQualifier> propertyQualifiers, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation, ICheckProtectionCallback callback)
        {
            var result = new Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>>();

            // An empty owner list returns an empty dictionary without any query.
            var ownerList = propertyValueOwners.Distinct().ToList();
            if (ownerList.Count == 0)
            {
                return result;
            }

            // A null qualifier sequence stays null, so each part returns all assigned values. A
            // non-null empty sequence makes each part return nothing.
            var qualifierList = propertyQualifiers?.Distinct().ToList();

            // Owners are handed to GetAssignedPropValues in the parts produced by
            // SplitSequence(1000), with the same qualifiers, cache information and callback for
            // every part.
            foreach (var owners in ownerList.SplitSequence(1000))
            {
                foreach (var pair in GetAssignedPropValues(owners, qualifierList, scopeTemporaryCacheInformation, callback))
                {
                    // Dictionary.Add throws ArgumentException if two parts return the same owner
                    // data key.
                    result.Add(pair.Key, pair.Value);
                }
            }

            return result;
        }

        public IRunTimeClass GetPropValueRunTimeClass(PropertyDefinitionType propDefType)
        {
            // Maps a definition type to the runtime class of its value data. None yields null, and
            // a value not listed here throws ArgumentOutOfRangeException.
            switch (propDefType)
            {
                case PropertyDefinitionType.None:
                    return null;
                case PropertyDefinitionType.Binary:
                    return BinaryPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Boolean:
                    return BooleanPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Color:
                    return ColorPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.DateTime:
                    return DateTimePropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Enum:
                    return EnumPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Set:
                    return SetPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Image:
                    return ImagePropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Double:
                    return DoublePropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Integer:
                    return IntegerPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Optical:
                    return OpticPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Rtf:
                    return RtfPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.String:
                    return StringPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.Guid:
                    return GuidPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.EnumBool:
                    return EnumBoolPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.EnumDouble:
                    return EnumDoublePropertyValueData.RunTimeClass();
                case PropertyDefinitionType.EnumInt:
                    return EnumIntPropertyValueData.RunTimeClass();
                case PropertyDefinitionType.EnumString:
                    return EnumStringPropertyValueData.RunTimeClass();
                default:
                    throw new ArgumentOutOfRangeException(nameof(propDefType), propDefType, null);
            }
        }

        public IEnumerable<DataObject> RequestPropValuesByContractPropertySource(IContractPropertySource contractPropertySource)
        {
            // The source is cast to ISinglePropertyValueOwner to reach its definition, whose type
            // selects the value class to search.
            var propDef = ((ISinglePropertyValueOwner)contractPropertySource).GetPropertyDefinition();
            var cl = GetPropValueRunTimeClass(propDef.Type);
            // Selects value data of that class, joined to ContractPropValueData through
            // ContractPropValues, and keeps rows whose contract property value points at this
            // source. Distinct removes duplicates the join can produce.
            return _objectManager.Select(cl.ClassifierType)
                .Join(typeof(ContractPropValueData))
                .On(cl.ClassifierType, "ContractPropValues")
                .Where(typeof(ContractPropValueData), "ContractPropertySource", ComparisonMethod.Equal, contractPropertySource.Identifier)
                .Distinct()
                .ExecuteAsData(DataObjectLoadType.Unchanged);
        }

        public IEnumerable<DataObject> RequestContractPropValuesByContractPropertySource(IContractPropertySource contractPropertySource)
        {
            // Loads every contract property value of the source with a Checked load. The count
            // variant below applies the same filter but runs a count query.
            return _objectManager.Select(typeof(ContractPropValueData))
                .Where(typeof(ContractPropValueData), "ContractPropertySource", ComparisonMethod.Equal, contractPropertySource.Identifier)
                .ExecuteAsData(DataObjectLoadType.Checked);
        }

        public int RequestContractPropValuesByContractPropertySourceCount(IContractPropertySource contractPropertySource)
        {
            return _objectManager.Select(typeof(ContractPropValueData))
                .Where(typeof(ContractPropValueData), "ContractPropertySource", ComparisonMethod.Equal, contractPropertySource.Identifier)
                .Count();
        }

        /// <summary>
        /// Создает объект владельца значения свойства по идентификатору для поиска в базе.
        /// </summary>
        /// <param name="id">Уникальный идентификатор объекта для поиска.</param>
        public IPropertyOwner GetPropertyValueOwner(Guid id)
        {
            // Looks the id up among the implementors of the IPropertyOwnerDataProxy runtime
            // interface. The result is cast, so an object that is not an IPropertyOwner throws
            // InvalidCastException.
            return (IPropertyOwner)base.GetAbleToHaveIdObject(
                id,
                IPropertyOwnerDataProxy.RunTimeInterface().Implementors);
        }

        public IPropertyOwner GetPropertyValueOwner(IPropertyOwnerData data)
        {
            // Wraps the given data through the typed factory and casts the result to
            // IPropertyOwner.
            return (IPropertyOwner)ModelObjectsFactory.Create(data);
        }

        public Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> GetAssignedPropValues(IEnumerable<IPropertyOwner> propertyValueOwners,
            IEnumerable<IPropertyQualifier> propertyQualifiers,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation, ICheckProtectionCallback callback)
        {
            // Accumulator shared by the private helpers. It carries the access callback used in
            // the final trimming step and the result dictionary they return.
            var assignedPropValueData = new AssignedPropValue(callback);
            // Duplicates are removed first, so an owner listed twice is queried and keyed once.
            var ownerList = propertyValueOwners.Distinct().ToList();
            if (ownerList.Count == 0)
            {
                return assignedPropValueData.AssignedPropValuesDictionary;
            }

            var ownersData = new Owners(ownerList);

            // Null qualifiers mean every assigned value of the owners, handled by
            // GetAllAssignedPropValues. A non-null but empty list returns an empty dictionary
            // below instead.
            if (propertyQualifiers == null)
            {
                return GetAllAssignedPropValues(assignedPropValueData, ownersData, scopeTemporaryCacheInformation).AssignedPropValuesDictionary;
            }

            var qualifierList = propertyQualifiers.Distinct().ToList();
            if (qualifierList.Count == 0)
            {
                return assignedPropValueData.AssignedPropValuesDictionary;
            }

            // The distinct list feeds Qualifiers, whose source and definition lists and ids drive
            // the two kinds of lookup.
            var qualifiersData = new Qualifiers(qualifierList);

            return GetSomeAssignedPropValues(assignedPropValueData, ownersData, qualifiersData, scopeTemporaryCacheInformation).AssignedPropValuesDictionary;
        }

        public IEnumerable<IConceptualProperty> GetAllConceptualProperties(IContractPropertySource conceptPropertySource, IEnumerable<IPropertyOwner> propValueOwnerRefs)
        {
            // An iterator: nothing runs until the caller enumerates. Each conceptual property is
            // built on demand with DefaultNoEvents and the registry from Init.
            foreach (var propertyValueOwners in propValueOwnerRefs.SplitSequence(100))
            {
                foreach (var propertyValueOwner in propertyValueOwners)
                {
                    var conceptualProperty = new ConceptualProperty(propertyValueOwner, conceptPropertySource, _propertiesModelRegistry, OwnerPropertyOptions.DefaultNoEvents);
                    yield return conceptualProperty;
                }
            }
        }

        private AssignedPropValue GetSomeAssignedPropValues(AssignedPropValue assignedPropValueData, Owners ownersData,
            Qualifiers qualifiersData, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // Persistent owners are resolved in the store. Each query filters on owner ids and on
            // ids of the matching kind of qualifier, then drops rows whose AccessRead is false
            // before wrapping them.
            if (ownersData.PersistentOwnerIds.Count > 0)
            {
                // Skipped when no contract property source was requested, so no query runs with an
                // empty id list.
                if (qualifiersData.ContractPropertySources.Count > 0)
                {
                    assignedPropValueData.ConceptPropValues.AddRange(
                        _objectManager.Select(typeof(ContractPropValueData))
                            .Where(typeof(ContractPropValueData), "PropValueOwner", ComparisonMethod.Inside, ownersData.PersistentOwnerIds)
                            .Where(typeof(ContractPropValueData), "ContractPropertySource", ComparisonMethod.Inside, qualifiersData.ContractPropertySourceIds)
                            .Execute<ContractPropValueData>()
                            .Where(t => t.AccessRead)
                            .Select(ModelObjectsFactory.CreateContractPropValue));
                }

                // Skipped when no property definition was requested.
                if (qualifiersData.PropertyDefinitionIds.Count > 0)
                {
                    assignedPropValueData.DirectPropValues.AddRange(
                        _objectManager.Select(typeof(DirectPropValueData))
                            .Where(typeof(DirectPropValueData), "DirectOwner", ComparisonMethod.Inside, ownersData.PersistentOwnerIds)
                            .Where(typeof(DirectPropValueData), "PropDef", ComparisonMethod.Inside, qualifiersData.PropertyDefinitionIds)
                            .Execute<DirectPropValueData>()
                            .Where(t => t.AccessRead)
                            .Select(ModelObjectsFactory.CreateDirectPropValue));
                }
            }

            // Non-persistent owners are not queried. Their values come from the owner properties
            // returned by GetOwnerProperties(false), one owner at a time.
            if (ownersData.NonPersistentOwners.Count > 0)
            {
                foreach (IOwnerProperties ownerProperties in
 ownersData.NonPersistentOwners
         .Select(nonPersistentOwner => nonPersistentOwner.GetOwnerProperties(false)))
                {
                    // For each requested source, the owner's conceptual property is read. Its
                    // contract value is kept only when the property exists, the value is not null
                    // and IsAlive is true.
                    assignedPropValueData.ConceptPropValues.AddRange(
                        qualifiersData.ContractPropertySources
                            .Select(conceptPropertySource => (IConceptualProperty)ownerProperties.GetConceptualProperty(conceptPropertySource))
                            .Where(conceptualProperty => conceptualProperty != null)
                            .Select(conceptualProperty => conceptualProperty.ContractPropValue)
                            .Where(conceptPropValue => conceptPropValue != null &&
                                conceptPropValue.IsAlive));

                    // Direct values are gathered the same way through GetProperty(definition,
                    // true, true), keeping only existing, alive values.
                    assignedPropValueData.DirectPropValues.AddRange(
                        qualifiersData.PropertyDefinitions.Select(propertyDefinition => (IDirectProperty)ownerProperties.GetProperty(propertyDefinition, true, true))
                            .Where(directProperty => directProperty != null)
                            .Select(directProperty => directProperty.DirectPropValue)
                            .Where(directPropValue => directPropValue != null &&
                                directPropValue.IsAlive));
                }
            }

            // Only requested sources flagged IsDefaultIfEmpty go on to default filling; other
            // requested sources without a value stay absent from the result.
            return InnerGetAssignedPropValues(ownersData, qualifiersData.ContractPropertySources.Where(t => t.IsDefaultIfEmpty), assignedPropValueData, scopeTemporaryCacheInformation);
        }

        private AssignedPropValue GetAllAssignedPropValues(AssignedPropValue assignedPropValueData, Owners ownersData, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // Gathers default-if-empty sources from both persistent and non-persistent owners for
            // the final step in InnerGetAssignedPropValues.
            var sourceList = new List<IContractPropertySource>();
            if (ownersData.PersistentOwnerIds.Count > 0)
            {
                // Unlike the selective path, these queries filter only on owner ids, so they
                // return every readable contract and direct value the persistent owners hold.
                assignedPropValueData.ConceptPropValues.AddRange(
                    _objectManager.Select(typeof(ContractPropValueData))
                    .Where(typeof(ContractPropValueData), "PropValueOwner", ComparisonMethod.Inside, ownersData.PersistentOwnerIds)
                    .Execute<ContractPropValueData>()
                    .Where(t => t.AccessRead)
                    .Select(ModelObjectsFactory.CreateContractPropValue));

                assignedPropValueData.DirectPropValues.AddRange(
                    _objectManager.Select(typeof(DirectPropValueData))
                    .Where(typeof(DirectPropValueData), "DirectOwner", ComparisonMethod.Inside, ownersData.PersistentOwnerIds)
                    .Execute<DirectPropValueData>().Where(t => t.AccessRead)
                    .Select(ModelObjectsFactory.CreateDirectPropValue));

                var contractOwners = new HashSet<IContract>();
                //группируются для того, чтобы ниже не игнорировать запрос владельцев не расширением
                //предки расширены или нет не имеет значения
                foreach (var item in ownersData.PersistentOwners.GroupBy(t => t.Data.GetType()))
                {
                    // Fetches the RealizedContract role for the whole group in one call before
                    // AllContracts is read owner by owner below.
                    var role = (IRunTimeRole)RunTimeModelManagerFactory.GetRunTimeClassifier(item.Key)["RealizedContract"];
                    _objectManager.FetchRoleObjects(item.Select(owner => owner.Data), role, DataObjectLoadType.Unchanged);
                    foreach (IPropertyOwner owner in item)
                    {
                        // Null contracts and the own concept are excluded. The HashSet keeps each
                        // contract once, even when many owners realize it.
                        foreach (var contract in owner.AllContracts.Where(t => t != null && t != _propertiesModelRegistry.ConceptsPackageRegistry.OwnConcept))
                        {
                            contractOwners.Add(contract);
                        }
                    }
                }

                // Every default-if-empty source of those contracts becomes a candidate for default
                // filling.
                sourceList.AddRange(
                    contractOwners.SelectMany(t => t.ContractPropertySources)
                    .Where(t => t.IsDefaultIfEmpty));
            }

            if (ownersData.NonPersistentOwners.Count > 0)
            {
                foreach (IOwnerProperties ownerProperties in
 ownersData.NonPersistentOwners
         .Select(nonPersistentOwner => nonPersistentOwner.GetOwnerProperties(false)))
                {
                    foreach (var property in ownerProperties.Properties)
                    {
                        // A conceptual property with a value contributes that value only if it is
                        // alive; a dead value is skipped and does not fall back to a default. A
                        // property with no value contributes its source, but only when that source
                        // is IsDefaultIfEmpty.
                        var conceptualProperty = property as IConceptualProperty;
                        if (conceptualProperty != null)
                        {
                            var conceptPropValue = conceptualProperty.ContractPropValue;
                            if (conceptPropValue != null)
                            {
                                if (!conceptPropValue.IsAlive)
                                {
                                    continue;
                                }

                                assignedPropValueData.ConceptPropValues.Add(conceptPropValue);
                            }
                            else
                            {
                                var source = conceptualProperty.ContractPropertySource;
                                if (!source.IsDefaultIfEmpty)
                                {
                                    continue;
                                }

                                sourceList.Add(source);
                            }
                        }
                        else
                        {
                            // Properties that are neither conceptual nor direct are ignored.
                            // Direct properties contribute only values that exist and are alive.
                            var directProperty = property as IDirectProperty;
                            if (directProperty == null)
                            {
                                continue;
                            }

                            var directPropValue = directProperty.DirectPropValue;
                            if (directPropValue == null || !directPropValue.IsAlive)
                            {
                                continue;
                            }

                            assignedPropValueData.DirectPropValues.Add(directPropValue);
                        }
                    }
                }
            }


            // sourceList can hold the same source more than once. A repeat is processed again in
            // the default step but adds nothing the first pass did not add.
            return InnerGetAssignedPropValues(ownersData, sourceList, assignedPropValueData, scopeTemporaryCacheInformation);
        }

        /// <summary>
        /// Turns the accumulated values into the per-owner result in five passes: bulk loading,
        /// contract values, defaults, direct values and access trimming.
        /// </summary>
        private AssignedPropValue InnerGetAssignedPropValues(Owners ownersData, IEnumerable<IContractPropertySource> conceptPropertySourcesWithDefaultValue, AssignedPropValue assignedPropValueData, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // The results of these four calls are discarded. ToList only forces each batch lookup
            // to run: the values of contract property values, the measure units of double values
            // among them, the values of direct values, and their non-empty measure-unit
            // references.
            _objectManager.GetObjects(
                assignedPropValueData.ConceptPropValues.Select(t => t.Data.GetMemberReference(ContractPropValueData.RolePropValue)).Distinct())
                .OfType<PropValueData>().ToList();
            _objectManager.GetObjects(
                assignedPropValueData.ConceptPropValues.Select(t => t.Data.PropValue)
                    .OfType<DoublePropertyValueData>()
                    .Select(data => data.GetMemberReference(DoublePropertyValueData.RoleMeasureUnit)).Distinct())
                .OfType<MeasureUnitData>()
                .ToList();
            _objectManager.GetObjects(
                assignedPropValueData.DirectPropValues.Select(t => t.Data.GetMemberReference(DirectPropValueData.RolePropValue)).Distinct())
                .OfType<PropValueData>().ToList();
            _objectManager.GetObjects(
                assignedPropValueData.DirectPropValues.Select(t => t.Data.GetMemberReference(DirectPropValueData.RoleMeasureUnit))
                    .Where(t => !t.IsEmpty).Distinct())
                .OfType<MeasureUnitData>().ToList();

            foreach (var propValue in assignedPropValueData.ConceptPropValues)
            {
                // Contract values are keyed by contract property source inside each owner's
                // dictionary, and the owner entry is created on first use. Add throws if one owner
                // has two values for the same source.
                IPropertyOwner owner = propValue.PropOwner;
                if (!assignedPropValueData.AssignedPropValuesDictionary.TryGetValue(owner.Data, out Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>> tuple))
                {
                    tuple = new Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>(owner, new Dictionary<IPropertyQualifier, IAssignedPropValue>());
                    assignedPropValueData.AssignedPropValuesDictionary.Add(owner.Data, tuple);
                }

                var conceptPropertySource = propValue.ContractPropertySource;
                tuple.Item2.Add(conceptPropertySource, propValue);
            }

            // Default filling runs after explicit contract values are placed, so an explicit value
            // always takes precedence over a default.
            var objectIdGenerator = _propertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator;
            foreach (var conceptPropertySource in conceptPropertySourcesWithDefaultValue)
            {
                // Sources whose default property holds no direct value are skipped.
                var defaultPropertyValue = conceptPropertySource.DefaultPropertyValueProperty.DirectPropValue;
                if (defaultPropertyValue == null)
                {
                    continue;
                }

                var newOwnersForDefaultValue = new List<IPropertyOwnerScopeItem>();
                // Owners still lacking a value for this source are wrapped as scope items. The two
                // branches cover an owner with no entry at all and one whose entry lacks this
                // source.
                foreach (var owner in ownersData.All)
                {
                    if (!assignedPropValueData.AssignedPropValuesDictionary.TryGetValue(owner.Data, out Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>> tuple))
                    {
                        newOwnersForDefaultValue.Add(new PropertyOwnerScopeItem(owner, objectIdGenerator));
                    }
                    else if (!tuple.Item2.ContainsKey(conceptPropertySource))
                    {
                        newOwnersForDefaultValue.Add(new PropertyOwnerScopeItem(owner, objectIdGenerator));
                    }
                }

                if (newOwnersForDefaultValue.Count == 0)
                {
                    continue;
                }

                // Contract.Contains, given the scope cache information, returns the scope items it
                // accepts, and only those owners receive the default; e.g. five owners lacking a
                // value, two of them accepted, gives two new defaults.
                foreach (var propertyOwnerScopeItem in conceptPropertySource.Contract.Contains(newOwnersForDefaultValue, scopeTemporaryCacheInformation))
                {
                    var propertyOwner = propertyOwnerScopeItem.PropertyOwner;
                    if (!assignedPropValueData.AssignedPropValuesDictionary.TryGetValue(propertyOwner.Data, out Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>> tuple))
                    {
                        tuple = new Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>(propertyOwner, new Dictionary<IPropertyQualifier, IAssignedPropValue>());
                        assignedPropValueData.AssignedPropValuesDictionary.Add(propertyOwner.Data, tuple);
                    }

                    // Skips an owner that already has a value for this source, so a source that
                    // repeats in the input cannot make Add throw.
                    if (!tuple.Item2.ContainsKey(conceptPropertySource))
                    {
                        tuple.Item2.Add(conceptPropertySource, defaultPropertyValue);
                    }
                }
            }

            // Direct values are keyed by their property definition. Values whose direct owner is
            // not an IPropertyOwner are skipped.
            foreach (var propValue in assignedPropValueData.DirectPropValues)
            {
                if (!(propValue.DirectOwner is IPropertyOwner owner))
                {
                    continue;
                }

                if (!assignedPropValueData.AssignedPropValuesDictionary.TryGetValue(owner.Data, out Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>> tuple))
                {
                    tuple = new Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>(owner, new Dictionary<IPropertyQualifier, IAssignedPropValue>());
                    assignedPropValueData.AssignedPropValuesDictionary.Add(owner.Data, tuple);
                }

                var propertyDefinition = propValue.PropDef;
                tuple.Item2.Add(propertyDefinition, propValue);
            }

            // Only persistent owners are checked. When the callback denies access, the owner's
            // entry is replaced by one that keeps only keys among the concept property sources of
            // the builtin concepts for the owner's type id. All other qualifiers are dropped.
            foreach (var propertyValueOwner in ownersData.PersistentOwners)
            {
                if (!assignedPropValueData.Callback.CheckAccess(propertyValueOwner))
                {
                    if (assignedPropValueData.AssignedPropValuesDictionary.TryGetValue(propertyValueOwner.Data, out Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>> tuple))
                    {
                        var validPropertyQualifiers = new HashSet<IConceptPropertySource>(
                            _propertiesModelRegistry.ConceptsPackageRegistry.GetBuiltinConcepts(((IIdentificable)propertyValueOwner).TypeId).SelectMany(t => t.ConceptPropertySources));

                        assignedPropValueData.AssignedPropValuesDictionary[propertyValueOwner.Data] =
                            new Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>(
                                propertyValueOwner,
                                tuple.Item2.Where(t => validPropertyQualifiers.Contains<IPropertyQualifier>(t.Key))
                                .ToDictionary(t => t.Key, t => t.Value));
                    }
                }
            }

            return assignedPropValueData;
        }

        /// <summary>
        /// The comparison type is read from the definition's meta. The public overload first
        /// resolves any qualifier to its definition through GetPropDef.
        /// </summary>
        private PropertyDefinitionMixedComparisonType GetComparisonType(IPropertyDefinition propertyDefinition)
        {
            return propertyDefinition.Meta.PropertyDefinitionMixedComparisonType;
        }

        public PropertyDefinitionMixedComparisonType GetComparisonType(IPropertyQualifier propertyQualifier)
        {
            return GetComparisonType(propertyQualifier.GetPropDef());
        }

        /// <summary>
        /// Builds a 32-bit FNV-1a hash over the format code followed only by the fields that format
        /// uses, so unused fields do not change the hash.
        /// </summary>
        private int CalculateUnmeasuredDoublePropertyValueHash(PropValueDoubleFormat formatType, double value, double minValue, double maxValue)
        {
            using (var byteStream = new System.IO.MemoryStream())
            {
                // BitConverter writes in machine byte order. Simple hashes 4 + 8 = 12 bytes, Range
                // 4 + 16 = 20 bytes, and Tolerance and NumberInRange 4 + 24 = 28 bytes.
                byteStream.WriteBytes(BitConverter.GetBytes((int)formatType));
                switch (formatType)
                {
                    case PropValueDoubleFormat.Simple:
                        byteStream.WriteBytes(BitConverter.GetBytes(value));
                        break;
                    case PropValueDoubleFormat.Range:
                        byteStream.WriteBytes(BitConverter.GetBytes(minValue));
                        byteStream.WriteBytes(BitConverter.GetBytes(maxValue));
                        break;
                    case PropValueDoubleFormat.Tolerance:
                    case PropValueDoubleFormat.NumberInRange:
                        byteStream.WriteBytes(BitConverter.GetBytes(value));
                        byteStream.WriteBytes(BitConverter.GetBytes(minValue));
                        byteStream.WriteBytes(BitConverter.GetBytes(maxValue));
                        break;
                    default:
                        // An unknown format throws ArgumentOutOfRangeException before any hash is
                        // computed.
                        throw new ArgumentOutOfRangeException();
                }
                return Fnv1A.ComputeHash32(byteStream.ToArray());
            }
        }

        public bool TryGetUnmeasuredDoublePropertyValue(PropValueDoubleFormat formatType, double value, double minValue, double maxValue, out IUnmeasuredDoublePropertyValue unmeasuredDoublePropertyValue)
        {
            // The stored Hash column narrows the search to candidates with the same hash, and only
            // those candidates are compared in memory.
            var hash = CalculateUnmeasuredDoublePropertyValueHash(formatType, value, minValue, maxValue);
            var query = _objectManager.CreateSearchQuery(UnmeasuredDoublePropertyValueData.RunTimeClass());
            query.Where(typeof(UnmeasuredDoublePropertyValueData), "Hash", ComparisonMethod.Equal, hash);
            // A candidate matches when its format equals formatType and its value and minimum are
            // approximately equal to the arguments. The first match is returned through the out
            // parameter.
            var result = query.Execute<IUnmeasuredDoublePropertyValueData>()
                .Select(data => _propertiesModelRegistry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUnmeasuredDoublePropertyValue(data))
                .FirstOrDefault(propertyValue => propertyValue.FormatType == formatType &&
                    propertyValue.Value.AreAboutEqual(value) &&
                    propertyValue.MinValue.AreAboutEqual(minValue));

            if (result != null)
            {
                unmeasuredDoublePropertyValue = result;
                return true;
            }

            unmeasuredDoublePropertyValue = null;
            return false;
        }

        public IUnmeasuredDoublePropertyValue CreateUnmeasuredDoublePropertyValue(CoreObjectStorageType storageType, PropValueDoubleFormat formatType, double value, double minValue, double maxValue)
        {
            var hash = CalculateUnmeasuredDoublePropertyValueHash(formatType, value, minValue, maxValue);
            // The hash comes from the same helper TryGetUnmeasuredDoublePropertyValue uses, so a
            // value created here can be found there by its Hash column. The attribute keys are
            // taken from the data class's member names.
            var attrs = new Dictionary<string, object>
            {
                { nameof(UnmeasuredDoublePropertyValueData.Hash), hash },
                { nameof(UnmeasuredDoublePropertyValueData.FormatType), formatType },
                { nameof(UnmeasuredDoublePropertyValueData.Value), value },
                { nameof(UnmeasuredDoublePropertyValueData.MinValue), minValue },
                { nameof(UnmeasuredDoublePropertyValueData.MaxValue), maxValue },
            };

            // The storage type is chosen by the caller, unlike CreateUniqueConceptPropertyValue
            // and CreateInheritableTableSettings, which always use Persistent storage.
            var data = _objectManager.Create<UnmeasuredDoublePropertyValueData>(storageType, attrs);
            return ModelObjectsFactory.CreateUnmeasuredDoublePropertyValue(data);
        }
    }
}
