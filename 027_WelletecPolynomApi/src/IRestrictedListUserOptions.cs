using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Restricted list settings for specific user/position/department
  /// </summary>
  public interface IRestrictedListUserOptions : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// User options that contains restricted list settings
    /// </summary>
    IApiReadOnlyCollection<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists { get; }

    /// <summary>
    /// True if suitable for all lists
    /// </summary>
    bool IsSuitableForAllRestrictedLists { get; set; }

    /// <summary>
    /// True if not have any lists
    /// </summary>
    bool IsWithoutAllRestrictedLists { get; set; }
  }
}
