namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property definition of Rtf type
  /// </summary>
  public interface IRtfPropertyDefinition : IPropertyDefinition
  {
    /// <summary>
    /// Assign property value for contract
    /// </summary>
    /// <param name="owner">Property owner</param>
    /// <param name="contract">Contract</param>
    /// <param name="value">Rtf property value</param>
    /// <returns><see cref="IRtfPropertyValue"/></returns>
    IRtfPropertyValue AssignRtfPropertyValue(IPropertyValueOwner owner, IContract contract, string value);

    /// <summary>
    /// Assign property value for contract
    /// </summary>
    /// <param name="wideOperation">Wide operation</param>
    /// <param name="owner">Property owner</param>
    /// <param name="contract">Contract</param>
    /// <param name="value">Rtf property value</param>
    void AssignRtfPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, string value);

    /// <summary>
    /// Assign property value for contract
    /// </summary>
    /// <param name="owner">Property owner</param>
    /// <param name="contract">Contract</param>
    /// <param name="data">Rtf property value data</param>
    /// <returns><see cref="IRtfPropertyValue"/></returns>
    IRtfPropertyValue AssignRtfPropertyValue(IPropertyValueOwner owner, IContract contract, IRtfPropertyValueData data);

    /// <summary>
    /// Create rtf property value data
    /// </summary>
    /// <param name="value">Rtf string</param>
    /// <returns><see cref="IRtfPropertyValueData"/></returns>
    IRtfPropertyValueData CreateRtfPropertyValueData(string value);
  }
}
