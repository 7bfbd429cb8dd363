using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Session metadata
  /// </summary>
  public interface ISessionMetadata: IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Get property definition metadata
    /// </summary>
    /// <param name="propertyType">Property type</param>
    /// <returns>Property definition metadata</returns>
    IPropertyDefinitionMetadata GetPropertyDefinitionMetadata(PropertyType propertyType);
  }
}
