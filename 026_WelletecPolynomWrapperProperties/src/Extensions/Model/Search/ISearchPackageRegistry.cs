/*
 * Declares the registry for the search model. It is initialised from the properties model
 * registry, exposes this package's factory and all property sources, and offers create and get
 * methods for property sources and for simple, complex, stored, compatibility and comparing
 * conditions. Create methods take the objects the new model object refers to, usually plus a
 * CoreObjectStorageType. Several come in pairs, one taking a caller-supplied Guid id and one
 * without. Get methods look an object up either by Guid id or by its data object. SearchObjects
 * runs a property search and returns a PropertyConditionScope.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface ISearchPackageRegistry

    public interface ISearchPackageRegistry : IModelRegistry
	{
        ISearchPackageFactory ModelObjectsFactory { get; }
        IModelCollection<IPropertySource> AllPropertySources { get; }

        /// <summary>
        /// Init is the only member that receives the properties model registry.
        /// </summary>
        void Init(IPropertiesModelRegistry propertiesModelRegistry);

		/// <summary>
		/// The three overloads differ only in what the source is built from: a bare property
		/// definition, a definition with a link definition end, or a linked concept property source
		/// with a link definition end. When storageType is omitted it is
		/// default(CoreObjectStorageType), the enum's zero value.
		/// </summary>
		IPropertySource CreatePropertySource(IContract contract,
                                             IPropertyDefinition propertyDefinition,
                                             PropertySourceState propertySourceState,
                                             CoreObjectStorageType storageType = default(CoreObjectStorageType));
        IPropertySource CreatePropertySource(IContract contract,
                                             IPropertyDefinition propertyDefinition,
                                             ILinkDefinitionEnd linkDefinitionEnd,
                                             PropertySourceState propertySourceState,
                                             CoreObjectStorageType storageType = default(CoreObjectStorageType));
        IPropertySource CreatePropertySource(IContract contract,
                                             IConceptPropertySource linkedConceptPropertySource,
                                             ILinkDefinitionEnd linkDefinitionEnd,
                                             PropertySourceState propertySourceState,
                                             CoreObjectStorageType storageType = default(CoreObjectStorageType));

		/// <summary>
		/// Takes the source as an argument, alongside the HasValues method that IPropertySource
		/// declares on the source itself.
		/// </summary>
		bool GetPropertySourceHasValues(IPropertySource propertySource);

        /// <summary>
        /// operation and options are plain ints, the same types as ISimpleCondition.Operation and
        /// Options. The value comes in as an IPropertyValueProxy, and the returned
        /// PropertyConditionScope is the type ISimpleCondition exposes as ConditionScope.
        /// </summary>
        PropertyConditionScope SearchObjects(IContract contract, IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd,
            int operation, int options, IPropertyValueProxy proxy, bool useApplicability);
	    /// <summary>
	    /// Unlike the property source overloads, storageType has no default here and must be
	    /// passed.
	    /// </summary>
	    IComplexCondition CreateComplexCondition(CoreObjectStorageType storageType);
        IComplexCondition CreateComplexCondition(Guid id, CoreObjectStorageType storageType);

	    /// <summary>
	    /// Lookups come in two forms, by Guid id or by data object. The data overload of
	    /// GetStoredCondition names its parameter id although it takes an IStoredConditionData.
	    /// </summary>
	    ISimpleCondition GetSimpleCondition(Guid id);
	    ISimpleCondition GetSimpleCondition(ISimpleConditionData data); 
        IComplexCondition GetComplexCondition(Guid id);
	    IComplexCondition GetComplexCondition(IComplexConditionData data); 
        IPropertySource GetPropertySource(Guid id);
	    IStoredCondition GetStoredCondition(Guid id);
        IStoredCondition GetStoredCondition(IStoredConditionData id);

	    /// <summary>
	    /// Simple conditions can be built from a search condition target qualifier, a property
	    /// definition, or a contract plus a definition, each with or without an explicit Guid.
	    /// </summary>
	    ISimpleCondition CreateSimpleCondition(ISearchConditionTargetQualifier searchConditionTargetQualifier, CoreObjectStorageType storageType);
        ISimpleCondition CreateSimpleCondition(Guid id, ISearchConditionTargetQualifier searchConditionTargetQualifier, CoreObjectStorageType storageType);
        ISimpleCondition CreateSimpleCondition(IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType);
        ISimpleCondition CreateSimpleCondition(Guid id, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType);
        ISimpleCondition CreateSimpleCondition(IContract contract, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType);
        ISimpleCondition CreateSimpleCondition(Guid id, IContract contract, IPropertyDefinition propertyDefinition, CoreObjectStorageType storageType);

	    /// <summary>
	    /// Takes user options, a name, the complex condition to store and an owner scope, the
	    /// counterparts of the UserOptions, Condition and OwnerScope properties of
	    /// IStoredCondition; no storage type is taken.
	    /// </summary>
	    IStoredCondition CreateStoredCondition(IUserOptions userOptions, string storedConditionName, IComplexCondition complexCondition, IOwnerScope ownerScope);
	    IPropertySource GetPropertySource(IPropertySourceData data);

        /// <summary>
        /// Combines the inputs of the narrower overloads in one call and also takes the enabled
        /// flag; the storage type comes first here rather than last.
        /// </summary>
        ISimpleCondition CreateSimpleCondition(CoreObjectStorageType storageType, bool enabled, IPropertyDefinition propertyDefinition, IContract contract, ISearchConditionTargetQualifier searchConditionTargetQualifier);
        /// <summary>
        /// Besides the definition and target qualifier, takes the operation, options and a property
        /// value, the counterparts of ISimpleCondition's Operation, Options and Value.
        /// </summary>
        ISimpleCondition CreateSimpleCondition(CoreObjectStorageType coreObjectStorageType, IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options, IPropertyValueCommon propertyValue);
        /// <summary>
        /// A comparing condition definition is created against a link definition with a name, a
        /// code and a mandatory flag, and without a storage type.
        /// </summary>
        IComparingConditionDefinition CreateComparingConditionDefinition(ILinkDefinition linkDefinition, String name, string code, bool isMandatory);
        /// <summary>
        /// Compatibility conditions are created per link definition end. The element variant also
        /// takes a property owner, while the property-value variant takes none.
        /// </summary>
        ICompatibilityConditionForElement CreateCompatibilityConditionForElement(Guid id, ILinkDefinitionEnd linkDefinitionEnd, IPropertyOwner propertyOwner, CoreObjectStorageType storageType);
        ICompatibilityConditionForElement CreateCompatibilityConditionForElement(ILinkDefinitionEnd linkDefinitionEnd, IPropertyOwner propertyOwner, CoreObjectStorageType storageType);
        ICompatibilityConditionForPropValue CreateCompatibilityConditionForPropValue(Guid id, ILinkDefinitionEnd linkDefinitionEnd, CoreObjectStorageType storageType);
        ICompatibilityConditionForPropValue CreateCompatibilityConditionForPropValue(ILinkDefinitionEnd linkDefinitionEnd, CoreObjectStorageType storageType);
        /// <summary>
        /// Each comparing condition is created inside an existing compatibility condition of the
        /// matching variant, from a comparing condition definition.
        /// </summary>
        IComparingConditionForPropValue CreateComparingConditionForPropValue(ICompatibilityConditionForPropValue compatibilityConditionForPropValue, IComparingConditionDefinition comparingConditionDefinition, CoreObjectStorageType storageType);
        IComparingConditionForElement CreateComparingConditionForElement(ICompatibilityConditionForElement compatibilityConditionForElement, IComparingConditionDefinition comparingConditionDefinition, CoreObjectStorageType storageType);
        /// <summary>
        /// Takes the same three parts as IPropertySource.Update and returns a PropertySourceState
        /// for them.
        /// </summary>
        PropertySourceState GetPropertySourceStateSafe(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);
    }

	#endregion
}
