using System.Collections;
using System.Collections.Generic;

// Thread-safe list and set used by the runtime model (and the engine core). The callers import
// them from Welletec.Polynom.Common.Threads.
namespace Welletec.Polynom.Common.Threads
{
  /// <summary>
  /// A list safe for concurrent use: every access takes the same lock, and Items returns a
  /// snapshot, so enumerating it never sees a concurrent change.
  /// </summary>
  public class ConcurrentList<T> : IList<T>
  {
    private readonly List<T> _items = new();

    public void Add(T item)
    {
      lock (_items) _items.Add(item);
    }

    public bool Remove(T item)
    {
      lock (_items) return _items.Remove(item);
    }

    public bool Contains(T item)
    {
      lock (_items) return _items.Contains(item);
    }

    public int IndexOf(T item)
    {
      lock (_items) return _items.IndexOf(item);
    }

    public T this[int index]
    {
      get { lock (_items) return _items[index]; }
      set { lock (_items) _items[index] = value; }
    }

    public void Insert(int index, T item)
    {
      lock (_items) _items.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
      lock (_items) _items.RemoveAt(index);
    }

    public void Clear()
    {
      lock (_items) _items.Clear();
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      lock (_items) _items.CopyTo(array, arrayIndex);
    }

    bool ICollection<T>.IsReadOnly => false;

    public int Count
    {
      get { lock (_items) return _items.Count; }
    }

    public IReadOnlyList<T> Items
    {
      get { lock (_items) return _items.ToArray(); }
    }

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>
  /// A set safe for concurrent use; Items returns a snapshot.
  /// </summary>
  public class ConcurrentSet<T> : IEnumerable<T>
  {
    private readonly HashSet<T> _items = new();

    public bool Add(T item)
    {
      lock (_items) return _items.Add(item);
    }

    public bool Remove(T item)
    {
      lock (_items) return _items.Remove(item);
    }

    public bool Contains(T item)
    {
      lock (_items) return _items.Contains(item);
    }

    public int Count
    {
      get { lock (_items) return _items.Count; }
    }

    public IReadOnlyCollection<T> Items
    {
      get { lock (_items) return new List<T>(_items); }
    }

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
