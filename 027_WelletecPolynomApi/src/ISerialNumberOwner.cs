using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Object that holds serial numbers. DirectSetSerialNumbers takes the four levels in order:
  /// vault, reference, catalog, group.
  /// </summary>
  public interface ISerialNumberOwner: IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Serial number
    /// </summary>
    ISerialNumbers SerialNumbers { get; }

    /// <summary>
    /// Direct set serial numbers.
    /// </summary>
    /// <param name="vaultNumber">Database serail number</param>
    /// <param name="referenceNumber">Reference serail number</param>
    /// <param name="catalogNumber">Catalog serial number</param>
    /// <param name="groupNumber">Group serial number</param>
    void DirectSetSerialNumbers(int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber);
  }
}
