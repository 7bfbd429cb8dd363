/*
 * Manages the property data of a single property owner. It exposes the owner's contract and
 * property collections as lazily built model members, and it realizes or removes contracts
 * (concepts) on the owner. It writes, deletes and checks the uniqueness of property values. Every
 * value change is pushed along inheritance and link chains, from a realization to its cloned
 * realizations and from a property implementation to its cloned implementations. Owner-property
 * views are cached per options behind weak references under a lock and refreshed after a contract
 * is removed. A protection level is packed into spare bits of the owner's hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    /// <summary>
    /// Each instance serves exactly one owner. Most collection data is read from and written to
    /// _owner.Data, and model wrappers are built through the package factories of _registry.
    /// </summary>
    public class PropertyValueOwnerBehavior : CustomPropertyValueOwnerBehavior, IPropertyValueOwnerBehavior
    {
        private readonly IPropertyOwner _owner;
        /// <summary>
        /// Guards _ownerPropertiesCache. EnsureOwnerProperties and RefreshOwnerProperties are the
        /// only places that touch the dictionary, and both do so under this lock.
        /// </summary>
        private readonly object _lockProp = new object();

        private readonly IPropertiesModelRegistry _registry;
        private readonly ISubscriptionsManager _subscriptionsManager;
        private readonly IMembersFactory _membersFactory;

        /// <summary>
        /// One slot per options value. An entry stays in the dictionary after its target has been
        /// collected, and EnsureOwnerProperties puts a fresh instance into the same WeakReference.
        /// </summary>
        private readonly Dictionary<OwnerPropertiesOptions, WeakReference<IOwnerProperties>> _ownerPropertiesCache =
            new Dictionary<OwnerPropertiesOptions, WeakReference<IOwnerProperties>>();

        /// <summary>
        /// Each field is passed by ref to the members factory, so the member it stores there can be
        /// reused by later property reads while it is still alive. Holding it weakly lets it be
        /// collected when nothing else uses it.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IContract>> _allContractsMember;
        private WeakReference<IStoredCollectionMember<IContract>> _realizedContractMember;
        private WeakReference<ICalculatedCollectionMember<IContract>> _realizedContractsMember;
        private WeakReference<IStoredCollectionMember<IContractRealization>> _contractRealizationDataMember;
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _contractPropertySourceMember;
        private WeakReference<IStoredCollectionMember<IContractPropValue>> _conceptPropValueDataMember;
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _directFormulaSourceMember;
        private WeakReference<ICalculatedCollectionMember<IConcept>> _inheritedConceptsMember;
        private WeakReference<IStoredCollectionMember<IOwnerFormula>> _ownerFormulaDataMember;
        private WeakReference<IStoredCollectionMember<IPropertyImplementation>> _propertyImplementationDataMember;
        private WeakReference<IStoredCollectionMember<IPropertyQualifier>> _propertyQualifierMember;

        /// <summary>
        /// The base receives the same owner and registry. The members factory is read once from the
        /// common registry and used by every collection property below.
        /// </summary>
        public PropertyValueOwnerBehavior(IPropertyOwner owner, ISubscriptionsManager subscriptionsManager,
            IPropertiesModelRegistry registry)
            : base(owner, registry)
        {
            _owner = owner;
            _subscriptionsManager = subscriptionsManager;
            _registry = registry;
            _membersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        /// <summary>
        /// Reads and writes the raw hash held in the owner's data; SetProtection and
        /// TryGetProtection interpret its bits.
        /// </summary>
        public int Hash
        {
            get { return _owner.Data.Hash; }

            set
            {
                _owner.Data.Hash = value;
            }
        }

        /// <summary>
        /// Calculated member: its collection comes from DeriveAllContracts and depends on the
        /// publishers returned by SubscribeAllContracts.
        /// </summary>
        public IModelCollection<IContract> AllContracts =>
            _membersFactory.EnsureCalculatedCollectionMember(ref _allContractsMember, _owner, DeriveAllContracts,
                SubscribeAllContracts, "AllContracts").Collection;

        /// <summary>
        /// Stored member holding the contracts the owner explicitly realizes. It is distinct from
        /// RealizedContracts below, which is calculated from it plus PropDef.
        /// </summary>
        public IModelCollection<IContract> RealizedContract =>
            _membersFactory.EnsureStoredCollectionMember(ref _realizedContractMember, () => _owner.Data.RealizedContract,
                _owner, "RealizedContract").Collection;

        /// <summary>
        /// Calculated from GetExplicitRealizedContracts and tied to RealizedContract and PropDef
        /// through SubscribeRealizedContracts.
        /// </summary>
        public IModelCollection<IContract> RealizedContracts =>
            _membersFactory.EnsureCalculatedCollectionMember(ref _realizedContractsMember, _owner,
                GetExplicitRealizedContracts, SubscribeRealizedContracts, "RealizedContracts").Collection;

        /// <summary>
        /// This and the following stored members wrap the matching collection of the owner's data
        /// directly, under the member name given as the last argument.
        /// </summary>
        public IModelCollection<IContractRealization> ContractRealization =>
            _membersFactory.EnsureStoredCollectionMember(ref _contractRealizationDataMember, _owner.Data.ContractRealizationData,
                _owner, "ContractRealization").Collection;

        public IModelCollection<IContractPropertySource> ContractPropertySource =>
            _membersFactory.EnsureStoredCollectionMember(ref _contractPropertySourceMember,
                _owner.Data.ContractPropertySource, _owner, "ContractPropertySource").Collection;

        public IModelCollection<IContractPropValue> ContractPropValueData =>
            _membersFactory.EnsureStoredCollectionMember(ref _conceptPropValueDataMember, _owner.Data.ContractPropValueData,
                _owner, "ContractPropValueData").Collection;

        public IModelCollection<IContractPropertySource> DirectFormulaSource =>
            _membersFactory.EnsureStoredCollectionMember(ref _directFormulaSourceMember, _owner.Data.DirectFormulaSource,
                _owner, "DirectFormulaSource").Collection;

        /// <summary>
        /// Calculated from DeriveInheritedConcepts and tied to AllContracts, so it follows any
        /// change in the owner's full contract list.
        /// </summary>
        public IModelCollection<IConcept> InheritedConcepts =>
            _membersFactory.EnsureCalculatedCollectionMember(ref _inheritedConceptsMember, _owner, DeriveInheritedConcepts,
                SubscribeInheritedConcepts, "InheritedConcepts").Collection;

        public IModelCollection<IOwnerFormula> OwnerFormulaData =>
            _membersFactory.EnsureStoredCollectionMember(ref _ownerFormulaDataMember, _owner.Data.OwnerFormulaData,
                _owner, "OwnerFormulaData").Collection;

        public IModelCollection<IPropertyImplementation> PropertyImplementationData =>
            _membersFactory.EnsureStoredCollectionMember(ref _propertyImplementationDataMember,
                _owner.Data.PropertyImplementationData, _owner, "PropertyImplementationData").Collection;

        public IModelCollection<IPropertyQualifier> PropertyQualifier =>
            _membersFactory.EnsureStoredCollectionMember(ref _propertyQualifierMember, _owner.Data.PropertyQualifier,
                _owner, "PropertyQualifier").Collection;

        /// <summary>
        /// Uses the cached instance for OwnerPropertiesOptions.Default with events enabled.
        /// </summary>
        public List<IProperty> Properties => GetOwnerProperties(false).Properties;

        /// <summary>
        /// Always goes through the per-options cache, so repeated calls with the same options share
        /// one IOwnerProperties while it is alive.
        /// </summary>
        public List<IProperty> GetProperties(
            OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
        {
            return EnsureOwnerProperties(options).Properties;
        }

        /// <summary>
        /// The data layer does the ensure, get or remove on the role; the registry's factory wraps
        /// the returned data object as a model object. A null argument is passed down as null data.
        /// </summary>
        public IContractRealization EnsureRoleRealizedContract(IContract obj)
        {
            return _registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractRealization(
                _owner.Data.EnsureRoleRealizedContract(obj?.Data));
        }

        public IContractRealization GetRoleRealizedContract(IContract obj)
        {
            return _registry.ContractsPackageRegistry.ModelObjectsFactory.CreateContractRealization(
                _owner.Data.GetRoleRealizedContract(obj?.Data));
        }

        public bool RemoveRoleRealizedContract(IContract obj)
        {
            return _owner.Data.RemoveRoleRealizedContract(obj?.Data);
        }

        /// <summary>
        /// Same pattern for the contract-property-source role: the data object is wrapped as an
        /// IContractPropValue through the ownership package factory.
        /// </summary>
        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateContractPropValue(
                _owner.Data.EnsureRoleContractPropertySource(obj?.Data));
        }

        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateContractPropValue(
                _owner.Data.GetRoleContractPropertySource(obj?.Data));
        }

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj)
        {
            return _owner.Data.RemoveRoleContractPropertySource(obj?.Data);
        }

        /// <summary>
        /// Direct-formula-source role, wrapped as an IOwnerFormula through the formulas package
        /// factory.
        /// </summary>
        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateOwnerFormula(
                _owner.Data.EnsureRoleDirectFormulaSource(obj?.Data));
        }

        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateOwnerFormula(
                _owner.Data.GetRoleDirectFormulaSource(obj?.Data));
        }

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _owner.Data.RemoveRoleDirectFormulaSource(obj?.Data);
        }

        /// <summary>
        /// Property-qualifier role, wrapped as an IPropertyImplementation. CreateClonedPropertyImpl
        /// and the link code below rely on this role to hold OriginImpl and ClonedImpls.
        /// </summary>
        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyImplementation(
                _owner.Data.EnsureRolePropertyQualifier(obj?.Data));
        }

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyImplementation(
                _owner.Data.GetRolePropertyQualifier(obj?.Data));
        }

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _owner.Data.RemoveRolePropertyQualifier(obj?.Data);
        }

        /// <summary>
        /// Looks the code up with no contract and ignoreEvents set to true. As a result, each call
        /// builds a new, uncached owner-properties instance with all options.
        /// </summary>
        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return GetProperty(propDefCode, null, true)?.Value;
        }

        /// <summary>
        /// With ignoreEvents true this builds a throwaway instance. With false it reuses the cached
        /// one for OwnerPropertiesOptions.All.
        /// </summary>
        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents)
        {
            return GetOwnerProperties(OwnerPropertiesOptions.All, ignoreEvents).GetProperty(propDefCode, contract);
        }

        public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents)
        {
            return GetOwnerProperties(OwnerPropertiesOptions.All, ignoreEvents).GetProperty(qualifier);
        }

        /// <summary>
        /// Returns the cached instance for these options, creating it when the slot is missing or
        /// its target was collected. The conceptAppointer only takes effect when an instance is
        /// created; a live cached instance ignores it.
        /// </summary>
        private IOwnerProperties EnsureOwnerProperties(
            OwnerPropertiesOptions options,
            IConceptAppointer conceptAppointer = null)
        {
            lock (_lockProp)
            {
                // First request for these options: an empty weak reference is registered so the
                // next step can fill it.
                if (!_ownerPropertiesCache.TryGetValue(options, out var reference))
                {
                    reference = new WeakReference<IOwnerProperties>(null);
                    _ownerPropertiesCache.Add(options, reference);
                }

                if (!reference.TryGetTarget(out var ownerProperties))
                {
                    // Creating inside the lock ensures that two threads asking for the same
                    // options cannot both store different instances.
                    ownerProperties = CreateOwnerProperties(options, conceptAppointer);

                    reference.SetTarget(ownerProperties);
                }

                return ownerProperties;
            }
        }

        /// <summary>
        /// The protection callback comes from the wrappers data that the owner's object manager
        /// ensures for this registry. It is handed, with the options and appointer, to the new
        /// OwnerProperties.
        /// </summary>
        private OwnerProperties.OwnerProperties CreateOwnerProperties(
            OwnerPropertiesOptions options,
            IConceptAppointer conceptAppointer = null)
        {
            var checkProtectionCallback = _owner.Data.ObjectManager.EnsureWrappersData(_registry)
                .CheckProtectionCallback;

            return new OwnerProperties.OwnerProperties(_owner, _registry, _subscriptionsManager, options,
                checkProtectionCallback, conceptAppointer);
        }

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents)
        {
            return GetOwnerProperties(OwnerPropertiesOptions.Default, ignoreEvents);
        }

        /// <summary>
        /// When events are to be ignored, the IgnoreEvents flag is added and a new instance is
        /// built on every call. That instance is never put in the cache, so RefreshOwnerProperties
        /// never reaches it.
        /// </summary>
        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
        {
            if (!ignoreEvents)
                return EnsureOwnerProperties(options);

            var ownerProperties = CreateOwnerProperties(options | OwnerPropertiesOptions.IgnoreEvents);
            return ownerProperties;
        }

        /// <summary>
        /// RealizedContracts is recalculated when the stored RealizedContract collection or PropDef
        /// changes. Those are the two inputs of GetExplicitRealizedContracts.
        /// </summary>
        private IList<IPublisher> SubscribeRealizedContracts()
        {
            return new List<IPublisher> {RealizedContract, _owner.PropDef};
        }

        /// <summary>
        /// Clears bits 3–4 of each byte of the identifier's 32-bit hash (mask 0xE7E7E7E7) and
        /// stores the protection pairs there. Bits 7–6 go to 28–27, bits 5–4 to 20–19, bits 3–2 to
        /// 12–11 and bits 1–0 to 4–3. For example, protection 0x81 sets bit 28 and bit 3, and
        /// TryGetProtection decodes them back to 0x80 | 0x01.
        /// </summary>
        public void SetProtection(byte protection)
        {
            var hash = (int)((Fnv1A.ComputeHash32(_owner.Identifier.ToByteArray()) &
                              0xE7E7E7E7) |
                             (((uint)(protection & 0b11000000)) << 21) |
                             (((uint)(protection & 0b00110000)) << 15) |
                             (((uint)(protection & 0b00001100)) << 9) |
                             (((uint)(protection & 0b00000011)) << 3));

            _owner.Hash = hash;
        }

        private IEnumerable<IContract> DeriveAllContracts()
        {
            return GetAllContracts();
        }

        /// <summary>
        /// Builds an ordered list without duplicates. It starts with OwnConcept if it is realized,
        /// then the most specific builtin concepts for the owner type, then the optional
        /// appointer's concepts, then the owner's auto-appointed concepts, and finally the realized
        /// contracts sorted by name. A contract met twice keeps its first position.
        /// </summary>
        public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null)
        {
            // A table row carries only the definition of the table value that owns it, so none of
            // the concept sources below apply.
            if (_owner is ITablePropertyRow row)
            {
                return new List<IContract>
                {
                    row.OwningValue.Definition
                };
            }

            var uniqueContracts = new HashSet<IContract>();
            var allContracts = new List<IContract>();

            var concept = _registry.ConceptsPackageRegistry.OwnConcept;
            if (_owner.RealizedContracts.Contains(concept))
                AddInAllContracts(uniqueContracts, allContracts, concept);

            // Builtin concepts for the owner's TypeId are reduced first, so a builtin concept and
            // the builtin concepts related to it by IsSubFor yield one entry.
            var builtinConcepts = GetBuiltinConcepts();

            AddRangeInAllContracts(uniqueContracts, allContracts, GetHighIndependentConcepts(builtinConcepts));

            if (conceptAppointer != null)
                AddRangeInAllContracts(uniqueContracts, allContracts, conceptAppointer.GetAutoAppointedConcepts());

            AddRangeInAllContracts(uniqueContracts, allContracts, _owner.AutoAppointedConcepts);
            // Realized contracts are sorted by name so their order in AllContracts stays stable
            // regardless of storage order. OwnConcept, if realized, was already added first and is
            // skipped here as a duplicate.
            AddRangeInAllContracts(uniqueContracts, allContracts, _owner.RealizedContracts.OrderBy(t => t.Name));

            return allContracts;
        }

        /// <summary>
        /// Explicit realizations come from the stored collection. OwnConcept is added whenever the
        /// owner has any PropDef entries, even though it is not stored there.
        /// </summary>
        private IEnumerable<IContract> GetExplicitRealizedContracts()
        {
            var set = new HashSet<IContract>(_owner.RealizedContract);

            if (_owner.PropDef.Any())
                set.Add(_registry.ConceptsPackageRegistry.OwnConcept);

            return set;
        }

        /// <summary>
        /// Public form of the reduction used by GetAllContracts. StaticAssignDirect and
        /// IsValueValidByUniqueness use it to redirect builtin sources.
        /// </summary>
        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
        {
            var builtinConcepts = GetBuiltinConcepts();

            return GetHighIndependentConcepts(builtinConcepts);
        }

        /// <summary>
        /// Pairs every concept of AllContracts with every other one and keeps those that are
        /// IsSubFor another. For example, [A, B, C] with B and C sub for A gives {B, C}. The
        /// pairing is quadratic in the concept count; the set removes repeats when a concept is sub
        /// for several others.
        /// </summary>
        private IEnumerable<IConcept> DeriveInheritedConcepts()
        {
            var allConcepts = _owner.AllContracts.OfType<IConcept>().ToList();
            return allConcepts.SelectMany(concept1 => allConcepts, (concept1, concept2) => new {concept1, concept2})
                .Where(a => a.concept1 != a.concept2)
                .Where(a => a.concept2.IsSubFor(a.concept1))
                .Select(x => x.concept2).ToHashSet();
        }

        /// <summary>
        /// Returns an existing realization as it is. Otherwise a new one is created only if
        /// CanRealizeContract allows it, and null means the contract cannot be realized on this
        /// owner.
        /// </summary>
        public IContractRealization RealizeContract(IContract contract)
        {
            if (_owner == null || contract == null)
                return null;

            var relizedContract = _owner.GetRoleRealizedContract(contract);
            if (relizedContract != null)
                return relizedContract;

            if (!CanRealizeContract(contract))
                return null;

            return InnerRealizeContract(contract);
        }

        /// <summary>
        /// Rejects null, OwnConcept and contracts that already have a realization. A special
        /// concept is accepted only when it is among the most specific builtin concepts of the
        /// owner's type.
        /// </summary>
        public bool CanRealizeContract(IContract contract)
        {
            if (contract == null)
                return false;

            var specialConceptExists = _registry.ConceptsPackageRegistry.IsSpecialConcept(contract);
            var candidateConceptIsSpecial = _registry.ConceptsPackageRegistry
                .GetHighIndependentConcepts(GetBuiltinConcepts()).Contains(contract);

            // True when the contract is not special, or when it is special but builtin for this
            // owner.
            var specialConceptNotExists = !specialConceptExists || candidateConceptIsSpecial;

            if (_registry.ConceptsPackageRegistry.OwnConcept == contract || !specialConceptNotExists)
                return false;

            return _owner.GetRoleRealizedContract(contract) == null;
        }

        /// <summary>
        /// Pushes the owner's current value for this source both down the concept-inheritance chain
        /// and out to linked property implementations.
        /// </summary>
        public void ClonePropertyValue(IContractPropertySource contractPropertySource)
        {
            CloneConceptPropertyValues(contractPropertySource);
            CloneLinkedPropertyValues(contractPropertySource);
        }

        /// <summary>
        /// Writes the value on this owner and propagates it if it changed. The value is then also
        /// written on each origin realization that keeps its own values, unless this realization
        /// has broken inheritance. If no realization is passed, the contract is realized on the
        /// spot; if that fails, only the direct write happens.
        /// </summary>
        public void StaticAssign(
            IContractPropertySource contractPropertySource,
            IPropertyValue propertyValue,
            IMeasureUnit measureUnit,
            IContractRealization contractRealization = null)
        {
            //Непосредственное присваивание. 
            if (StaticAssignDirect(contractPropertySource, propertyValue, measureUnit))
                ClonePropertyValue(contractPropertySource);

            //Если realization == null, тогда не смогли реализовать Контракт на объекте
            if (contractRealization == null)
            {
                // Goes through the owner so the full RealizeContract checks apply, including
                // CanRealizeContract.
                contractRealization = _owner.RealizeContract(contractPropertySource.Contract);
                if (contractRealization == null)
                    return;
            }

            //Если не концепт, значит присваивать нечего, так как каждый контракт должен реализовываться концептом
            if (!(contractPropertySource is IConceptPropertySource sourceConceptPropertySource))
                return;

            //Если концепт, то надо проверить совпадение Наследования Концептов
            //Если есть явно заданные значения - значит Концепт разорвал наследование и тут нечего делать.
            if (contractRealization.HasOwnPropertyValues() || !sourceConceptPropertySource.IsInherited)
                return;

            //Если не разорвал Наследование.
            foreach (var realization in contractRealization.OriginImpl)
            {
                // Only origins that hold their own values need the write, because the others take
                // the value by inheritance anyway. The source is mapped to the origin concept's
                // matching source, and the write is propagated from there only if it changed
                // something.
                if (realization.HasOwnPropertyValues())
                {
                    if (realization.Contract is IConcept concept)
                    {
                        var propertyDestSource =
                            concept.GetInheritedFromConceptPropertySource(sourceConceptPropertySource);
                        if (propertyDestSource != null && StaticAssignDirect(
                                propertyDestSource, propertyValue,
                                measureUnit))
                            ClonePropertyValue(propertyDestSource);
                    }
                }
            }
        }

        /// <summary>
        /// Null values always pass. A unique source fails when the registry already has a value
        /// with the same hash and signature in the source's unique area. A table column marked
        /// unique in table does the same check, limited to the row's owning table value.
        /// contractPropertySource must not be null.
        /// </summary>
        public bool IsValueValidByUniqueness(
            IContractPropertySource contractPropertySource,
            IPropertyValue propertyValue,
            IMeasureUnit measureUnit,
            IContractRealization contractRealization = null)
        {
            if (propertyValue == null)
                return true;

            // Builtin sources are redirected to the matching source of the first most specific
            // builtin concept that has one. StaticAssignDirect does the same, so the check and the
            // write use the same area.
            if (GetBuiltinConcepts().Contains(contractPropertySource!.Contract))
            {
                foreach (var concept in GetHighIndependentBuiltinConcepts())
                {
                    if (concept.GetConceptPropertySource(contractPropertySource.PropertySource) is
                        { } conceptPropertySource)
                    {
                        contractPropertySource = conceptPropertySource;
                        break;
                    }
                }
            }

            var hash = propertyValue.Hash;
            var signature = propertyValue.GetSignature();

            // A null scope means the check is global across the unique-values area.
            if (contractPropertySource.IsUnique)
                return _registry.GetUniqueConceptPropertyValue(contractPropertySource.UniqueValuesAreaKeyId,
                    hash, signature, null) == null;

            // Per-table uniqueness only applies when the owner is a row and the source is a column
            // with IsUniqueInTable; otherwise the value is valid.
            if (_owner is ITablePropertyRow tablePropertyRow)
            {
                if (contractPropertySource is ITablePropertyDefinitionColumn tablePropertyDefinitionColumn &&
                    tablePropertyDefinitionColumn.IsUniqueInTable)
                    return _registry.GetUniqueConceptPropertyValue(contractPropertySource.UniqueValuesAreaKeyId,
                        hash, signature, tablePropertyRow.OwningValue) == null;
            }

            return true;
        }

        /// <summary>
        /// Mirror of StaticAssign for removal: it deletes the owner's own value, propagates if
        /// something was removed, then deletes on origin realizations that keep their own values.
        /// Non-concept sources stop right after the deletion, without any propagation.
        /// </summary>
        public void StaticDelete(IContractPropertySource contractPropertySource,
            IContractRealization contractRealization = null)
        {
            var deletedFlag = DeleteContractPropValueBy(contractPropertySource);
            if (!(contractPropertySource is IConceptPropertySource sourceConceptPropertySource))
                return;

            if (deletedFlag)
                ClonePropertyValue(sourceConceptPropertySource);

            // Without a given realization it is looked up by the source's concept. Unlike
            // StaticAssign, nothing is realized here, and a missing realization ends the call.
            if (contractRealization == null)
                contractRealization = _owner.GetRoleRealizedContract(sourceConceptPropertySource.Concept);

            if (contractRealization == null || contractRealization.HasOwnPropertyValues()
                                            || !sourceConceptPropertySource.IsInherited)
            {
                return;
            }

            // For each origin that keeps its own values, the value is removed from the matching
            // inherited source. Propagation runs only where a stored value was actually removed.
            foreach (var realization in contractRealization.OriginImpl)
            {
                if (realization.HasOwnPropertyValues())
                {
                    if (realization.Contract is IConcept concept)
                    {
                        var propertyDestSource =
                            concept.GetInheritedFromConceptPropertySource(sourceConceptPropertySource);
                        if (propertyDestSource != null && DeleteContractPropValueBy(propertyDestSource))
                            ClonePropertyValue(propertyDestSource);
                    }
                }
            }
        }

        /// <summary>
        /// Cutting OriginImpl first detaches this owner's implementation from its linked origin
        /// before its value is deleted.
        /// </summary>
        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
        {
            var impl = _owner.GetRolePropertyQualifier(conceptPropertySource);
            if (impl != null)
                impl.OriginImpl = null;

            StaticDelete(conceptPropertySource);
        }

        /// <summary>
        /// Returns false and raises nothing when no value is stored. Otherwise it deletes the
        /// stored value and raises a change from the old value to null, with the source's contract
        /// and prop def. Callers use the result to decide whether to propagate.
        /// </summary>
        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
        {
            //Удалить значение из собственных ContractPropValues, чтобы подхватилась наследованная по IsOwn 
            var contractPropValue = _owner.GetRoleContractPropertySource(conceptPropertySource);
            if (contractPropValue == null)
                return false;

            var oldPropertyValue = contractPropValue?.PropertyValue;

            contractPropValue.Delete();
            _owner.OnPropertyValueChanged(oldPropertyValue, null, conceptPropertySource.Contract,
                conceptPropertySource!.GetPropDef());
            return true;
        }

        /// <summary>
        /// Writes the value into this owner's own stored value for the source, creating the stored
        /// entry if needed. It returns true only when the value or the measure unit changed; that
        /// result is the signal every caller uses to continue propagation. A null value throws
        /// ArgumentException.
        /// </summary>
        public bool StaticAssignDirect(
            IContractPropertySource contractPropertySource,
            IPropertyValue propertyValue,
            IMeasureUnit measureUnit)
        {
            if (propertyValue == null)
                throw new ArgumentException("propertyValue");

            // Same redirection as IsValueValidByUniqueness: a source of a builtin concept is
            // swapped for the matching source of the first most specific builtin concept that has
            // one.
            if (GetBuiltinConcepts().Contains(contractPropertySource.Contract))
            {
                foreach (var concept in GetHighIndependentBuiltinConcepts())
                {
                    if (concept.GetConceptPropertySource(contractPropertySource.PropertySource) is
                        { } conceptPropertySource)
                    {
                        contractPropertySource = conceptPropertySource;
                        break;
                    }
                }
            }

            var contractPropValue = _owner.EnsureRoleContractPropertySource(contractPropertySource);

            // Values are compared with Equals, measure units with the != operator. With an equal
            // value and the same unit, nothing is written and no change event is raised.
            var isValueChanged =
                !Equals(contractPropValue.PropertyValue, propertyValue) ||
                contractPropValue.MeasureUnit != measureUnit;

            if (!isValueChanged)
                return false;

            var oldPropValue = contractPropValue?.PropertyValue;
            contractPropValue.PropertyValue = propertyValue;
            contractPropValue.MeasureUnit = measureUnit;

            // Unique values are re-registered globally (null scope) and, for rows with a
            // unique-in-table column, again under the owning table value. Both registrations can
            // happen for one write.
            if (contractPropertySource.IsUnique)
                contractPropValue.UpdateUniqueValuesAssign(contractPropertySource, propertyValue, null);

            if (_owner is ITablePropertyRow tablePropertyRow)
            {
                if (contractPropertySource is ITablePropertyDefinitionColumn tablePropertyDefinitionColumn &&
                    tablePropertyDefinitionColumn.IsUniqueInTable)
                    contractPropValue.UpdateUniqueValuesAssign(contractPropertySource, propertyValue,
                        tablePropertyRow.OwningValue);
            }

            // The change event reports the contract together with the definition of the property
            // source, after both stored fields are updated.
            _owner.OnPropertyValueChanged(oldPropValue, propertyValue, contractPropertySource!.Contract,
                contractPropertySource!.PropertySource.Definition);
            return true;
        }

        /// <summary>
        /// Builtin concepts depend only on the owner's TypeId and are fetched from the registry
        /// each time.
        /// </summary>
        private IList<IConcept> GetBuiltinConcepts()
        {
            return _registry.ConceptsPackageRegistry.GetBuiltinConcepts(_owner.TypeId);
        }

        /// <summary>
        /// Contract property sources resolve to the owner's stored value and property definitions
        /// to its PropDef role. Any other qualifier type throws ArgumentOutOfRangeException.
        /// </summary>
        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier)
        {
            return propertyQualifier switch
            {
                IContractPropertySource contractPropertySource =>
                    _owner.GetRoleContractPropertySource(contractPropertySource),
                IPropertyDefinition propertyDefinition => _owner.GetRolePropDef(propertyDefinition),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Propagates every property source of the contract in turn. ChangeOwnPropertyValues uses
        /// it to pull values from an origin contract.
        /// </summary>
        public void ClonePropertyValues(IContract contract)
        {
            foreach (var conceptPropertySource in contract.ContractPropertySources)
                ClonePropertyValue(conceptPropertySource);
        }

        public bool CanDerealizeContract(IContract contract)
        {
            //Недопустимо удалять Концепт "Объект" и автоназначенные концепты.
            if (contract == null || contract == _registry.ConceptsPackageRegistry.OwnConcept || _owner.AutoAppointedConcepts.Contains(contract))
                return false;

            // Beyond the excluded contracts, removal needs an existing realization on this owner.
            return _owner.GetRoleRealizedContract(contract) != null;
        }

        /// <summary>
        /// OwnConcept counts as realized when the owner has any direct prop value data. Other
        /// contracts count when they are builtin, realized or auto-appointed. A concept also counts
        /// when any such concept IsSubFor it.
        /// </summary>
        public bool Realizes(IContract contract)
        {
            if (contract == null)
                return false;

            if (contract == _registry.ConceptsPackageRegistry.OwnConcept)
                return DirectPropValueData.Any();

            var realizedContracts = GetRealizedContracts();
            if (realizedContracts.Contains(contract))
                return true;

            if (contract is IConcept concept)
                return realizedContracts.OfType<IConcept>().Any(t => t.IsSubFor(concept));

            return false;
        }

        /// <summary>
        /// Uses the cached instance for the given options, with events enabled.
        /// </summary>
        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
        {
            var ownerProperties = EnsureOwnerProperties(options);
            return ownerProperties.GetAllSuitableProperties(qualifier);
        }

        /// <summary>
        /// Checks that removal is allowed and then removes the realization and every value and
        /// property implementation tied to the contract. Afterwards the object is marked as
        /// auto-modified, its link sources are updated and the cached property views are refreshed.
        /// </summary>
        public bool DerealizeContract(IContract contract)
        {
            if (!CanDerealizeContract(contract))
                return false;

            var contractRealization = _owner.GetRoleRealizedContract(contract);
            if (contractRealization == null)
                return false;

            // Cloned realizations are marked as keeping their own values before deletion.
            // CloneConceptPropertyValues then skips them, except for reference-type properties, so
            // they keep their values when this owner's values are removed below.
            foreach (var contractRealizationCloned in contractRealization.ClonedImpl)
                contractRealizationCloned.OwnPropertyValues = true;

            //Удалить все явные значения concept свойств.
            DeleteContractPropertyValues(contract);

            //Удалить концепт реализацию.
            contractRealization.Delete();

            // Удалить все привязанные свойства по концепту.
            var properties = _owner.PropertyImplementationData.Where(t =>
                    t.PropertyQualifier is IConceptPropertySource sourceConceptPropertySource &&
                    sourceConceptPropertySource.Concept == contract).ToList();

            // The implementations were collected with ToList beforehand, so the loop runs over a
            // fixed list while each one is deleted.
            foreach (var property in properties)
                property.Delete();

            //Выставить автоизменение для объекта. (для рисования отличающихся концептов)
            _registry.RegisterAutoModifiedObject(_owner);

            if (_owner is ILinkInstance linkInstance)
                linkInstance.UpdateModifiedDateOfSources();

            // Cached views may still list properties of the removed contract, so each live one is
            // refreshed.
            RefreshOwnerProperties();

            return true;
        }

        /// <summary>
        /// Only the snapshot of references is taken under _lockProp. Refresh is called outside it,
        /// and collected entries are skipped.
        /// </summary>
        private void RefreshOwnerProperties()
        {
            List<WeakReference<IOwnerProperties>> propertiesReferences;
            lock (_lockProp)
            {
                propertiesReferences = _ownerPropertiesCache
                    .Select(keyValuePair => keyValuePair.Value).ToList();
            }
            foreach (var reference in propertiesReferences)
            {
                if (reference.TryGetTarget(out var ownerProperties))
                    ownerProperties.Refresh();
            }
        }

        /// <summary>
        /// Rows take their contracts from the owning table value only, so they have nothing to
        /// listen to.
        /// </summary>
        private IList<IPublisher> SubscribeAllContracts()
        {
            if (_owner is ITablePropertyRow)
                return new List<IPublisher>();

            return new List<IPublisher> {_owner.RealizedContracts, _owner.AutoAppointedConcepts};
        }

        /// <summary>
        /// InheritedConcepts depends only on AllContracts.
        /// </summary>
        private IPublisher SubscribeInheritedConcepts()
        {
            return _owner.AllContracts;
        }

        /// <summary>
        /// Returns 0 when the hash does not match the identifier. Callers that must tell that apart
        /// from an actual level 0 use TryGetProtection.
        /// </summary>
        public byte GetProtection()
        {
            if (!TryGetProtection(out var result))
                return 0;

            return result;
        }

        /// <summary>
        /// Checks that the non-protection bits of the stored hash still equal those of the
        /// identifier's hash, then reads the four two-bit fields back into one byte.
        /// </summary>
        public bool TryGetProtection(out byte protection)
        {
            var hash = _owner.Hash;

            var hashToCheck = Fnv1A.ComputeHash32(_owner.Identifier.ToByteArray());

            protection = 0;
            // Any difference outside the protection bits means the hash was not produced by
            // SetProtection for this identifier. In that case the result is false and protection
            // stays 0.
            if (((hash ^ hashToCheck) & 0xE7E7E7E7) != 0)
                return false;

            // Reverses SetProtection: bits 28–27 go to 7–6, 20–19 to 5–4, 12–11 to 3–2 and 4–3 to
            // 1–0.
            protection = (byte)(((hash & 0x18000000) >> 21) | ((hash & 0x180000) >> 15) | ((hash & 0x1800) >> 9) |
                                ((hash & 0x18) >> 3));

            return true;
        }

        /// <summary>
        /// Takes the default properties with events enabled and has each property copy itself to
        /// the destination owner.
        /// </summary>
        public void CopyPropertyValues(IPropertyOwner dstOwner)
        {
            var properties = _owner.GetOwnerProperties(false).Properties;

            foreach (var property in properties)
                property.AddSelfCopyTo(dstOwner);
        }

        /// <summary>
        /// True when this owner's implementation for the qualifier exists and is linked to an
        /// origin implementation.
        /// </summary>
        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
        {
            return _owner.GetRolePropertyQualifier(clonedPropertyQualifier)?.OriginImpl != null;
        }

        /// <summary>
        /// Links this owner's property for the source to the matching property of the destination
        /// owner. It then copies the destination's current value here, or deletes the local value
        /// when there is no link instance or no value. A source that is not linked throws.
        /// </summary>
        public void StaticAssignLinked(IContractPropertySource contractPropertySource,
            IPropertyOwner destinationPropertyOwner)
        {
            if (!contractPropertySource.IsLinked)
            {
                throw new InvalidOperationException(
                    string.Format(StringResources.PropertySourceIsNotLinked, contractPropertySource.DisplayName));
            }

            var propertySource = contractPropertySource.PropertySource;

            IPropertyImplementation propertyImplementation;
            switch (propertySource.PropertyState)
            {
                // With an unknown state the source has nothing to link, so the call does nothing.
                case PropertySourceState.Unknown:
                    return;
                // A simple property cannot be linked, so reaching this case with a linked source
                // throws.
                case PropertySourceState.SimpleProperty:
                    throw new InvalidOperationException();
                // The destination keeps the origin implementation, for its own definition or for
                // the linked concept source, and this owner keeps the cloned one.
                case PropertySourceState.LinkToOwnProperty:
                    propertyImplementation =
                        destinationPropertyOwner.CreateClonedPropertyImpl(propertySource.Definition, _owner,
                            contractPropertySource);
                    break;
                case PropertySourceState.LinkToConceptProperty:
                    propertyImplementation = destinationPropertyOwner.CreateClonedPropertyImpl(
                        propertySource.LinkedConceptPropertySource,
                        _owner, contractPropertySource);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (propertyImplementation == null)
                return;

            // Finds the actual link between the two owners through the link definition end; both
            // owners are passed as ILinkable.
            var linkInstance = propertySource.LinkDefinitionEnd.GetLinkMember(_owner as ILinkable,
                destinationPropertyOwner as ILinkable);

            if (linkInstance == null)
            {
                //Если связь отсутствует, то нужно удалить фигурирующие значения
                StaticDelete(contractPropertySource);
                return;
            }

            // The cloned implementation remembers which link instance it follows.
            propertyImplementation.LinkInstance = linkInstance;

            // Reads the value stored on the origin's owner for the origin's qualifier, which is
            // the destination's value.
            var destAssignedPropertyValue = GetAssignedPropValue(propertyImplementation.OriginImpl);

            if (destAssignedPropertyValue != null)
            {
                // A stored entry with no value is inconsistent and raises a synchronization error
                // instead of copying null.
                if (destAssignedPropertyValue.PropertyValue == null)
                    throw new InvalidOperationException(StringResources.PropertyImplementationLinkedPropertySyncError);

                StaticAssign(contractPropertySource, destAssignedPropertyValue.PropertyValue,
                    destAssignedPropertyValue.MeasureUnit);
            }
            else
            {
                //Если в оригинальном свойство отсутствует значение для связи, значит необходимо удалить данные у назначения
                StaticDelete(contractPropertySource);
            }
        }

        /// <summary>
        /// Ensures an implementation for the origin qualifier on this owner and one for the cloned
        /// qualifier on the target, then points the cloned one at the origin. Calling it again
        /// reuses both roles.
        /// </summary>
        public IPropertyImplementation CreateClonedPropertyImpl(
            IPropertyQualifier originPropertyQualifier,
            IPropertyOwner targetPropertyOwner,
            IPropertyQualifier clonedPropertyQualifier)
        {
            var propertyImplementation = _owner.EnsureRolePropertyQualifier(originPropertyQualifier);
            var clonedPropertyImpl = targetPropertyOwner.EnsureRolePropertyQualifier(clonedPropertyQualifier);

            clonedPropertyImpl.OriginImpl = propertyImplementation;
            return clonedPropertyImpl;
        }

        /// <summary>
        /// For each implementation, deletes the value on its own owner and propagates the deletion
        /// from there when something was removed.
        /// </summary>
        public void DeleteLinkedPropertyValues(IEnumerable<IPropertyImplementation> propertyImplementations)
        {
            foreach (var impl in propertyImplementations)
            {
                var clonedPropertyOwner = impl.PropOwnerImpl;
                // The cast throws InvalidCastException if an implementation's qualifier is not a
                // contract property source.
                var conceptPropertySource = (IContractPropertySource) impl.PropertyQualifier;

                if (clonedPropertyOwner.DeleteContractPropValueBy(conceptPropertySource))
                {
                    if (conceptPropertySource is IConceptPropertySource cps)
                        clonedPropertyOwner.ClonePropertyValue(cps);
                }
            }
        }

        /// <summary>
        /// Returns the realized contracts plus every super concept of each realized concept, with
        /// no duplicates.
        /// </summary>
        public ISet<IContract> GetRealizedContractsAndAllAncestorsForConcepts()
        {
            var contracts = GetRealizedContracts();
            var uniqueContracts = new HashSet<IContract>(contracts);

            var concepts = contracts.OfType<IConcept>().ToArray();

            // FetchAllSuperConcepts is called on the whole array before AllSuperConcepts is read.
            _registry.ConceptsPackageRegistry.FetchAllSuperConcepts(concepts);
            foreach (var concept in concepts.SelectMany(t => t.AllSuperConcepts))
                uniqueContracts.Add(concept);

            return uniqueContracts;
        }

        /// <summary>
        /// Builds a new set on each call from the builtin concepts of the owner type, the realized
        /// contracts and the auto-appointed concepts.
        /// </summary>
        public ISet<IContract> GetRealizedContracts()
        {
            return new HashSet<IContract>(GetBuiltinConcepts()
                .Union(_owner.RealizedContracts)
                .Union(_owner.AutoAppointedConcepts));
        }

        /// <summary>
        /// Adds a conceptual property without raising events. It is assigned the source's default
        /// value and unit when defaults are enabled and a default value exists; otherwise it gets a
        /// default value proxy from the prop def with the inner measure unit, stored as persistent.
        /// </summary>
        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            var property = _registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreateConceptualProperty(_owner, contractPropertySource, OwnerPropertyOptions.DefaultNoEvents);

            if (contractPropertySource.IsDefaultEnabled)
            {
                if (contractPropertySource.DefaultPropertyValueProperty?.Value != null)
                {
                    property.Assign(contractPropertySource.DefaultPropertyValueProperty.Value,
                        contractPropertySource.DefaultPropertyValueProperty.MeasureUnit);
                    return;
                }
            }

            property.Assign(contractPropertySource.GetPropDef().CreateDefaultPropertyValueProxy(),
                contractPropertySource.InnerMeasureUnit, CoreObjectStorageType.Persistent);
        }

        /// <summary>
        /// Returns the realization only when the contract itself is in GetRealizedContracts.
        /// </summary>
        public IContractRealization GetActualContractRealization(IContract contract)
        {
            return GetRealizationInternal(contract);
        }

        /// <summary>
        /// Like GetActualContractRealization, but a concept may also be served by a realized
        /// concept that IsSubFor it.
        /// </summary>
        public IContractRealization GetManualContractRealization(IContract contract)
        {
            return GetRealizationInternal(contract, true);
        }

        private IContractRealization GetRealizationInternal(IContract contract, bool searchInheritors = false)
        {
            var realizedContracts = GetRealizedContracts();

            if (realizedContracts.Contains(contract))
                return _owner.GetRoleRealizedContract(contract);

            // Takes the first realized concept that IsSubFor the requested one, in set enumeration
            // order.
            if (searchInheritors && contract is IConcept concept)
            {
                var firstConceptImpl =
                    realizedContracts.OfType<IConcept>().FirstOrDefault(c => c.IsSubFor(concept));

                if (firstConceptImpl != null)
                    return _owner.GetRoleRealizedContract(firstConceptImpl);
            }

            return null;
        }

        /// <summary>
        /// Keeps only concepts that no kept concept IsSubFor. A newcomer that IsSubFor a kept one
        /// replaces it in place. For example, [A, B] with B sub for A gives [B]: A is kept, then B
        /// replaces it. The input [B, A] gives [B] too, since A is dropped. Unrelated concepts are
        /// appended in input order.
        /// </summary>
        private IEnumerable<IConcept> GetHighIndependentConcepts(ICollection<IConcept> inputConcepts)
        {
            var inputHighIndependentConcepts = new List<IConcept>(inputConcepts.Count);
            foreach (var concept in inputConcepts)
            {
                var independent = true;
                for (var i = 0; i < inputHighIndependentConcepts.Count; i++)
                {
                    var independentConcept = inputHighIndependentConcepts[i];
                    if (independentConcept.IsSubFor(concept))
                    {
                        independent = false;
                        break;
                    }

                    if (concept.IsSubFor(independentConcept))
                    {
                        inputHighIndependentConcepts[i] = concept;
                        independent = false;
                        break;
                    }
                }

                if (independent)
                    inputHighIndependentConcepts.Add(concept);
            }

            return inputHighIndependentConcepts;
        }

        /// <summary>
        /// The set's Add returns false for a repeat, so the list keeps each contract once, at its
        /// first position.
        /// </summary>
        private static void AddInAllContracts(ISet<IContract> uniqueContracts, IList<IContract> allContracts,
            IContract contract)
        {
            if (uniqueContracts.Add(contract))
                allContracts.Add(contract);
        }

        private void AddRangeInAllContracts(ISet<IContract> uniqueContracts, IList<IContract> allContracts,
            IEnumerable<IContract> contracts)
        {
            foreach (var contract in contracts)
                AddInAllContracts(uniqueContracts, allContracts, contract);
        }

        /// <summary>
        /// Pushes this owner's value for a concept source to every cloned realization of the
        /// source's contract. The value goes to the source that the clone's concept inherits from
        /// it, and is assigned or deleted to match. Each clone that changes propagates further, so
        /// the recursion stops where nothing changes.
        /// </summary>
        private void CloneConceptPropertyValues(IContractPropertySource contractPropertySource)
        {
            //Проверить, надо ли распространять данные вниз.
            var contract = contractPropertySource.Contract;
            var contractRealizationSource = _owner.GetRoleRealizedContract(contract);
            if (contractRealizationSource == null)
                return;

            foreach (var execSoftwareImpl in contractRealizationSource.ClonedImpl)
            {
                // Clones that keep their own values are left alone, except for properties whose
                // definition is a reference type.
                if (execSoftwareImpl.HasOwnPropertyValues() &&
                    contractPropertySource.PropertySource?.GetPropertyDefinition()?.IsReferenceType != true)
                    continue;

                if (!(execSoftwareImpl.Contract is IConcept conceptDest))
                    continue;

                if (!(contractPropertySource is IConceptPropertySource conceptSourceSource))
                    continue;

                // If the clone's concept has no source inherited from this one, there is nothing
                // to sync.
                var propertyDestSource = conceptDest.GetInheritedFromConceptPropertySource(conceptSourceSource);
                if (propertyDestSource == null)
                    continue;

                //Надо получить значение из наследования.
                var assignedPropertyValue = GetAssignedPropValue(contractPropertySource);
                if (assignedPropertyValue != null)
                {
                    var propertyValue = assignedPropertyValue.PropertyValue;
                    // An assigned entry with a null value is treated as out of sync and throws.
                    if (propertyValue == null)
                        throw new InvalidOperationException(StringResources.PropertyValueOwnerErrorSyncData);

                    //Ссылочные типы клонируются только по флагу OwnPropertyValues
                    if (propertyValue.IsReferenceType && execSoftwareImpl.OwnPropertyValues)
                        propertyValue = propertyValue.MakeCopy();

                    // Propagates further only from the clone whose value actually changed.
                    if (StaticAssignDirect(propertyDestSource, propertyValue,
                            assignedPropertyValue.MeasureUnit))
                        ClonePropertyValue(propertyDestSource);
                }
                else
                {
                    // No value here means the clone's inherited value is removed too; propagation
                    // continues only if something was deleted.
                    if (DeleteContractPropValueBy(propertyDestSource))
                        ClonePropertyValue(propertyDestSource);
                }
            }
        }

        /// <summary>
        /// Creates the realization, fills defaults through the MDM manager, marks the owner as
        /// auto-modified and updates link sources. An existing realization is returned unchanged.
        /// </summary>
        private IContractRealization InnerRealizeContract(IContract contract)
        {
            if (_owner == null || contract == null)
                return null;

            var role = _owner.GetRoleRealizedContract(contract);
            if (role != null)
                return role;

            var contractRealization = CreateContractRealization(contract);

            //Заполнить данными по умолчанию (если включен флаг)
            _registry.MdmPackageRegistry.MdmManager.AssignDefaults(_owner, contract);

            //Выставить автоизменение для объекта. (для рисования отличающихся концептов)
            _registry.RegisterAutoModifiedObject(_owner);

            if (_owner is ILinkInstance linkInstance)
                linkInstance.UpdateModifiedDateOfSources();

            return contractRealization;
        }

        private IContractRealization CreateContractRealization(IContract contract)
        {
            var contractRealization = _owner.EnsureRoleRealizedContract(contract);
            // A new realization starts with its own property values.
            contractRealization.Options |= ConceptImplementationOptions.OwnPropertyValues;

            //Установить в ExecuteConcept-реализации ссылки на Origin-объекты
            ApplyConceptImplementationInheritance(contractRealization);
            return contractRealization;
        }

        /// <summary>
        /// Connects the new realization with the owner's other realizations whose concepts relate
        /// to it by IsSubFor. If the new concept IsSubFor the other, the other becomes its origin;
        /// in the reverse case the new one becomes the other's origin. It then lets the realization
        /// reconcile its values.
        /// </summary>
        private void ApplyConceptImplementationInheritance(IContractRealization contractRealization)
        {
            var conceptual = contractRealization.Conceptual;
            var contract = contractRealization.Contract;

            // Iterates the conceptual owner's realizations, skipping the new one itself.
            foreach (var execSoftwareImpl in conceptual.ContractRealization)
                // пропускаем текущий объект
                if (contractRealization != execSoftwareImpl)
                {
                    var contractInList = execSoftwareImpl.Contract;
                    if (contract is IConcept concept && contractInList is IConcept conceptInList)
                    {
                        if (concept.IsSubFor(conceptInList))
                            contractRealization.EnsureRoleOriginImpl(execSoftwareImpl).OriginConcept = conceptInList;
                        else if (conceptInList.IsSubFor(concept))
                            execSoftwareImpl.EnsureRoleOriginImpl(contractRealization).OriginConcept = concept;
                    }
                }

            // Runs after all origin links are set, so the value sync sees the full inheritance.
            contractRealization.ChangeOwnPropertyValues();
        }

        /// <summary>
        /// A realization with its own values pulls the value of every linked contract property
        /// source from that source's origin implementation. A realization without its own values
        /// takes its values from each origin realization's contract.
        /// </summary>
        public void ChangeOwnPropertyValues(IContractRealization contractRealization)
        {
            var conceptual = contractRealization.Conceptual;
            if (contractRealization.HasOwnPropertyValues())
            {
                foreach (var conceptPropertySrcDest in contractRealization.Contract.GetLinkedContractPropertySources())
                {
                    var conceptQualifierDest = conceptual.GetRolePropertyQualifier(conceptPropertySrcDest);
                    var conceptQualifierSrc = conceptQualifierDest?.OriginImpl;

                    conceptQualifierSrc?.CloneLinkedPropertyValue(conceptQualifierDest);
                }
            }
            else
            {
                foreach (var execImplOrs in contractRealization.OriginImpl)
                    conceptual.ClonePropertyValues(execImplOrs.Contract);
            }
        }

        /// <summary>
        /// Pushes the linked value from this owner's implementation to every implementation cloned
        /// from it. Nothing happens if the owner has no implementation for the qualifier.
        /// </summary>
        private void CloneLinkedPropertyValues(IPropertyQualifier propertyQualifier)
        {
            var mainPropertyImpl = _owner.GetRolePropertyQualifier(propertyQualifier);

            if (mainPropertyImpl == null)
                return;

            foreach (var impl in mainPropertyImpl.ClonedImpls)
                mainPropertyImpl.CloneLinkedPropertyValue(impl);
        }

        /// <summary>
        /// Deletes every stored value of the contract's sources and propagates each deletion that
        /// removed something.
        /// </summary>
        private void DeleteContractPropertyValues(IContract contract)
        {
            foreach (var conceptPropertySource in contract.ContractPropertySources)
                if (DeleteContractPropValueBy(conceptPropertySource))
                    ClonePropertyValue(conceptPropertySource);
        }

        /// <summary>
        /// Asks the owner of the implementation, which may be another owner, for the value it
        /// stores for the implementation's qualifier.
        /// </summary>
        private IAssignedPropValue GetAssignedPropValue(IPropertyImplementation propertyImplementation)
        {
            return propertyImplementation.PropOwnerImpl.GetAssignedPropValue(propertyImplementation.PropertyQualifier);
        }
    }
}
