namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property source as abstract base type
  /// </summary>
  public interface IPropertySource : IAbsoluteCodeableApiObject, IAbleToHaveId
  {
    /// <summary>
    /// Property definition
    /// </summary>
    IPropertyDefinition Definition { get; }

    /// <summary>
    /// Contract that owns the current property source
    /// </summary>
    IContract OwnerContract { get; }

    /// <summary>
    /// Link definition end from which the property source is build
    /// </summary>
    ILinkDefinitionEnd LinkDefinitionEnd { get; }

    /// <summary>
    /// Linked concept property source
    /// </summary>
    IConceptPropertySource LinkedConceptPropertySource { get; }

    /// <summary>
    /// Indicates whether the current property source is built over a link or is own
    /// </summary>
    bool IsLinked { get; }

    /// <summary>
    /// Gets the resolved property definition
    /// </summary>
    /// <returns>Property definition</returns>
    IPropertyDefinition GetPropertyDefinition();

    /// <summary>
    /// Gets the resolved contract property source
    /// </summary>
    /// <param name="contract">Any management contract of which the current contract is a descendant</param>
    /// <returns>Contract property source</returns>
    IContractPropertySource GetContractPropertySource(IContract contract);

    /// <summary>
    /// Rebinds the source to a link definition end and a linked concept property source.
    /// </summary>
    void Update(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);
    /// <summary>
    /// Rebinds the source to a link definition end and a property definition.
    /// </summary>
    void Update(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition);
    /// <summary>
    /// Rebinds the source to a property definition only, with no link end argument.
    /// </summary>
    void Update(IPropertyDefinition propertyDefinition);
  }
}
