using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Property owner scope item
  /// </summary>
  public interface IPropertyOwnerScopeItem : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Property owner
    /// </summary>
    IPropertyOwner PropertyOwner { get; }

    /// <summary>
    /// Properties
    /// </summary>
    IApiReadOnlyCollection<IProperty> Properties { get; }
  }
}
