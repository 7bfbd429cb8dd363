/*
 * Presents one owner's markers as an editable string collection that stores nothing itself and
 * reads and writes through a shared MarkableEntitySpace, so every query reflects the current state
 * of that space. Edits made through Add, Clear, Remove and the indexer setter mark the owner as
 * Changed when it is a StatefulElement. Markers passed to the constructor are registered without
 * any state change.
 */
using System.Collections;

namespace Welletec.Reports
{
  /// <summary>
  /// Реализует коллекцию меток.
  /// </summary>
  public class MarkerCollection : ICollection<string>
  {
    /// <summary>
    /// Space shared with other owners; all markers for Owner live here, not in this object.
    /// </summary>
    private readonly MarkableEntitySpace _Space;

    /// <summary>
    /// Goes straight to space.Add, so the owner is not marked Changed; an empty marker throws
    /// ArgumentNullException there and duplicates are ignored.
    /// </summary>
    internal MarkerCollection(IEnumerable<string> markers, MarkableEntitySpace space, IMarkableEntity owner):
      this(space, owner)
    {
      if (markers == null)
        throw new ArgumentNullException(nameof(markers));

      foreach (var marker in markers)
        space.Add(owner, marker);
    }

    internal MarkerCollection(MarkableEntitySpace space, IMarkableEntity owner)
    {
      _Space = space ?? throw new ArgumentNullException(nameof(space));
      Owner = owner ?? throw new ArgumentNullException(nameof(owner));
    }

    /// <inheritdoc/>
    public int Count => _Space.GetAll(Owner).Count;

    /// <inheritdoc/>
    public bool IsReadOnly => false;

    /// <summary>
    /// Получает объект, определяющий коллекцию.
    /// </summary>
    public IMarkableEntity Owner { get; }

    /// <summary>
    /// Получает или задает метку по указанному индексу.
    /// </summary>
    /// <param name="index">Индекс.</param>
    public string this[int index]
    {
      get => _Space.GetAll(Owner)[index];
      set 
      {
        // Replace keeps the position: for markers [a, b], setting index 0 to c gives [c, b]. If
        // the owner already has the new marker, the old one is only dropped and Count falls by
        // one.
        var currentMarker = _Space.GetAll(Owner)[index];
        _Space.Replace(Owner, currentMarker, value);
        if (Owner is StatefulElement element)
          element.SetState(StatefulElementState.Changed);
      }
    }

    /// <inheritdoc/>
    public virtual void Add(string item)
    {
      if (string.IsNullOrEmpty(item))
        throw new ArgumentNullException(nameof(item));
      // A duplicate returns before the state change, so re-adding a marker does not mark the owner
      // Changed.
      if (_Space.Contains(Owner, item))
        return;

      _Space.Add(Owner, item);
      if (Owner is StatefulElement element)
        element.SetState(StatefulElementState.Changed);
    }

    /// <inheritdoc/>
    public virtual void Clear()
    {
      // Marks the owner Changed even when it had no markers.
      _Space.Clear(Owner);
      if (Owner is StatefulElement element)
        element.SetState(StatefulElementState.Changed);
    }


    /// <inheritdoc/>
    public bool Contains(string item)
    {
      return _Space.Contains(Owner, item);
    }

    /// <inheritdoc/>
    public void CopyTo(string[] array, int arrayIndex)
    {
      _Space.GetAll(Owner).ToList().CopyTo(array, arrayIndex);
    }


    /// <inheritdoc/>
    public IEnumerator<string> GetEnumerator()
    {
      return _Space.GetAll(Owner).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <inheritdoc/>
    public virtual bool Remove(string item)
    {
      // Checked first so that removing an absent marker leaves the owner's state untouched.
      if (!Contains(item))
        return false;

      var isRemoved = _Space.Remove(Owner, item);
      if (Owner is StatefulElement element)
        element.SetState(StatefulElementState.Changed);

      return isRemoved;
    }
  }
}
