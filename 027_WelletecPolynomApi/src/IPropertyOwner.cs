using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Object that can have properties
  /// </summary>
  public interface IPropertyOwner : IPropertyValueOwner, INotifyPropertyChanged, IAbleToHaveId
  {
    /// <summary>
    /// Realized contracts
    /// </summary>
    IApiReadOnlyCollection<IContract> RealizedContracts { get; }

    /// <summary>
    /// The collection of all realized contracts
    /// </summary>
    IApiReadOnlyCollection<IContract> AllContracts { get; }

    /// <summary>
    /// An inherited concepts
    /// </summary>
    IApiReadOnlyCollection<IConcept> InheritedConcepts { get; }

    /// <summary>
    /// Concepts automatically appointed through object filters
    /// </summary>
    IApiReadOnlyCollection<IConcept> AutoAppointedConcepts { get; }

    /// <summary>
    /// Properties that can be got from the object
    /// </summary>
    IApiReadOnlyCollection<IProperty> Properties { get; }

    /// <summary>
    /// Scopes the property owner belongs to
    /// </summary>
    IApiReadOnlyCollection<IPropertyOwnerScope> Scopes { get; }

    /// <summary>
    /// Tile image
    /// </summary>
    IImagePropertyValue TileImage { get; }

    /// <summary>
    /// Realize contract
    /// </summary>
    /// <param name="contract">Contract</param>
    /// <returns>Contract realization object</returns>
    IContractRealization RealizeContract(IContract contract);

    /// <summary>
    /// Derealize contract
    /// </summary>
    /// <param name="contract">Contract</param>
    /// <returns>True if the operation was successful</returns>
    bool DerealizeContract(IContract contract);

    /// <summary>
    /// Determines whether the contract can be realized
    /// </summary>
    /// <param name="contract">Contract</param>
    /// <returns>True if the contract can be realized</returns>
    bool CanRealizeContract(IContract contract);

    /// <summary>
    /// Checks whether the contract can be derealized
    /// </summary>
    /// <param name="contract">Contract for derealization</param>
    /// <returns>True if the contract can be derealized</returns>
    bool CanDerealizeContract(IContract contract);

    /// <summary>
    /// Determines whether the contract is realized
    /// </summary>
    /// <param name="contract">Contract</param>
    /// <returns>True if the contract is realized</returns>
    bool Realizes(IContract contract);

    /// <summary>
    /// Get properties <see cref="Properties"/> with filtering and sorting according to options
    /// </summary>
    /// <param name="options">Options for filtering and sorting</param>
    /// <returns>Properties collection <see cref="Properties"/></returns>
    IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default);

    /// <summary>
    /// Get properties from the <see cref="Properties"/> collection that have been filtered according to the specified options 
    /// and the context group <paramref name="contextGroup"/>. Properties whose definitions have no matches in the specified context group 
    /// will be filtered out.
    /// </summary>
    /// <param name="contextGroup">Context group</param>
    /// <param name="options">Options for filtering and sorting</param>
    /// <returns>Filtered properties collection</returns>
    IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default);

    /// <summary>
    /// Get properties from the <see cref="Properties"/> collection that have been filtered according to the specified options 
    /// and the context group <paramref name="contextGroup"/>. Unlike the <see cref="GetProperties(IBaseGroup, PropertyCollectionOptions)"/>, 
    /// properties that have a property definition corresponding to the <paramref name="contextGroup"/> will be included in the result, 
    /// even if there are no matching properties in the collection.
    /// </summary>
    /// <param name="contextGroup">Context group</param>
    /// <param name="options">Options for filtering and sorting</param>
    /// <returns>Filtered properties collection</returns>
    IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default);

    /// <summary>
    /// Creates own property.
    /// </summary>
    /// <param name="propertyDefinition">Property definition</param>
    void CreateOwnProperty(IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Create own properties.
    /// </summary>
    /// <param name="propertyDefinitions">Property definitions</param>
    void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions);

    /// <summary>
    /// Delete own property.
    /// </summary>
    /// <param name="propertyDefinition">Property definition</param>
    /// <returns>True if the property is created as own in the owner</returns>
    bool DeleteOwnProperty(IPropertyDefinition propertyDefinition);

    /// <summary>
    /// Add dynamic property.
    /// </summary>
    /// <param name="contractPropertySource">Contract property source</param>
    void AddDynamicProperty(IContractPropertySource contractPropertySource);

    /// <summary>
    /// Assign property value
    /// </summary>
    /// <param name="definition">Property definition</param>
    /// <param name="contract">Contract</param>
    /// <param name="data">Property value data</param>
    /// <returns>Assigned property value</returns>
    IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data);

    /// <summary>
    /// Get property value
    /// </summary>
    /// <param name="propDefCode">Code of property definition</param>
    /// <returns>Property value</returns>
    IPropertyValue GetPropertyValue(string propDefCode);

    /// <summary>
    /// Get property
    /// </summary>
    /// <param name="propDefCode">Code of property definition</param>
    /// <param name="contract">Contract filter</param>
    /// <param name="ignoreEvents">Ignore read property events</param>
    /// <returns>Property</returns>
    IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false);

    /// <summary>
    /// Get property
    /// </summary>
    /// <param name="propertyQualifier">Property qualifier</param>
    /// <param name="ignoreEvents">Ignore read property events</param>
    /// <returns>Property</returns>
    IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false);

    /// <summary>
    /// Get contract realization by contract
    /// </summary>
    /// <param name="contract">Contract</param>
    /// <returns>Contract realization</returns>
    IContractRealization GetContractRealization(IContract contract);

    /// <summary>
    /// Get protection
    /// </summary>
    /// <returns>Protection</returns>
    Protection GetProtection();

    /// <summary>
    /// Run evaluation for all dependent properties that are out of date
    /// </summary>
    void Evaluate();

    /// <summary>
    /// Сhecks the uniqueness of value metadata
    /// </summary>
    bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData);
  }
}
