/*
 * Creates and looks up the search model's wrapper objects: property sources, simple, complex and
 * stored conditions, and comparing and compatibility conditions. Most create methods follow the
 * same steps: they fill a dictionary keyed by data-property names, have the inherited object
 * manager create the data object in the requested storage type, wrap it through
 * ModelObjectsFactory, and then set wrapper-level values. Lookups by Guid go through the base
 * GetAbleToHaveIdObject, limited to one runtime class, while lookups by data object only wrap the
 * data. Init must run before SearchObjects, because it supplies the properties registry that each
 * PropertyConditionScope receives. GetPropertySourceStateSafe works out the property-source kind
 * from which of its three arguments are non-null.
 */
using Welletec.Polynom.Engine.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Collection;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using EnumerableExtensions = Welletec.Polynom.Common.Extensions.EnumerableExtensions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class SearchPackageRegistry : ModelRegistry, ISearchPackageRegistry
    {
        /// <summary>
        /// Used only to build the cached stored collection member behind AllPropertySources.
        /// </summary>
        private readonly IMembersFactory _collectionWrappersFactory;

        /// <summary>
        /// Passed by ref to EnsureStoredCollectionMember so the member can be cached here. Because
        /// it is held weakly, the cache does not keep the member alive.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropertySource>> _allPropertySourcesMember;
        /// <summary>
        /// Set only by Init and null until then. SearchObjects hands it to every scope it builds
        /// without checking it.
        /// </summary>
        private IPropertiesModelRegistry _propertiesModelRegistry;

        /// <summary>
        /// The same factory goes to the base and to the typed ModelObjectsFactory property, so
        /// search-specific create methods can be called without casting.
        /// </summary>
        public SearchPackageRegistry(ISearchPackageFactory modelObjectsFactory, 
            IMembersFactory collectionWrappersFactory,
            ICoreObjectManager objectManager) 
            : base(modelObjectsFactory, objectManager)
        {
            _collectionWrappersFactory = collectionWrappersFactory;
            ModelObjectsFactory = modelObjectsFactory;
        }

        /// <summary>
        /// Kept separate from the constructor, so the properties registry can be supplied after
        /// this registry exists. Call it before SearchObjects.
        /// </summary>
        public void Init(IPropertiesModelRegistry propertiesModelRegistry)
        {
            _propertiesModelRegistry = propertiesModelRegistry;
        }

        /// <summary>
        /// Exposes every IPropertySourceData instance known to the object manager as wrapped model
        /// objects. The member is registered on this registry under the property's own name.
        /// </summary>
        public IModelCollection<IPropertySource> AllPropertySources =>
            _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allPropertySourcesMember, _objectManager.AllInstances<IPropertySourceData>(), this, nameof(AllPropertySources)).Collection;

        /// <summary>
        /// Creates a property source for a plain property definition. The data object gets a fresh
        /// random Guid, the caller-supplied state and the owning contract's data, and
        /// CompleteCreate then attaches the definition. The state is not checked against the
        /// arguments; GetPropertySourceStateSafe can derive a matching one.
        /// </summary>
        public IPropertySource CreatePropertySource(IContract contract, 
            IPropertyDefinition propertyDefinition, PropertySourceState propertySourceState, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
        {
            // Contract is dereferenced here, so a null contract throws before any data object is
            // created.
            var data = new Dictionary<string, object>
            {
                { nameof(PropertySourceData.Id), Guid.NewGuid() },
                { nameof(IPropertySourceData.PropertyState), propertySourceState},
                { nameof(PropertySourceData.OwnerContract), contract.Data }
            };
            var dataObj = _objectManager.Create<PropertySourceData>(storageType, data);

            var propertySource = ModelObjectsFactory.CreatePropertySource(dataObj);
            // CompleteCreate runs on the wrapper only after the data object exists, because the
            // wrapper is built from that data.
            propertySource.CompleteCreate(propertyDefinition);

            return propertySource;
        }

        /// <summary>
        /// Same steps as above, but CompleteCreate also receives the link definition end. This is
        /// the property-plus-link combination that GetState calls LinkToOwnProperty.
        /// </summary>
        public IPropertySource CreatePropertySource(IContract contract,
            IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, PropertySourceState propertySourceState, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(PropertySourceData.Id), Guid.NewGuid() },
                { nameof(IPropertySourceData.PropertyState), propertySourceState},
                { nameof(PropertySourceData.OwnerContract), contract.Data }
            };

            var propertySourceData = _objectManager.Create<PropertySourceData>(storageType, data);

            var propertySource = ModelObjectsFactory.CreatePropertySource(propertySourceData);
            propertySource.CompleteCreate(propertyDefinition, linkDefinitionEnd);

            return propertySource;
        }

        /// <summary>
        /// Variant for a link to a concept's property source instead of a property definition,
        /// matching the LinkToConceptProperty case in GetState.
        /// </summary>
        public IPropertySource CreatePropertySource(IContract contract,
            IConceptPropertySource linkedConceptPropertySource, ILinkDefinitionEnd linkDefinitionEnd, PropertySourceState propertySourceState, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(PropertySourceData.Id), Guid.NewGuid() },
                { nameof(IPropertySourceData.PropertyState), propertySourceState},
                { nameof(PropertySourceData.OwnerContract), contract.Data }
            };

            var propertySourceData = _objectManager.Create<PropertySourceData>(storageType, data);

            var propertySource = ModelObjectsFactory.CreatePropertySource(propertySourceData);
            propertySource.CompleteCreate(linkedConceptPropertySource, linkDefinitionEnd);

            return propertySource;
        }

        /// <summary>
        /// Loads the source's contract property sources lazily and returns true as soon as one has
        /// any value data. An empty collection, or one where every entry has no values, gives
        /// false.
        /// </summary>
        public bool GetPropertySourceHasValues(IPropertySource propertySource)
        {
            if (propertySource.Data.ContractPropertySources.GetLazyObjects<IContractPropertySourceData>().Any(cps => cps.ContractPropValueData.Any()))
                return true;
            return false;
        }

        /// <summary>
        /// Typed view of the factory that every create and get method below uses for wrapping.
        /// </summary>
        public ISearchPackageFactory ModelObjectsFactory { get; }
        /// <summary>
        /// Runs no search itself. It only builds a PropertyConditionScope from the arguments and
        /// the registry set by Init.
        /// </summary>
        public PropertyConditionScope SearchObjects(IContract contract, IPropertyDefinition propertyDefinition,
            ILinkDefinitionEnd linkDefinitionEnd, int operation, int options, IPropertyValueProxy proxy,
            bool useApplicability)
        {
            var scope = new PropertyConditionScope(_propertiesModelRegistry, contract, propertyDefinition, operation, options, proxy, useApplicability);
            return scope;
        }

        /// <summary>
        /// Creates the complex condition with the caller's id, and the wrapper is enabled right
        /// after creation, so new complex conditions start enabled.
        /// </summary>
        public IComplexCondition CreateComplexCondition(Guid id, CoreObjectStorageType storageType)
        {
            var data = new Dictionary<string, object>
            {
                {nameof(ComplexConditionData.Id), id },
            };
            var dataObj = _objectManager.Create<ComplexConditionData>(storageType, data);
            var wrapperObj = ModelObjectsFactory.CreateComplexCondition(dataObj);
            wrapperObj.Enabled = true;

            return wrapperObj;
        }

        /// <summary>
        /// Uses a comb Guid, as do all condition creators here, unlike the random Guid.NewGuid used
        /// for property sources.
        /// </summary>
        public IComplexCondition CreateComplexCondition(CoreObjectStorageType storageType)
        {
            return CreateComplexCondition(CombGuidHelper.NewGuid(), storageType);
        }

        /// <summary>
        /// Looks up by id, limited to the stored-condition runtime class. A non-null result of
        /// another type would fail the cast, while a null result passes through.
        /// </summary>
        public IStoredCondition GetStoredCondition(Guid id)
        {
            return (IStoredCondition)GetAbleToHaveIdObject(id, new[] { StoredConditionData.RunTimeClass() });
        }

        /// <summary>
        /// Wraps the given data object directly with no lookup. The parameter is a data object
        /// despite its name.
        /// </summary>
        public IStoredCondition GetStoredCondition(IStoredConditionData id)
        {
            return ModelObjectsFactory.CreateStoredCondition(id);
        }

        /// <summary>
        /// The overloads below all reach the private core method with enabled set to true. Each one
        /// fills exactly one of target qualifier, property definition, or property definition plus
        /// contract, and leaves the rest null.
        /// </summary>
        public ISimpleCondition CreateSimpleCondition(ISearchConditionTargetQualifier searchConditionTargetQualifier, CoreObjectStorageType storageType)
        {
            return CreateSimpleCondition(CombGuidHelper.NewGuid(), searchConditionTargetQualifier, storageType);
        }

        public ISimpleCondition CreateSimpleCondition(Guid id, ISearchConditionTargetQualifier searchConditionTargetQualifier, CoreObjectStorageType storageType)
        {
            return CreateSimpleCondition(id, storageType, true, null, null, searchConditionTargetQualifier);
        }

        public ISimpleCondition CreateSimpleCondition(IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType)
        {
            return CreateSimpleCondition(CombGuidHelper.NewGuid(), propertyDefinition, storageType);
        }
        public ISimpleCondition CreateSimpleCondition(Guid id, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType)
        {
            return CreateSimpleCondition(id, storageType, true, propertyDefinition, null, null);
        }
        public ISimpleCondition CreateSimpleCondition(IContract contract, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType)
        {
            return CreateSimpleCondition(CombGuidHelper.NewGuid(), contract, propertyDefinition, storageType);
        }

        public ISimpleCondition CreateSimpleCondition(Guid id, IContract contract, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType)
        {
            return CreateSimpleCondition(id, storageType, true, propertyDefinition, contract, null);
        }

        /// <summary>
        /// Stored conditions are always created persistent. userOptions is dereferenced and so must
        /// be non-null, while a null ownerScope is stored as a null reference. The id is a new comb
        /// Guid.
        /// </summary>
        public IStoredCondition CreateStoredCondition(IUserOptions userOptions, string storedConditionName, IComplexCondition complexCondition, IOwnerScope ownerScope)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(StoredConditionData.UserOptions), userOptions.Data },
                { nameof(StoredConditionData.Name), storedConditionName },
                { nameof(StoredConditionData.OwnerScope), ownerScope?.Data },
                { nameof(StoredConditionData.Id), CombGuidHelper.NewGuid() }
            };
            var dataObj = _objectManager.Create<StoredConditionData>(CoreObjectStorageType.Persistent, data);
            IStoredCondition wrapperObj = ModelObjectsFactory.CreateStoredCondition(dataObj);
            // The condition is assigned through the wrapper after creation, not placed in the data
            // dictionary.
            wrapperObj.Condition = complexCondition;

            return wrapperObj;
        }

        /// <summary>
        /// Only public path that lets the caller choose the enabled flag. It generates the id.
        /// </summary>
        public ISimpleCondition CreateSimpleCondition(CoreObjectStorageType storageType, bool enabled, IPropertyDefinition propertyDefinition, IContract contract, ISearchConditionTargetQualifier searchConditionTargetQualifier)
        {
            return CreateSimpleCondition(CombGuidHelper.NewGuid(), storageType, enabled, propertyDefinition, contract, searchConditionTargetQualifier);
        }

        /// <summary>
        /// Builds an enabled condition with no contract, then sets operation, options and the
        /// assigned value. The value is assigned with Persistent storage whatever
        /// coreObjectStorageType the condition itself uses.
        /// </summary>
        public ISimpleCondition CreateSimpleCondition(CoreObjectStorageType coreObjectStorageType, IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options, IPropertyValueCommon propertyValue)
        {
            var simpleCondition = CreateSimpleCondition(coreObjectStorageType, true, propertyQualifierAsDefinition, null, searchConditionTargetQualifier);
            simpleCondition.Operation = operation;
            simpleCondition.Options = options;
            simpleCondition.AssignedPropValueProperty.Assign(propertyValue, null, CoreObjectStorageType.Persistent);

            return simpleCondition;
        }

        /// <summary>
        /// Core creator that every simple-condition overload funnels into. A null definition,
        /// contract or qualifier is stored as a null reference via the null-conditional Data
        /// access. Enabled is set on the wrapper after the data object exists.
        /// </summary>
        private ISimpleCondition CreateSimpleCondition(Guid id, CoreObjectStorageType storageType, bool enabled, IPropertyDefinition propertyDefinition, IContract contract, ISearchConditionTargetQualifier searchConditionTargetQualifier)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(SimpleConditionData.Id), id},
                { nameof(SimpleConditionData.PropertyDefinition), propertyDefinition?.Data },
                { nameof(SimpleConditionData.Contract), contract?.Data },
                { nameof(SimpleConditionData.SearchConditionTarget), searchConditionTargetQualifier?.Data },
            };
            var dataObj = _objectManager.Create<SimpleConditionData>(storageType, data);
            var wrapperObj = ModelObjectsFactory.CreateSimpleCondition(dataObj);

            wrapperObj.Enabled = enabled;

            return wrapperObj;
        }

        /// <summary>
        /// Lookup by id limited to the simple-condition runtime class. The result is cast to
        /// ISimpleCondition.
        /// </summary>
        public ISimpleCondition GetSimpleCondition(Guid id)
        {
            return (ISimpleCondition)GetAbleToHaveIdObject(id, new[]
            {
                SimpleConditionData.RunTimeClass() });
        }

        /// <summary>
        /// Wraps existing data without lookup. Each call asks the factory for a wrapper.
        /// </summary>
        public ISimpleCondition GetSimpleCondition(ISimpleConditionData data)
        {
            return ModelObjectsFactory.CreateSimpleCondition(data);
        }

        /// <summary>
        /// Same lookup pattern as the other Guid getters, limited to complex conditions.
        /// </summary>
        public IComplexCondition GetComplexCondition(Guid id)
        {
            return (IComplexCondition)GetAbleToHaveIdObject(id, new[] { ComplexConditionData.RunTimeClass() });
        }

        public IComplexCondition GetComplexCondition(IComplexConditionData data)
        {
            return ModelObjectsFactory.CreateComplexCondition(data);
        }

        /// <summary>
        /// Wraps existing property-source data. No object manager call is made.
        /// </summary>
        public IPropertySource GetPropertySource(IPropertySourceData data)
        {
            return ModelObjectsFactory.CreatePropertySource(data);
        }

        /// <summary>
        /// Guid lookup limited to the property-source runtime class.
        /// </summary>
        public IPropertySource GetPropertySource(Guid id)
        {
            return (IPropertySource)GetAbleToHaveIdObject(id, new[] { PropertySourceData.RunTimeClass() });
        }
        
        /// <summary>
        /// The two end data objects are created first because the definition's data refers to them.
        /// All three objects are persistent, and linkDefinition must be non-null because its Data
        /// is read.
        /// </summary>
        public IComparingConditionDefinition CreateComparingConditionDefinition(ILinkDefinition linkDefinition, string name, string code, bool isMandatory)
        {
            var sourceData = _objectManager.Create<ComparingConditionDefinitionEndData>(CoreObjectStorageType.Persistent);
            var destinationData = _objectManager.Create<ComparingConditionDefinitionEndData>(CoreObjectStorageType.Persistent);
            var data = new Dictionary<string, object>
            {
                { nameof(ComparingConditionDefinitionData.LinkDefinition), linkDefinition.Data },
                { nameof(ComparingConditionDefinitionData.Source), sourceData },
                { nameof(ComparingConditionDefinitionData.Destination), destinationData },
            };
            var dataObj = _objectManager.Create<ComparingConditionDefinitionData>(CoreObjectStorageType.Persistent, data);
            var wrapperObj = ModelObjectsFactory.CreateComparingConditionDefinition(dataObj);
            wrapperObj.Name = name;
            // A null code is replaced by a new comb Guid string, so the code is never left null.
            wrapperObj.Code = code ?? CombGuidHelper.NewGuid().ToString();
            wrapperObj.IsMandatory = isMandatory;

            return wrapperObj;
        }

        /// <summary>
        /// Both the link definition end and the property owner are optional, and nulls are stored
        /// as null references. The caller supplies the id and storage type.
        /// </summary>
        public ICompatibilityConditionForElement CreateCompatibilityConditionForElement(Guid id, ILinkDefinitionEnd linkDefinitionEnd, IPropertyOwner propertyOwner, CoreObjectStorageType storageType)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(CompatibilityConditionForPropertyOwnerData.Id), id},
                { nameof(ICompatibilityConditionForPropertyOwnerData.LinkDefinitionEnd), linkDefinitionEnd?.Data},
                { nameof(ICompatibilityConditionForPropertyOwnerData.PropValueOwner), propertyOwner?.Data},
            };
            var dataObj = _objectManager.Create<CompatibilityConditionForPropertyOwnerData>(storageType, data);
            var wrapperObj = ModelObjectsFactory.CreateCompatibilityConditionForElement(dataObj);

            return wrapperObj;
        }

        /// <summary>
        /// Convenience overload that generates a comb Guid id.
        /// </summary>
        public ICompatibilityConditionForElement CreateCompatibilityConditionForElement(ILinkDefinitionEnd linkDefinitionEnd, IPropertyOwner propertyOwner, CoreObjectStorageType storageType)
        {
            return CreateCompatibilityConditionForElement(CombGuidHelper.NewGuid(), linkDefinitionEnd, propertyOwner, storageType);
        }

        /// <summary>
        /// Same pattern as the element variant, but with only a link definition end, which may be
        /// null.
        /// </summary>
        public ICompatibilityConditionForPropValue CreateCompatibilityConditionForPropValue(Guid id, ILinkDefinitionEnd linkDefinitionEnd, CoreObjectStorageType storageType)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(CompatibilityConditionForPropValueData.Id), id },
                { nameof(ICompatibilityConditionForPropValueData.LinkDefinitionEnd), linkDefinitionEnd?.Data},
            };
            var dataObj = _objectManager.Create<CompatibilityConditionForPropValueData>(storageType, data);
            var wrapperObj = ModelObjectsFactory.CreateCompatibilityConditionForPropValue(dataObj);

            return wrapperObj;
        }

        /// <summary>
        /// Generates a comb Guid id and delegates.
        /// </summary>
        public ICompatibilityConditionForPropValue CreateCompatibilityConditionForPropValue(ILinkDefinitionEnd linkDefinitionEnd, CoreObjectStorageType storageType)
        {
            return CreateCompatibilityConditionForPropValue(CombGuidHelper.NewGuid(), linkDefinitionEnd, storageType);
        }

        /// <summary>
        /// Links a compatibility condition to a comparing condition definition. Both arguments are
        /// dereferenced and must be non-null, and no id is put in the data dictionary.
        /// </summary>
        public IComparingConditionForPropValue CreateComparingConditionForPropValue(ICompatibilityConditionForPropValue compatibilityConditionForPropValue, IComparingConditionDefinition comparingConditionDefinition, CoreObjectStorageType storageType)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(ComparingConditionForPropValueData.CompatibilityCondition), compatibilityConditionForPropValue.Data},
                { nameof(ComparingConditionForPropValueData.ComparingConditionDefinition), comparingConditionDefinition.Data},
            };
            var dataObj = _objectManager.Create<ComparingConditionForPropValueData>(storageType, data);
            var wrapperObj = ModelObjectsFactory.CreateComparingConditionForPropValue(dataObj);

            return wrapperObj;
        }

        /// <summary>
        /// Element counterpart of the method above, with the same non-null requirement on both
        /// arguments.
        /// </summary>
        public IComparingConditionForElement CreateComparingConditionForElement(ICompatibilityConditionForElement compatibilityConditionForElement, IComparingConditionDefinition comparingConditionDefinition, CoreObjectStorageType storageType)
        {
            var data = new Dictionary<string, object>
            {
                { nameof(ComparingConditionForPropertyOwnerData.CompatibilityCondition), compatibilityConditionForElement.Data},
                { nameof(ComparingConditionForPropertyOwnerData.ComparingConditionDefinition), comparingConditionDefinition.Data},
            };
            var dataObj = _objectManager.Create<ComparingConditionForPropertyOwnerData>(storageType, data);
            var wrapperObj = ModelObjectsFactory.CreateComparingConditionForElement(dataObj);

            return wrapperObj;
        }

        /// <summary>
        /// Returns the state derived by GetState and throws an illegal-configuration
        /// ContractException when no known combination matches. Callers therefore never get Unknown
        /// back.
        /// </summary>
        public PropertySourceState GetPropertySourceStateSafe(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
        {
            var state = GetState(propertyDefinition, linkDefinitionEnd, linkedConceptPropertySource);
            if (state != PropertySourceState.Unknown)
            {
                return state;
            }

            throw ContractException.IllegalConfiguration(StringResources.ConceptIllegalConfigurationException);
        }

        /// <summary>
        /// Derives the state from which arguments are null. For example, definition and link end
        /// with no concept source gives LinkToOwnProperty, link end and concept source with no
        /// definition gives LinkToConceptProperty, and definition alone gives SimpleProperty. Any
        /// other mix, such as all three set, all null, or a concept source with no link end, stays
        /// Unknown.
        /// </summary>
        private PropertySourceState GetState(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
        {
            var state = PropertySourceState.Unknown;
            if (linkDefinitionEnd != null && propertyDefinition != null && linkedConceptPropertySource == null)
            {
                state = PropertySourceState.LinkToOwnProperty;
            }
            else if (linkDefinitionEnd != null && linkedConceptPropertySource != null && propertyDefinition == null)
            {
                state = PropertySourceState.LinkToConceptProperty;
            }
            else if (propertyDefinition != null && linkDefinitionEnd == null && linkedConceptPropertySource == null)
            {
                state = PropertySourceState.SimpleProperty;
            }

            return state;
        }
    }
}
