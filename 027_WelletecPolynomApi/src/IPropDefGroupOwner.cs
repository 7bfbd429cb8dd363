using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// An entity that owns a group of property definitions
  /// </summary>
  public interface IPropDefGroupOwner : IBaseGroupOwner, INotifyPropertyChanged
  {
    /// <summary>
    /// Collection of property definition groups
    /// </summary>
    IApiReadOnlyCollection<IPropDefGroup> PropDefGroups { get; }
  }
}
