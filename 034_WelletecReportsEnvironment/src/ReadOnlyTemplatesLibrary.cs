using System.Collections.Concurrent;

namespace Welletec.Reports.Environment
{
    /// <summary>
    ///  Представляет коллекцию, поддерживающую функции для доступа на чтение из библиотеки шаблонов.
    /// </summary>
    public class ReadOnlyTemplatesLibrary
    {
        private readonly TemplatesLibrary _TemplatesLibrary;
        private readonly Dictionary<TemplatesLibraryEntry, Document?> _Templates;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ReadOnlyTemplatesLibrary"/>.
        /// </summary>
        public ReadOnlyTemplatesLibrary()
        {
            // The whole list of entries is read once at construction time. Templates added to the
            // repository later are not seen by this instance.
            _TemplatesLibrary = new TemplatesLibrary(TemplatesRepositoryFactory.Create());
            _Templates = [];
            try
            {
                foreach (TemplatesLibraryEntry template in _TemplatesLibrary.GetAll())
                {
                    // Each entry starts with no document. The value slot is filled only when
                    // GetDocument loads it.
                    _Templates.Add(template, null);
                }
            }
            catch (Exception exception)
            {
                // Any failure while listing templates is wrapped, so construction either succeeds
                // fully or throws InvalidOperationException.
                throw new InvalidOperationException(Resources.FailedToReadReportsTemplatesList, exception);
            }
        }

        /// <summary>
        /// Возвращает перечень шаблонов, доступных для приложения сборки отчетов.
        /// </summary>
        /// <returns>Возвращает перечень шаблонов.</returns>
        public List<TemplatesLibraryEntry> GetAll()
        {
            return _Templates.Keys.ToList();
        }

        /// <summary>
        /// Определяет, содержится ли указанный шаблон в коллекции.
        /// </summary>
        /// <param name="template">Шаблон, который требуется проверить на наличие в коллекции. Не может содержать значение null.</param>
        /// <returns>Значение True, если шаблон найден в коллекции, иначе – False.</returns>
        public bool Contains(TemplatesLibraryEntry template)
        {
            return _Templates.ContainsKey(template);
        }

        /// <summary>
        /// Определяет, содержится ли указанный шаблон в коллекции.
        /// </summary>
        /// <param name="id">Идентификатор шаблона, который требуется проверить на наличие в коллекции.</param>
        /// <returns>Значение True, если шаблон найден в коллекции, иначе – False.</returns>
        public bool Contains(Guid id)
        {
            // Lookup by id or name is a linear scan over the keys, not a dictionary lookup.
            return _Templates.Any(item => item.Key.Id == id);
        }

        /// <summary>
        /// Определяет, содержится ли указанный шаблон в коллекции.
        /// </summary>
        /// <param name="name">Идентификатор шаблона, который требуется проверить на наличие в коллекции.</param>
        /// <returns>Значение True, если шаблон найден в коллекции, иначе – False.</returns>
        public bool Contains(string name)
        {
            return _Templates.Any(item => item.Key.Name == name);
        }

        /// <summary>
        /// Загружает или получает шаблон отчета.
        /// </summary>
        /// <param name="id">Идентификатор шаблона отчета, который необходимо получить.</param>
        /// <exception cref="ArgumentOutOfRangeException"> Шаблон с указанным идентификатором отчета не найден.</exception>
        /// <returns>Объект <see cref="Document"/>, представляющий собой загруженный шаблон отчета.</returns>
        public Document GetDocument(Guid id)
        {
            // If several entries share an id, the first one in enumeration order is used.
            TemplatesLibraryEntry? template = _Templates.Keys.FirstOrDefault(item => item.Id == id);
            if (template == null) throw new ArgumentOutOfRangeException(nameof(id));
            return GetDocument(template);
        }

        /// <summary>
        /// Загружает или получает шаблон отчета.
        /// </summary>
        /// <param name="name">Идентификатор шаблона отчета, который необходимо получить.</param>
        /// <exception cref="ArgumentOutOfRangeException"> Шаблон с указанным идентификатором отчета не найден.</exception>
        /// <returns>Объект <see cref="Document"/>, представляющий собой загруженный шаблон отчета с идентификатором <paramref name="name"/>.</returns>
        public Document GetDocument(string name)
        {
            TemplatesLibraryEntry? template = _Templates.Keys.FirstOrDefault(item => item.Name == name);
            if (template == null) throw new ArgumentOutOfRangeException(nameof(name));
            return GetDocument(template);
        }

        /// <summary>
        /// Загружает или получает шаблон отчета.
        /// </summary>
        /// <param name="template">Объект <see cref="TemplatesLibraryEntry"/>, описывающий элемент в библиотеке шаблонов.</param>
        /// <returns>Объект <see cref="Document"/>, представляющий собой загруженный шаблон отчета.</returns>
        public Document GetDocument(TemplatesLibraryEntry template)
        {
            // The document is loaded from the library on every call. The stored value is
            // overwritten each time and is never read back as a cache.
            var document = _TemplatesLibrary.GetDocument(template);
            _Templates[template] = document;
            return _Templates[template]!;
        }

        /// <summary>
        /// Загружает или получает шаблон отчета со слитой связкой.
        /// </summary>
        /// <param name="id">Идентификатор шаблона отчета, который необходимо получить.</param>
        /// <exception cref="ArgumentOutOfRangeException"> Шаблон с указанным идентификатором отчета не найден.</exception>
        /// <returns>Объект <see cref="Document"/>, представляющий собой загруженный шаблон отчета.</returns>
        public Document GetMergedDocument(Guid id)
        {
            TemplatesLibraryEntry? template = _Templates.Keys.FirstOrDefault(item => item.Id == id);
            if (template == null) throw new ArgumentOutOfRangeException(nameof(id));
            return GetMergedDocument(template);
        }

        /// <summary>
        /// Загружает или получает шаблон отчета со слитой связкой.
        /// </summary>
        /// <param name="name">Идентификатор шаблона отчета, который необходимо получить.</param>
        /// <exception cref="ArgumentOutOfRangeException"> Шаблон с указанным идентификатором отчета не найден.</exception>
        /// <returns>Объект <see cref="Document"/>, представляющий собой загруженный шаблон отчета с идентификатором <paramref name="name"/>.</returns>
        public Document GetMergedDocument(string name)
        {
            TemplatesLibraryEntry? template = _Templates.Keys.FirstOrDefault(item => item.Name == name);
            if (template == null) throw new ArgumentOutOfRangeException(nameof(name));
            return GetMergedDocument(template);
        }

        /// <summary>
        /// Загружает или получает шаблон отчета со слитой связкой.
        /// </summary>
        /// <param name="template">Объект <see cref="TemplatesLibraryEntry"/>, описывающий элемент в библиотеке шаблонов.</param>
        /// <returns>Объект <see cref="Document"/>, представляющий собой загруженный шаблон отчета.</returns>
        public Document GetMergedDocument(TemplatesLibraryEntry template)
        {
            // Merged documents are not stored in the dictionary, and an entry that is not in this
            // collection is passed straight to the library without a check.
            return _TemplatesLibrary.GetMergedDocument(template);
        }
    }
}
