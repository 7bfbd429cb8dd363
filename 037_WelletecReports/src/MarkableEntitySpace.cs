using System.Collections;

namespace Welletec.Reports
{
  /// <summary>
  /// Реализует пространство сущностей, имеющих вывод.
  /// </summary>
  public class MarkableEntitySpace : IEnumerable<IMarkableEntity>
  {
    private readonly Dictionary<string, List<IMarkableEntity>> _MarkersDictionary;
    private readonly Dictionary<IMarkableEntity, List<string>> _EntitiesDictionary;

    internal MarkableEntitySpace()
    {
      _MarkersDictionary = new Dictionary<string, List<IMarkableEntity>>();
      _EntitiesDictionary = new Dictionary<IMarkableEntity, List<string>>();
    }

    /// <summary>
    /// Выполняет поиск объектов, имеющих данный вывод.
    /// </summary>
    /// <param name="marker">Вывод.</param>
    public IReadOnlyList<IMarkableEntity> Find(string marker)
    {
      // Unlike the mutators, a null marker is not checked here and makes ContainsKey throw
      // ArgumentNullException.
      if (!_MarkersDictionary.ContainsKey(marker))
        return Array.Empty<IMarkableEntity>();

      // A read-only wrapper over the live list, so later Add or Remove calls show through it.
      return _MarkersDictionary[marker].AsReadOnly();
    }

    /// <summary>
    /// Выполняет поиск объектов, имеющих данный вывод.
    /// </summary>
    /// <param name="marker">Вывод.</param>
    public IReadOnlyList<T> Find<T>(string marker) where T : IMarkableEntity
    {
      if (!_MarkersDictionary.ContainsKey(marker))
        return Array.Empty<T>();

      // Returns a filtered snapshot, not a live view.
      return _MarkersDictionary[marker].OfType<T>().ToList().AsReadOnly();
    }

    /// <summary>
    /// Добавляет метку к объекту.
    /// </summary>
    /// <param name="entity">Объект.</param>
    /// <param name="marker">Метка.</param>
    internal void Add(IMarkableEntity entity, string marker)
    {
      if (entity == null)
        throw new ArgumentNullException(nameof(entity));
      if (string.IsNullOrEmpty(marker))
        throw new ArgumentNullException(nameof(marker));

      if (!_MarkersDictionary.ContainsKey(marker))
        _MarkersDictionary.Add(marker, new List<IMarkableEntity>());

      if (!_EntitiesDictionary.ContainsKey(entity))
        _EntitiesDictionary.Add(entity, new List<string>());

      // Duplicates are ignored on both sides, so adding the same pair twice leaves one link.
      if (!_MarkersDictionary[marker].Contains(entity))
        _MarkersDictionary[marker].Add(entity);

      if (!_EntitiesDictionary[entity].Contains(marker))
        _EntitiesDictionary[entity].Add(marker);
    }

    /// <summary>
    /// Удаляет метку у объекта.
    /// </summary>
    /// <param name="entity">Объект.</param>
    /// <param name="marker">Метка.</param>
    /// <returns>Истина, если объект был успешно удалён; в противном случае ложь.</returns>
    internal bool Remove(IMarkableEntity entity, string marker)
    {
      if (entity == null)
        throw new ArgumentNullException(nameof(entity));
      if (string.IsNullOrEmpty(marker))
        throw new ArgumentNullException(nameof(marker));

      // Returns true even if this entity did not carry this marker, whenever both keys exist.
      if (!_EntitiesDictionary.ContainsKey(entity) || !_MarkersDictionary.ContainsKey(marker))
        return false;

      // Emptied lists and keys are left in place. Find then returns an empty list for that marker.
      _EntitiesDictionary[entity].Remove(marker);
      _MarkersDictionary[marker].Remove(entity);

      return true;
    }

    /// <summary>
    /// Заменяет метку у объекта.
    /// </summary>
    /// <param name="entity">Объект.</param>
    /// <param name="oldMarker">Старая метка.</param>
    /// <param name="newMarker">Новая метка.</param>
    internal void Replace(IMarkableEntity entity, string oldMarker, string newMarker)
    {
      if (entity == null)
        throw new ArgumentNullException(nameof(entity));
      if (string.IsNullOrEmpty(oldMarker))
        throw new ArgumentNullException(nameof(oldMarker));
      if (string.IsNullOrEmpty(newMarker))
        throw new ArgumentNullException(nameof(newMarker));

      // If the entity does not carry oldMarker, IndexOf gives -1 and the Insert below throws
      // ArgumentOutOfRangeException.
      if (!_EntitiesDictionary.ContainsKey(entity) || !_MarkersDictionary.ContainsKey(oldMarker))
        return;

      var index = _EntitiesDictionary[entity].IndexOf(oldMarker);
      _EntitiesDictionary[entity].Remove(oldMarker);
      _MarkersDictionary[oldMarker].Remove(entity);

      // The new marker takes the old one's position, so indexed access in MarkerCollection keeps
      // its order.
      if (!_EntitiesDictionary[entity].Contains(newMarker))
        _EntitiesDictionary[entity].Insert(index, newMarker);
      if (!_MarkersDictionary.ContainsKey(newMarker))
        _MarkersDictionary.Add(newMarker, new List<IMarkableEntity>());

      // Duplicates are ignored, so an entity that already has newMarker keeps a single link.
      if (!_MarkersDictionary[newMarker].Contains(entity))
        _MarkersDictionary[newMarker].Add(entity);
    }

    /// <summary>
    /// Получает признак того, что у объекта таковая метка есть.
    /// </summary>
    /// <param name="entity">Объект.</param>
    /// <param name="marker">Метка.</param>
    internal bool Contains(IMarkableEntity entity, string marker)
    {
      if (entity == null)
        throw new ArgumentNullException(nameof(entity));
      if (string.IsNullOrEmpty(marker))
        throw new ArgumentNullException(nameof(marker));

      return _MarkersDictionary.ContainsKey(marker) && _MarkersDictionary[marker].Contains(entity);
    }

    /// <summary>
    /// Получает все метки объекта.
    /// </summary>
    /// <param name="entity">Объект.</param>
    internal IReadOnlyList<string> GetAll(IMarkableEntity entity)
    {
      if (entity == null)
        throw new ArgumentNullException(nameof(entity));

      if (!_EntitiesDictionary.ContainsKey(entity))
        return Array.Empty<string>();

      // Returns the live list, so callers see later changes through it.
      return _EntitiesDictionary[entity];
    }

    /// <summary>
    /// Очищает все метки объекта
    /// </summary>
    /// <param name="entity">Объект.</param>
    internal void Clear(IMarkableEntity entity)
    {
      if (entity == null)
        throw new ArgumentNullException(nameof(entity));

      if (!_EntitiesDictionary.ContainsKey(entity))
        return;

      // Every marker in the entity's list must still have a key in _MarkersDictionary, or this
      // lookup throws KeyNotFoundException.
      foreach (var marker in _EntitiesDictionary[entity])
        _MarkersDictionary[marker].Remove(entity);

      _EntitiesDictionary.Remove(entity);
    }

    IEnumerator<IMarkableEntity> IEnumerable<IMarkableEntity>.GetEnumerator()
    {
      // Enumerates only entities that ever received a marker and have not been cleared.
      return _EntitiesDictionary.Keys.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _EntitiesDictionary.Keys.GetEnumerator();
    }
  }
}
