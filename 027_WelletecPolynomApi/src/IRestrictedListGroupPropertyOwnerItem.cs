using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Restricted list property owner
  /// </summary>
  public interface IRestrictedListGroupPropertyOwnerItem : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Restricted list/> In this case, the list is mandatory for use for the specified restricted object group
    /// </summary>
    IRestrictedList RestrictedList { get; }

    /// <summary>
    /// A restricted object group
    /// </summary>
    IGroupPropertyOwner GroupPropertyOwner { get; }

    /// <summary>
    /// True if the use of the list is recommended for the specified object group
    /// </summary>
    bool Value { get; set; }
  }
}
