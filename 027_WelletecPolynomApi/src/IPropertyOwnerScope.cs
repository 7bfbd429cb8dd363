using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property owner scope
  /// </summary>
  public interface IPropertyOwnerScope : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Returns the set minus the specified one
    /// </summary>
    /// <param name="scope">Scope which is excluded from the original set</param>
    /// <returns>Result</returns>
    IPropertyOwnerScope Except(IPropertyOwnerScope scope);

    /// <summary>
    /// Intersection of sets
    /// </summary>
    /// <param name="scope">Scope</param>
    /// <returns>Result</returns>
    IPropertyOwnerScope Intersect(IPropertyOwnerScope scope);

    /// <summary>
    /// Union of sets
    /// </summary>
    /// <param name="scope">Scope</param>
    /// <returns>Result</returns>
    IPropertyOwnerScope Union(IPropertyOwnerScope scope);

    /// <summary>
    /// Fetches objects from the current scope with values from another one
    /// </summary>
    /// <param name="scope">Scope</param>
    /// <param name="options">Options for filtering and combine</param>
    /// <returns>Result</returns>
    IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options);

    /// <summary>
    /// Get enumerable. Enumeration is started from the database. Best performance.
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    /// <returns>Enumerable</returns>
    IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner;

    /// <summary>
    /// To collection. Collection is filled from the database. Best performance.
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    /// <returns>Property owner collection</returns>
    IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner;

    /// <summary>
    /// Checks if the specified property owner is in the scope
    /// </summary>
    /// <param name="propertyOwner">Property owner</param>
    /// <returns>True if the specified property owner is in the scope, false otherwise</returns>
    bool Contains(IPropertyOwner propertyOwner);

    /// <summary>
    /// Get scope items
    /// </summary>
    /// <param name="simplify">
    /// Indicates whether the internal structure of the scope should be simplified or whether an optimized structure of the external scopes should be preserved
    /// Simplifying the structure can adversely affect the performance of generating a structure
    /// It should be enabled and performance impact balanced if necessary
    /// </param>
    /// <typeparam name="T">Type of property owner</typeparam>
    /// <returns>Items</returns>
    IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner;
  }
}
