using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Reference right
  /// </summary>
  public interface IReferenceRight : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// User or role for that's defined to the rights
    /// </summary>
    ISecurityAccessSubject Subject { get; }
  }

}
