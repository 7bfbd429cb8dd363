using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Collection item that combines a restricted list instance and an access role
  /// </summary>
  public interface IRestrictedListRole : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Gets or sets a value indicating whether restricted list is allowed for this role.
    /// </summary>
    bool Value { get; set; }

    /// <summary>
    /// Access role
    /// </summary>
    IRole Role { get; }

    /// <summary>
    /// Restricted list
    /// </summary>
    IRestrictedList RestrictedList { get; }
  }
}
