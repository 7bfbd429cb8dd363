using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Definition metadata
  /// </summary>
  public interface IPropertyDefinitionMetadata
  {
    /// <summary>
    /// Property type
    /// </summary>
    PropertyType PropertyType { get; }

    /// <summary>
    /// Is property definition comparable
    /// </summary>
    bool IsComparable { get; }

    /// <summary>
    /// Compare operators metadata
    /// </summary>
    IList<ICompareOperationMetadata> CompareOperationsMetadata { get; }

    /// <summary>
    /// Get display name
    /// </summary>
    /// <returns>Display name</returns>
    string DisplayName { get; }
  }
}
