/*
 * Declares the registry of the ownership package, the entry point for looking up, prefetching and
 * creating owner-related model objects. It exposes the typed factory and the collection of direct
 * property values, and Init receives the properties model registry it works alongside. Other
 * members resolve property qualifiers for a contract and definition, find owners and assigned
 * values, answer data-layer requests about contract property sources, and create unique, table and
 * unmeasured double values.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    public interface IOwnershipPackageRegistry : IModelRegistry
    {
        /// <summary>
        /// Narrows the factory to IOwnershipPackageFactory, so callers reach the typed creation
        /// methods without casting.
        /// </summary>
        IOwnershipPackageFactory ModelObjectsFactory { get; }

        IModelCollection<IDirectPropValue> AllDirectPropValues { get; }

        void Init(IPropertiesModelRegistry propertiesModelRegistry);

        /// <summary>
        /// Prefetch comes as a single-owner form and a batch form; in the batch form the
        /// ISwitchCallback defaults to null, so callers may omit it.
        /// </summary>
        void Prefetch(IPropertyOwner propertyOwner);

        void Prefetch(IList<IPropertyOwner> propValueOwners, ISwitchCallback switchCallback = null);

        /// <summary>
        /// Returns every qualifier found for the contract and definition pair, whereas
        /// DetectNotLinkedPropertyQualifier returns a single qualifier.
        /// </summary>
        IEnumerable<IPropertyQualifier> DetectPropertyQualifiers(IContract contract,
                                                                 IPropertyDefinition propertyDefinition);

        IPropertyQualifier DetectNotLinkedPropertyQualifier(
            IContract contract,
            IPropertyDefinition propertyDefinition);

        /// <summary>
        /// Returns the general IProperty, keyed by a qualifier, whereas the factory's direct,
        /// conceptual and contract variants are keyed by a definition or source.
        /// </summary>
        IProperty CreateProperty(
            IPropertyValueOwner propertyValueOwner,
            IPropertyQualifier propertyQualifier,
            OwnerPropertyOptions options);

        /// <summary>
        /// Returns owners as an ISet, so an owner appears at most once; the second overload selects
        /// by contract and definition instead of by source.
        /// </summary>
        ISet<IPropertyOwner> GetAssignedPropertyValueOwners(IContractPropertySource contractPropertySource);

        ISet<IPropertyOwner> GetAssignedPropertyValueOwners(IContract contract,
                                                            IPropertyDefinition propertyDefinition);

        /// <summary>
        /// Creates a unique value for a source from a Guid signature, an int hash and the table
        /// value it belongs to.
        /// </summary>
        IUniqueConceptPropertyValue CreateUniqueConceptPropertyValue(IContractPropertySource sourceConceptPropertySource,
                                                                   Guid signature, int hash,
                                                                   ITablePropertyValue tablePropertyValue);

        IInheritableTableSettings CreateInheritableTableSettings();

        /// <summary>
        /// The second overload takes an existing settings object as its source.
        /// </summary>
        IInheritableTableSettings CreateInheritableTableSettings(IInheritableTableSettings sourceTableSettings);

        /// <summary>
        /// Both Request… methods map a contract property value to a CoreObjectIdentifier, one for
        /// its property source and one for its owner.
        /// </summary>
        CoreObjectIdentifier RequestConceptPropValueConceptPropertySourceIdentifier(
            IContractPropValue contractPropValue);

        CoreObjectIdentifier RequestConceptPropValuePropValueOwnerIdentifier(IContractPropValue contractPropValue);

        IEnumerable<IPropertyOwner> GetPropValueOwnersByIdentifiers(List<CoreObjectIdentifier> propValueOwnerIdentifiers);

        IHierarchicalTableSettings CreateHierarchicalTableSettings(IStructureItemWithTableSettings item);

        ICustomTableSettings CreateCustomTableSettings(IStructureItemWithTableSettings item);

        /// <summary>
        /// Has the same signature as GetAssignedPropValues; the result is keyed by each owner's
        /// data, and each entry pairs the owner with a dictionary from qualifier to assigned value.
        /// </summary>
        Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>>
            SafeGetAssignedPropValues(IEnumerable<IPropertyOwner> propertyValueOwners,
                                      IEnumerable<IPropertyQualifier> propertyQualifiers,
                                      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation,
                                      ICheckProtectionCallback callback);

        IRunTimeClass GetPropValueRunTimeClass(PropertyDefinitionType propDefType);

        IEnumerable<DataObject> RequestPropValuesByContractPropertySource(IContractPropertySource contractPropertySource);

        /// <summary>
        /// The Count variant below returns an int for the same source, so callers can size the
        /// result without enumerating the data objects.
        /// </summary>
        IEnumerable<DataObject> RequestContractPropValuesByContractPropertySource(IContractPropertySource contractPropertySource);

        int RequestContractPropValuesByContractPropertySourceCount(IContractPropertySource contractPropertySource);

        /// <summary>
        /// Owners can be looked up by Guid or by their data record.
        /// </summary>
        IPropertyOwner GetPropertyValueOwner(Guid id);

        IPropertyOwner GetPropertyValueOwner(IPropertyOwnerData data);

        Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>>
            GetAssignedPropValues(IEnumerable<IPropertyOwner> propertyValueOwners,
                                  IEnumerable<IPropertyQualifier> propertyQualifiers,
                                  ScopeTemporaryCacheInformation scopeTemporaryCacheInformation,
                                  ICheckProtectionCallback callback);

        IEnumerable<IConceptualProperty> GetAllConceptualProperties(IContractPropertySource conceptPropertySource,
                                                                    IEnumerable<IPropertyOwner> propValueOwnerRefs);

        PropertyDefinitionMixedComparisonType GetComparisonType(IPropertyQualifier propertyQualifier);

        /// <summary>
        /// Follows the Try pattern: the bool reports success, and the value is returned through the
        /// out parameter.
        /// </summary>
        bool TryGetUnmeasuredDoublePropertyValue(PropValueDoubleFormat formatType, double value,
                                                 double minValue, double maxValue,
                                                 out IUnmeasuredDoublePropertyValue unmeasuredDoublePropertyValue);

        /// <summary>
        /// Takes the same format, value and bounds as the Try method, plus a storage type, and
        /// returns the created value directly.
        /// </summary>
        IUnmeasuredDoublePropertyValue CreateUnmeasuredDoublePropertyValue(CoreObjectStorageType storageType,
                                           PropValueDoubleFormat formatType,
                                           double value,
                                           double minValue,
                                           double maxValue);
    }
}
