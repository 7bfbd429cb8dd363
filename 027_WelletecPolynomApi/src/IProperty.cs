using System;
using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property instance
  /// </summary>
  public interface IProperty : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Property owner
    /// </summary>
    IPropertyOwner Owner { get; }

    /// <summary>
    /// Property display name
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Contract
    /// </summary>
    IContract Contract { get; }

    /// <summary>
    /// Property definition
    /// </summary>
    IPropertyDefinition Definition { get; }

    /// <summary>
    /// The information about the link through which the property value was obtained
    /// </summary>
    ILinkedPropertyInfo LinkedPropertyInfo { get; }

    /// <summary>
    /// Property value
    /// </summary>
    IPropertyValue Value { get; }

    /// <summary>
    /// Gets a value indicating whether this is property instance of the owner object
    /// </summary>
    bool IsOwn { get; }

    /// <summary>
    /// Gets a value indicating whether the property value was obtained via a link, not directly set
    /// </summary>
    bool IsLinked { get; }

    /// <summary>
    /// Contract property source
    /// </summary>
    IContractPropertySource ContractPropertySource { get; }

    /// <summary>
    /// Property qualifier code. 
    /// Returns property definition code if concept property source is absent, 
    /// and concept absolute code concatenated with property definition code otherwise
    /// </summary>
    IPropertyQualifier Qualifier { get; }

    /// <summary>
    /// Property definition evaluation information or null if the property does not use evaluation
    /// </summary>
    IEvaluationPropertyInfo EvaluationPropertyInfo { get; }

    /// <summary>
    /// Property id
    /// </summary>
    Guid Id { get; }

    /// <summary>
    /// Assign property value
    /// </summary>
    /// <param name="data">Property value data</param>
    /// <returns>Assigned property value</returns>
    IPropertyValue AssignPropertyValue(IPropertyValueData data);

    /// <summary>
    /// Run evaluation if property is evaluated and out of date
    /// </summary>
    void Evaluate();
  }
}
