using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Profiles;

/// <summary>
///     Коллекция параметров.
/// </summary>
public class ProfileParameterCollection : IEnumerable<ProfileParameter>
{
    private readonly List<ProfileParameter> _Items;

    /// <summary>
    ///     Создать экземпляр.
    /// </summary>
    /// <param name="node">Родительский узел.</param>
    public ProfileParameterCollection(ProfileNode node)
    {
        Node = node ?? throw new ArgumentNullException(nameof(node));
        _Items = new List<ProfileParameter>();
        try
        {
            // Read failures are logged and swallowed, so the collection can start empty and a
            // later Add may create a duplicate in the repository.
            _Items.AddRange(Node.Profile.DataSource.GetNodeParameters(node.Id));
        }
        catch (Exception ex)
        {
            LoggerBase.Create("Common").Error($"Не удалось прочитать список параметров в узле {node.Path}.", ex.Message);
        }
    }

    /// <summary>
    ///     Количество параметров.
    /// </summary>
    public int Count => _Items.Count;

    /// <summary>
    ///     Родительский узел.
    /// </summary>
    public ProfileNode Node { get; }

    /// <summary>
    ///     Получить параметр по индексу.
    /// </summary>
    /// <param name="index">Индекс.</param>
    /// <returns>Параметр.</returns>
    public ProfileParameter this[int index] => _Items[index];

    /// <summary>
    ///     Получить параметр по имени. Если параметра с указанным именем нет, возвращается null.
    /// </summary>
    /// <param name="name">Имя параметра.</param>
    /// <returns>Параметр, или null.</returns>
    public ProfileParameter this[string name] => _Items.FirstOrDefault(item =>
        string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0);

    /// <summary>
    ///     Создать и добавить параметр.
    /// </summary>
    /// <param name="name">Имя параметра. Не может быть пустым.</param>
    /// <param name="valueType">Тип хранения параметра.</param>
    /// <returns>Созданный параметр.</returns>
    /// <exception cref="DuplicatedItemException">Параметр с таким именем уже существует в коллекции.</exception>
    public ProfileParameter Add(string name, ProfileParameterValueType valueType)
    {
        // Name is not trimmed here; the duplicate check also precedes the blank check.
        if (Contains(name))
            throw new DuplicatedItemException(Resources.ParameterWithSomeNameAlreadyExists);

        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException(Resources.NodeNameMustNotBeEmpty);

        var param = Node.Profile.DataSource.AddParameter(name, valueType, Node);
        _Items.Add(param);
        return param;
    }

    /// <summary>
    ///     Проверяет, есть ли в коллекции параметр с указанным именем.
    /// </summary>
    /// <param name="name">Имя параметра.</param>
    /// <returns>
    ///     Признак того, что параметр с таким именем задан в коллекции.
    /// </returns>
    public bool Contains(string name) => this[name] != null;

    /// <summary>
    ///     Проверяет, есть ли указанный параметр в коллекции.
    /// </summary>
    /// <param name="item">Параметр.</param>
    /// <returns>Признак того, что параметр <see cref="item" /> задан в коллекции.</returns>
    public bool Contains(ProfileParameter item)
    {
        return _Items.Contains(item);
    }

    /// <summary>
    ///     Очистить коллекцию параметров.
    /// </summary>
    public void Clear()
    {
        Node.Profile.DataSource.DeleteAllParameters(Node.Id);
        _Items.Clear();
    }

    /// <summary>
    ///     Найти дочерний параметр с указанным именем, а если не найдет, создать.
    /// </summary>
    /// <param name="name">Имя дочернего параметра.</param>
    /// <param name="valueType">Тип хранения параметра.</param>
    /// <returns>Объект с запрошенным именем и типом.</returns>
    public ProfileParameter Ensure(string name, ProfileParameterValueType valueType)
    {
        if (name == null)
            throw new ArgumentNullException(nameof(name));

        name = name.Trim();
        if (name.Length == 0)
            throw new ArgumentException(Resources.NodeNameMustNotBeEmpty);

        var param = this[name];
        // A parameter of the same name but another type is deleted with its value and re-created
        // with the new type, so Ensure can discard stored data.
        if (param != null)
            if (param.ValueType == valueType)
            {
                return param;
            }
            else
            {
                // Deleted from the repository before the local list; a failure leaves both
                // unchanged.
                Node.Profile.DataSource.DeleteParameter(param.Id);
                _Items.Remove(param);
            }

        param = Node.Profile.DataSource.AddParameter(name, valueType, Node);
        _Items.Add(param);
        return param;
    }

    /// <summary>
    ///     Получить перчислитель коллекции.
    /// </summary>
    /// <returns>Перечислитель</returns>
    public IEnumerator<ProfileParameter> GetEnumerator()
    {
        return _Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _Items.GetEnumerator();
    }

    /// <summary>
    ///     Получить вхождение элемента в коллекции.
    /// </summary>
    /// <param name="item">Элемент.</param>
    /// <returns>Индекс вхождения.</returns>
    public int IndexOf(ProfileParameter item)
    {
        return _Items.IndexOf(item);
    }

    /// <summary>
    ///     Удалить параметр из коллекции.
    /// </summary>
    /// <param name="item">Параметр, удаляемый из коллекции.</param>
    /// <returns>True, если параметр удален, иначе false.</returns>
    public bool Remove(ProfileParameter item)
    {
        if (item == null)
            return false;

        // Deletes from the repository even if item belongs to another collection, then returns
        // false.
        Node.Profile.DataSource.DeleteParameter(item.Id);
        return _Items.Remove(item);
    }
}
