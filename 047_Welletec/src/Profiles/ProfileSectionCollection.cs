namespace Welletec.Profiles
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Предоставляет доступ к секциям профиля.
    /// </summary>
    public class ProfileSectionCollection : IEnumerable<ProfileNode>
    {
        /// <summary>
        /// Коллекция узлов.
        /// </summary>
        private readonly List<ProfileNode> _Items;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ProfileSectionCollection"/>.
        /// </summary>
        /// <param name="profile">Профиль.</param>
        internal ProfileSectionCollection(Profile profile)
        {
            // Rejects a missing owner, because Add, Ensure and Remove reach the data source
            // through Profile and would otherwise fail later with a less clear error.
            this.Profile = profile ?? throw new ArgumentNullException("profile");
            _Items = new List<ProfileNode>();
        }

        /// <summary>
        /// Возвращает количество элементов, содержащихся в коллекции.
        /// </summary>
        public int Count => _Items.Count;

        /// <summary>
        /// Возвращает профиль.
        /// </summary>
        public Profile Profile { get; }

        /// <summary>
        /// Возвращает узел с указанным индексом.
        /// </summary>
        /// <param name="index">Индекс узла.</param>
        public ProfileNode this[int index] => _Items[index];

        /// <summary>
        /// Возвращает узел с указанным именем.
        /// </summary>
        /// <param name="name">Имя узла.</param>
        public ProfileNode this[string name]
        {
            // Lookup ignores case with ordinal rules, so "Main" and "MAIN" resolve to the same
            // section; when several match, the first in list order wins.
            get { return _Items.FirstOrDefault(item => string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0); }
        }

        /// <summary>
        /// Создает новый узел и добавляет его в профиль.
        /// </summary>
        /// <param name="name">Имя узла.</param>
        /// <returns>Новый узел профиля.</returns>
        /// <exception cref="DuplicatedItemException">Узел с указанным именем уже существует в коллекции.</exception>
        /// <exception cref="ArgumentException">Пустое имя узла.</exception>
        public ProfileNode Add(string name)
        {
            // The duplicate check runs before the blank-name check, so a null name is looked up
            // first and only then rejected as empty.
            if (Contains(name))
            {
                throw new DuplicatedItemException(Resources.NodeWithSomeNameAlreadyExists);
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(Resources.NodeNameMustNotBeEmpty);
            }

            // The node is written to the data source before it is cached, so if AddNode throws the
            // in-memory list stays unchanged.
            var node = Profile.DataSource.AddNode(name, null);
            _Items.Add(node);
            return node;
        }

        /// <summary>
        /// Проверяет, содержится ли в коллекции секция с заданным именем.
        /// </summary>
        /// <param name="name">Имя секции.</param>
        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>
        /// Проверяет, содержит ли данная коллекция заданный элемент.
        /// </summary>
        /// <param name="item">Элемент, который проверяется на присутствие в данной коллекции.</param>
        public bool Contains(ProfileNode item)
        {
            return _Items.Contains(item);
        }

        /// <summary>
        /// Проверяет, существует ли указанный узел. Если узел не существует, то он добавляется в профиль.
        /// </summary>
        /// <param name="name">Имя искомого узла.</param>
        /// <returns>Указанный узел.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> - <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Пустое имя узла.</exception>
        public ProfileNode Ensure(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Trimming happens before the lookup and the insert, so "  Main " finds or creates
            // "Main"; Add does no trimming and keeps the name as given.
            name = name.Trim();
            if (name.Length == 0)
            {
                throw new ArgumentException(Resources.NodeNameMustNotBeEmpty);
            }

            // The case-insensitive indexer is reused here, so Ensure never adds a second section
            // that differs from an existing one only by case.
            var node = this[name];
            if (node != null)
            {
                return node;
            }

            var newNode = Profile.DataSource.AddNode(name, null);
            _Items.Add(newNode);
            return newNode;
        }

        /// <summary>
        /// Определяет, входит ли указанный элемент в <see cref="List{T}"/> и возвращает его индекс, если он существует.
        /// </summary>
        /// <param name="item">Узел, данные которого требуется получить.</param>
        /// <returns>Индекс указанного узла или -1, если он не найден.</returns>
        public int IndexOf(ProfileNode item)
        {
            return _Items.IndexOf(item);
        }

        /// <inheritdoc/>
        public IEnumerator<ProfileNode> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        /// <summary>
        /// Удаляет первое вхождение указанного элемента из <see cref="List{T}"/>.
        /// </summary>
        /// <param name="item">Узел, данные которого требуется удалить.</param>
        /// <returns><c>true</c>, если элемент успешно удален, в противном случае — <c>false</c>.</returns>
        public bool Remove(ProfileNode item)
        {
            // A null item is reported as not removed instead of raising an error, which matches
            // how List.Remove behaves.
            if (item == null)
            {
                return false;
            }

            // The common and current-user sections are guarded by reference, so a different
            // instance describing the same node is not caught by these checks.
            if (item == Profile.CommonSection)
            {
                throw new ProfileException(Resources.DeletingCommonSectionIsNotAllowed);
            }

            if (item == Profile.UserSection)
            {
                throw new ProfileException(Resources.DeletingCurrentUserSectionIsNotAllowed);
            }

            // The store is updated before the list; if DeleteNode throws, the section stays cached
            // and the collection still matches the store.
            Profile.DataSource.DeleteNode(item.Id);
            return _Items.Remove(item);
        }

        /// <summary>
        /// Добавляет указанный узел в <see cref="ProfileSectionCollection"/>.
        /// </summary>
        /// <param name="node">Узел.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> - <see langword="null"/>.</exception>
        internal void Add(ProfileNode node)
        {
            // This internal overload skips the name and duplicate checks and does not touch the
            // data source, so callers must only pass nodes that already exist in the store.
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            _Items.Add(node);
        }
    }
}
