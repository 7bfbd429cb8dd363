/*
 * Holds opaque byte blobs keyed by Guid for a StatefulElement owner. Every Set call marks that
 * owner as Changed. The COM interface exposes the same store through string ids parsed as Guids.
 */
using Welletec.Reports.ComInterop;
using System.Collections;
using System.Runtime.InteropServices;

namespace Welletec.Reports
{
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ICustomDataSet))]
  [ComVisible(false)]
  public class CustomDataSet : IEnumerable<KeyValuePair<Guid, byte[]>>, ICustomDataSet
  {
    private readonly Dictionary<Guid, byte[]> _Data;

    internal CustomDataSet(StatefulElement owner)
    {
      if (owner == null) throw new ArgumentNullException(nameof(owner));
      Owner = owner;
      _Data = [];
    }

    internal CustomDataSet(Dictionary<Guid, byte[]> data, StatefulElement owner)
    {
      if (data == null) throw new ArgumentNullException(nameof(data));
      if (owner == null) throw new ArgumentNullException(nameof(owner));
      Owner = owner;
      // Copies the dictionary so later Set calls do not touch the caller's instance. The byte
      // arrays themselves are shared.
      _Data = new(data);
    }
    public StatefulElement Owner { get; }

    public byte[] Get(Guid id)
    {
      if (!_Data.ContainsKey(id)) return null;
      return _Data[id];
    }

    /// <summary>
    /// A null data argument removes the entry. The owner is flagged Changed even when nothing was
    /// stored under that id.
    /// </summary>
    public void Set(Guid id, byte[] data)
    {
      if (data == null)
        _Data.Remove(id);
      else
        _Data[id] = data;

      Owner.SetState(StatefulElementState.Changed);
    }

    public IEnumerator<KeyValuePair<Guid, byte[]>> GetEnumerator() => _Data.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Overwrites matching keys in the target and leaves its other keys in place.
    /// </summary>
    internal void ToDataModel(IDictionary<Guid, byte[]> data)
    {
      foreach (var kv in _Data)
        data[kv.Key] = kv.Value;
    }

    #region ICustomDataSet

    object ICustomDataSet.Owner => Owner;

    byte[] ICustomDataSet.Get(string id)
    {
      // An id that is not a Guid reads as missing and returns null.
      if (Guid.TryParse(id, out var g)) return Get(g);
      return null;
    }

    void ICustomDataSet.Set(string id, byte[] data)
    {
      if (Guid.TryParse(id, out var g))
      {
        Set(g, data);
        return;
      }
      // Unlike Get, writing with an id that is not a Guid throws.
      throw new ArgumentException("id не является Guid.");
    }

    #endregion
  }
}
