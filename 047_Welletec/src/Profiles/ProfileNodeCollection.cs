using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Profiles;

/// <summary>
///     Коллекция узлов.
/// </summary>
public class ProfileNodeCollection : IEnumerable<ProfileNode>
{
    private readonly List<ProfileNode> _Items;

    internal ProfileNodeCollection(ProfileNode node)
    {
        Node = node ?? throw new ArgumentNullException(nameof(node));
        _Items = new List<ProfileNode>();
        try
        {
            // Failures are logged and swallowed, so the collection can come out empty rather than
            // throw; a later Add may then create a duplicate of a child the repository already
            // holds.
            _Items.AddRange(Node.Profile.DataSource.GetChildNodes(node.Id));
        }
        catch (Exception ex)
        {
            // Building the message calls node.Path, which itself reads the repository and can
            // throw inside this handler.
            LoggerBase.Create("Common").Error($"Не удалось прочитать список дочерних узлов узла {node.Path}.", ex.Message);
        }
    }

    /// <summary>
    ///     Количество дочерних узлов.
    /// </summary>
    public int Count => _Items.Count;

    /// <summary>
    ///     Родительский узел для коллекции.
    /// </summary>
    public ProfileNode Node { get; }

    /// <summary>
    ///     Получить дочерний узел по индексу.
    /// </summary>
    /// <param name="index">Индекс.</param>
    /// <returns>Дочерний узел.</returns>
    public ProfileNode this[int index] => _Items[index];

    /// <summary>
    ///     Получить дочерний узел по имени. Если узла с указанным именем нет, возвращает null.
    /// </summary>
    /// <param name="name">Имя узла.</param>
    /// <returns>Объект, или null.</returns>
    public ProfileNode this[string name] => _Items.FirstOrDefault(item =>
        string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0);

    /// <summary>
    ///     Создать и добавить дочерний узел с указанным именем.
    /// </summary>
    /// <param name="name">Имя узла. Не может быть пустым.</param>
    /// <returns>Созданный дочерний узел.</returns>
    /// <exception cref="DuplicatedItemException">Узел с таким именем уже существует в коллекции.</exception>
    public ProfileNode Add(string name)
    {
        // Add takes the name as given, without trimming, unlike Ensure.
        if (Contains(name))
            throw new DuplicatedItemException(Resources.NodeWithSomeNameAlreadyExists);

        // The duplicate check runs first, so a blank name already present is reported as a
        // duplicate.
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException(Resources.NodeNameMustNotBeEmpty);

        var node = Node.Profile.DataSource.AddNode(name, Node);
        _Items.Add(node);
        return node;
    }

    /// <summary>
    ///     Проверяет, есть ли в коллекции дочерний узел с указанными именем.
    /// </summary>
    /// <param name="name">Имя узла.</param>
    /// <returns>
    ///     Признак того, что дочерний узел с таким именем задан в коллекции.
    /// </returns>
    public bool Contains(string name) => this[name] != null;

    /// <summary>
    ///     Проверяет, есть ли в коллекции указанный узел.
    /// </summary>
    /// <param name="item">Узел.</param>
    /// <returns>Признак того, что узел <see cref="item" /> задан в коллекции.</returns>
    public bool Contains(ProfileNode item)
    {
        return _Items.Contains(item);
    }

    /// <summary>
    ///     Очищает коллекцию.
    /// </summary>
    /// <remarks>
    ///     Очищает не только коллекцию, но и все дочерние узлы и параметры, как в памяти, так и в профиле в постоянной памяти.
    /// </remarks>
    public void Clear()
    {
        // The repository delete runs first; if it throws, the list is left unchanged.
        Node.Profile.DataSource.DeleteChildNodes(Node.Id);
        _Items.Clear();
    }

    /// <summary>
    ///     Находит, а если не находит, то создает и добавляет, дочерний узел с указанным именем.
    /// </summary>
    /// <param name="name">Имя дочернего узла.</param>
    /// <returns>Объект, с указанным именем.</returns>
    public ProfileNode Ensure(string name)
    {
        if (name == null)
            throw new ArgumentNullException(nameof(name));

        name = name.Trim();
        if (name.Length == 0)
            throw new ArgumentException(Resources.NodeNameMustNotBeEmpty);

        var node = this[name];
        if (node != null)
            return node;

        node = Node.Profile.DataSource.AddNode(name, Node);
        _Items.Add(node);
        return node;
    }

    /// <summary>
    ///     Получить перчислитель дочерних узлов.
    /// </summary>
    /// <returns>Перечислитель.</returns>
    public IEnumerator<ProfileNode> GetEnumerator()
    {
        return _Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _Items.GetEnumerator();
    }

    /// <summary>
    ///     Получить вхождение дочернего узла в коллекции.
    /// </summary>
    /// <param name="item">Узел.</param>
    /// <returns>Индекс вхождения.</returns>
    public int IndexOf(ProfileNode item)
    {
        return _Items.IndexOf(item);
    }

    /// <summary>
    ///     Удалить дочерний узел из коллекции.
    /// </summary>
    /// <param name="item">Узел, удаляемый из коллекции.</param>
    /// <returns>True, если узел удален, иначе false.</returns>
    /// <remarks>
    ///     Удаляется не только узел, но и все дочерние узлы и параметры, как в памяти, так и в профиле в постоянной памяти.
    /// </remarks>
    public bool Remove(ProfileNode item)
    {
        if (item == null)
            return false;

        // The repository delete runs even when item is not in this collection, in which case
        // Remove returns false after deleting it.
        Node.Profile.DataSource.DeleteNode(item.Id);
        return _Items.Remove(item);
    }
}
