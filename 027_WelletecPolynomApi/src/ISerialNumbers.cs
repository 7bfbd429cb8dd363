using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Serial numbers at four levels: group, catalog, reference and database (vault). Each one can be
  /// set independently.
  /// </summary>
  public interface ISerialNumbers : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Group serial number
    /// </summary>
    int GroupNumber { get; set; }

    /// <summary>
    /// Catalog serial number
    /// </summary>
    int CatalogNumber { get; set; }

    /// <summary>
    /// Reference serial number
    /// </summary>
    int ReferenceNumber { get; set; }

    /// <summary>
    /// Database serial number
    /// </summary>
    int VaultNumber { get; set; }
  }
}
