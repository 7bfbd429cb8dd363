using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Base interface of catalog and document.
  /// </summary>
  public interface IReferenceEntry : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Indicates the entries that displays ones in a tree.
    /// </summary>
    bool IsEntry { get; set; }
  }
}
