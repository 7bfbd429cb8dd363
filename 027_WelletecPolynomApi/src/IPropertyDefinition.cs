using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property definition
  /// </summary>
  public interface IPropertyDefinition : IDeleteableApiObject, ICodeableApiObject, IPropertyQualifier, IAbleToHaveRtfDescription
  {
      // Read by the application server on its in-process objects (the wrapper member of the same name).
      string AbsoluteCode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      new string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      global::System.Guid Id { get => throw new NotSupportedException(); }
      string Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      global::Welletec.Polynom.Api.IBaseGroup OwnerBaseGroup { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    /// <summary>
    /// Property definition default property value. Access is available for external storage.
    /// </summary>
    IPropertyValueData DefaultPropertyValue { get; }

    /// <summary>
    /// Has the property definition values
    /// </summary>
    bool HasValues { get; }

    /// <summary>
    /// Contracts where the property definition is used
    /// </summary>
    IApiReadOnlyCollection<IContract> ContractsWhereThisPropertyDefinitionIsUsed { get; }

    /// <summary>
    /// Property type
    /// </summary>
    PropertyType Type { get; }

    /// <summary>
    /// Group that contains this definition. The setter is also public, next to MoveTo, so a
    /// definition can be regrouped either through this property or through MoveTo.
    /// </summary>
    IPropDefGroup OwnerGroup { get; set; }

    /// <summary>
    /// Statistics of property value assignments for current definition
    /// </summary>
    IReadOnlyList<IStatisticItem> Statistic { get; }

    /// <summary>
    /// Get property definition metadata
    /// </summary>
    /// <returns>Returns property definition metadata</returns>
    IPropertyDefinitionMetadata GetMetadata();

    /// <summary>
    /// Can change property type to another type
    /// </summary>
    /// <param name="newType">New property type</param>
    /// <returns>True if possibly to change property type otherwise returns false</returns>
    bool CanChangeType(PropertyType newType);

    /// <summary>
    /// Change property definition type
    /// </summary>
    /// <param name="newType">New property type</param>
    IPropertyDefinition ChangeType(PropertyType newType);

    /// <summary>
    /// Assign property value for contract
    /// </summary>
    /// <param name="owner">Property owner</param>
    /// <param name="contract">Contract</param>
    /// <param name="data">Property value data</param>
    IPropertyValue AssignPropertyValue(IPropertyValueOwner owner, IContract contract, IPropertyValueData data);

    /// <summary>
    /// Moves the definition to another property definition group. Unlike the group-level MoveTo,
    /// the destination must be a group, not a catalog-level owner.
    /// </summary>
    void MoveTo(IPropDefGroup destinationPropDefGroup);
    /// <summary>
    /// Reports whether MoveTo would accept the given destination group, so callers can check before
    /// moving.
    /// </summary>
    bool CanMoveTo(IPropDefGroup destinationPropDefGroup);

    /// <summary>
    /// Сhecks the uniqueness of value metadata
    /// </summary>
    public bool IsValueValidByUniqueness(IPropertyOwner propertyOwner, IContract contract, IPropertyValueData valueData);
  }
}
