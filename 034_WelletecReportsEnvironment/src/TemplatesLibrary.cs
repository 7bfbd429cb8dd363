using System.IO;

namespace Welletec.Reports.Environment
{
    /// <summary>
    /// Библиотека отчетов
    /// </summary>
    public class TemplatesLibrary
    {
        #region Fields

        /// <summary>
        /// Static field with no reader or writer in this class; every instance goes through its own
        /// repository.
        /// </summary>
        private static TemplatesLibrary _TemplatesLibrary; // Библиотека отчетов
        private readonly ITemplatesRepository _Repository; // Хранилище шаблонов отчетов
        [ThreadStatic]
        private static HashSet<Guid> _MergingIds; // Шаблоны, объединяемые в текущем потоке

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Конструктор библиотеки отчетов
        /// </summary>
        /// <param name="repository">Хранилище шаблонов отчетов</param>
        public TemplatesLibrary(ITemplatesRepository repository)
        {
            // The repository is required up front, so every later call can use it without a null
            // check.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Получение шаблона отчета по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор отчета</param>
        /// <returns>Шаблон отчета</returns>
        public TemplatesLibraryEntry Get(Guid id)
        {
            try
            {
                // Any failure, including a missing id, is rethrown as InvalidOperationException
                // with the original as inner exception.
                return new TemplatesLibraryEntry(_Repository.ReadById(id));
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToReadReportTemplate, error);
            }
        }

        /// <summary>
        /// Получение шаблона отчета по наименованию
        /// </summary>
        /// <param name="name">Наименование отчета</param>
        /// <returns>Шаблон отчета</returns>
        public TemplatesLibraryEntry Get(string name)
        {
            try
            {
                // Name lookup ignores case; when no template has the name the repository throws
                // and the caller gets InvalidOperationException.
                return new TemplatesLibraryEntry(_Repository.ReadByName(name));
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToReadReportTemplate, error);
            }
        }

        /// <summary>
        /// Получение всех шаблонов отчетов
        /// </summary>
        /// <returns>Список шаблонов отчетов</returns>
        public List<TemplatesLibraryEntry> GetAll()
        {
            try
            {
                // The list is fully built inside the try, so a failure on any one entry fails the
                // whole call instead of returning a partial list.
                return [.. _Repository.ReadAll().Select(item => new TemplatesLibraryEntry(item))];
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToReadReportsTemplatesList, error);
            }
        }

        /// <summary>
        /// Получение всех шаблонов отчетов с содержимым
        /// </summary>
        /// <returns>Список шаблонов отчетов</returns>
        public List<(TemplatesLibraryEntry Entry, byte[] Content)> GetAllWithContent()
        {
            try
            {
                // Content bytes are passed through as returned by the repository; a stored null
                // comes back as an empty array, not null.
                return [.. _Repository.ReadAllWithContent().Select(item => (new TemplatesLibraryEntry(item.Entry), item.Content))];
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToReadReportsTemplatesList, error);
            }
        }

        /// <summary>
        /// Добавление шаблона отчета в библиотеку
        /// </summary>
        /// <param name="document">Документ шаблона отчета</param>
        /// <returns>Добавленный шаблон отчета</returns>
        public TemplatesLibraryEntry Add(Document document)
        {
            ArgumentNullException.ThrowIfNull(document);

            // The model is built before the try, so a document without a readable description
            // fails without being wrapped and before anything is written.
            var model = CreateReportTemplateModel(document);

            try
            {
                // Create throws when the id already exists, so a document can be added only once
                // under its Id.
                _Repository.Create(model);

                using var stream = new MemoryStream();

                // Metadata is stored first and content second; if saving the document fails, the
                // metadata node stays in the profile without content.
                document.Save(stream);

                // The content write needs the node that Create just made, so these two calls
                // cannot swap order.
                _Repository.UpdateTemplateContent(model.Id, stream.ToArray());

                return new TemplatesLibraryEntry(model);
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToAddReportTemplate, error);
            }
        }

        /// <summary>
        /// Проверка наличия в библиотеке отчетов
        /// </summary>
        /// <param name="template">Описание шаблона отчета</param>
        /// <returns><c>true</c> - шаблон отчета часть библиотеки отчетов, <c>false</c> - шаблон отчета не входит в библиотеку отчетов</returns>
        public bool Contains(TemplatesLibraryEntry template)
        {
            try
            {
                // A null template throws NullReferenceException here, which is wrapped like any
                // other failure.
                return _Repository.Contains(template.Id);
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToCheckReportTemplateExistence, error);
            }
        }

        /// <summary>
        /// Проверка наличия в библиотеке отчетов
        /// </summary>
        /// <param name="id">Идентификатор шаблона отчета</param>
        /// <returns><c>true</c> - шаблон отчета часть библиотеки отчетов, <c>false</c> - шаблон отчета не входит в библиотеку отчетов</returns>
        public bool Contains(Guid id)
        {
            try
            {
                return _Repository.Contains(id);
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToCheckReportTemplateExistence, error);
            }
        }

        /// <summary>
        /// Проверка наличия в библиотеке отчетов
        /// </summary>
        /// <param name="name">Наименование шаблона отчета</param>
        /// <returns><c>true</c> - шаблон отчета часть библиотеки отчетов, <c>false</c> - шаблон отчета не входит в библиотеку отчетов</returns>
        public bool Contains(string name)
        {
            try
            {
                return _Repository.Contains(name);
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToCheckReportTemplateExistence, error);
            }
        }

        /// <summary>
        /// Удаление шаблона отчета из библиотеки
        /// </summary>
        /// <param name="template">Шаблон отчета</param>
        public void Remove(TemplatesLibraryEntry template)
        {
            // Removing null is a no-op, but removing an id that is not stored throws from the
            // repository.
            if (template == null) return;

            try
            {
                _Repository.Delete(template.Id);
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToRemoveReportTemplate, error);
            }
        }

        /// <summary>
        /// Получение документа шаблона отчета
        /// </summary>
        /// <param name="id">Идентификатор шаблона отчета</param>
        /// <param name="name">Наименование шаблона отчета</param>
        /// <returns>Документ шаблона отчета</returns>
        public Document GetDocument(Guid id, string name = null)
        {
            // An unknown id gives ArgumentOutOfRangeException, kept apart from load failures that
            // come as InvalidOperationException.
            if (!Contains(id))
            {
                throw new ArgumentOutOfRangeException(nameof(id));
            }

            try
            {
                using var stream = new MemoryStream(_Repository.ReadTemplateContent(id));

                var loadConfig = new DocumentLoadConfig
                                     {
                                         Id = id,
                                         Name = name,
                                     };

                return Document.Load(stream, loadConfig);
            }
            catch (Exception error)
            {
                var templateTitle = string.Empty;

                // The name lookup is only for the message; its own failure is swallowed so the
                // original load error is the one reported.
                try
                {
                    templateTitle = Get(id).Name;
                }
                catch
                {
                }

                // Example: name "Act" and an id with hex digits d1... gives "Act (d1...)"; with no
                // name only the 32-digit hex id is shown.
                templateTitle = string.IsNullOrEmpty(templateTitle) ? id.ToString("N") : $"{templateTitle} ({id:N})";

                var errorMessage = string.Format(Resources.FailedToLoadReportTemplateDocument, templateTitle);

                // The load error is logged here as well as thrown, unlike the other methods, which
                // only throw.
                Logger.Current.Error(errorMessage, error.Message);

                throw new InvalidOperationException(errorMessage, error);
            }
        }

        /// <summary>
        /// Получение документа шаблона отчета
        /// </summary>
        /// <param name="template">Шаблон отчета</param>
        /// <returns>Документ шаблона отчета</returns>
        public Document GetDocument(TemplatesLibraryEntry template)
        {
            ArgumentNullException.ThrowIfNull(template);

            return GetDocument(template.Id, template.Name);
        }

        /// <summary>
        /// Получение объединенного документа шаблона отчета
        /// </summary>
        /// <param name="id">Идентификатор шаблона отчета</param>
        /// <returns>Документ шаблона отчета</returns>
        public Document GetMergedDocument(Guid id)
        {
            if (!Contains(id))
            {
                throw new ArgumentOutOfRangeException(nameof(id));
            }

            // Read outside the try, so a failure here is not given the document title message.
            var name = Get(id).Name;

            (_MergingIds ??= []).Add(id);

            try
            {
                using var stream = new MemoryStream(_Repository.ReadTemplateContent(id));

                var loadConfig = new DocumentLoadConfig
                                     {
                                         Id = id,
                                         Name = name,
                                     };

                var document = Document.Load(stream, loadConfig)!;

                foreach (var page in document.Pages)
                {
                    if (page.TemplateData is null || string.IsNullOrEmpty(page.TemplateData.BaseReport))
                    {
                        continue;
                    }

                    // A page whose base name is not in the library keeps only its own elements; no
                    // error is raised.
                    if (!_Repository.Contains(page.TemplateData.BaseReport))
                    {
                        continue;
                    }

                    var baseReport = new TemplatesLibraryEntry(_Repository.ReadByName(page.TemplateData.BaseReport));

                    if (_MergingIds.Contains(baseReport.Id))
                    {
                        continue;
                    }

                    // Merging is recursive, so the base page already holds its own base elements.
                    // A base that refers back into the chain being merged is skipped.
                    var baseReportDocument = GetMergedDocument(baseReport);

                    // An index past the last base page is skipped; a negative index is not checked
                    // and throws.
                    if (baseReportDocument.Pages.Count <= page.TemplateData.BaseReportPageIndex)
                    {
                        continue;
                    }

                    var basePage = baseReportDocument.Pages[page.TemplateData.BaseReportPageIndex];

                    for (var index = 0; index < basePage.Elements.Count; index++)
                    {
                        var sourceElement = basePage.Elements[index];
                        // Base elements are inserted at 0, 1, 2..., so they come before the page's
                        // own elements and keep their base order.
                        var copyElement = page.Elements.InsertCopy(index, sourceElement);

                        if (copyElement is not OutputArea || document.TemplateData == null)
                        {
                            continue;
                        }

                        // Output models refer to areas by element id; the copy gets a new id, so
                        // each set that named the base area is moved to the copy.
                        foreach (var outputAreaSet in document.TemplateData.OutputModels.Select(item => item.OutputAreas).Where(
                                     item => item.Contains(sourceElement.Id)))
                        {
                            outputAreaSet.Add(copyElement.Id);
                            outputAreaSet.Remove(sourceElement.Id);
                        }
                    }
                }

                return document;
            }
            catch (Exception error)
            {
                // Every failure in loading or merging, base templates included, is reported under
                // this template's title.
                name = string.IsNullOrEmpty(name) ? id.ToString("N") : $"{name} ({id:N})";

                throw new InvalidOperationException(string.Format(Resources.FailedToLoadReportTemplateDocument, name), error);
            }
            finally
            {
                _MergingIds.Remove(id);
            }
        }

        /// <summary>
        /// Получение документа шаблона отчета
        /// </summary>
        /// <param name="template">Шаблон отчета</param>
        /// <returns>Документ шаблона отчета</returns>
        public Document GetMergedDocument(TemplatesLibraryEntry template)
        {
            ArgumentNullException.ThrowIfNull(template);

            // Contains is checked again by the Guid overload; this check only makes the parameter
            // name in the exception point at template.
            if (!Contains(template))
            {
                throw new ArgumentOutOfRangeException(nameof(template));
            }

            return GetMergedDocument(template.Id);
        }

        /// <summary>
        /// Установка документа шаблона отчета
        /// </summary>
        /// <param name="template">Шаблон отчета</param>
        /// <param name="document">Документ с данными шаблона отчета</param>
        public void SetDocument(TemplatesLibraryEntry template, Document document)
        {
            ArgumentNullException.ThrowIfNull(template);
            ArgumentNullException.ThrowIfNull(document);
            if (!Contains(template))
            {
                throw new ArgumentOutOfRangeException(nameof(template));
            }

            // Content is stored under template.Id while metadata is read from the document, so the
            // ids must match or the two would go to different nodes.
            if (template.Id != document.Id)
            {
                throw new ArgumentException(Resources.ReportTemplateAndDocumentIdentifiersDoNotMatch);
            }

            try
            {
                using (var stream = new MemoryStream())
                {
                    document.Save(stream);
                    // Content is written before metadata; if building or storing the model fails,
                    // the new content stays with the old metadata.
                    _Repository.UpdateTemplateContent(template.Id, stream.ToArray());
                }

                // The name, attributes and flags are taken from the document, so a change in the
                // document's description also changes the entry.
                var model = CreateReportTemplateModel(document);

                _Repository.Update(model);
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(Resources.FailedToUpdateReportTemplateDocument, error);
            }
        }

        /// <summary>
        /// Создание модели шаблона отчета из документа
        /// </summary>
        /// <param name="document">Документ шаблона отчета</param>
        /// <returns>Модель шаблона отчета</returns>
        private TemplatesLibraryEntryModel CreateReportTemplateModel(Document document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var result = new TemplatesLibraryEntryModel
                             {
                                 Id = document.Id,
                                 Name = document.Description.Name,
                                 Standard = document.Description.Attributes["Standard"]?.Value.ToString() ?? string.Empty,
                                 Form = document.Description.Attributes["Form"]?.Value.ToString() ?? string.Empty,
                                 Caption = document.Description.Attributes["Caption"]?.Value.ToString() ?? string.Empty,
                                 Code = document.Description.Attributes["Code"]?.Value.ToString() ?? string.Empty,
                                 IsApplicable = !document.Description.Name.StartsWith("_"),
                                 Attributes = GetAttributesJson(),
                             };

            // IsOperational is set only when the attribute holds a bool; any other value keeps the
            // default false.
            if (document.Description.Attributes["IsOperational"]?.Value is bool value)
            {
                result.IsOperational = value;
            }

            return result;

            #region localFunctions

            string GetAttributesJson()
            {
                // No attributes gives an empty string rather than "[]".
                if (document.TemplateData?.Attributes.Any() != true) return string.Empty;


                var attrDtos = document.TemplateData.Attributes
                                       .Where(e => e.ValueType < AttributeValueType.Boolean)
                                       .Select(TechReportTemplateAttributeDto.Create).ToList();


                // Attributes is set on the model here, and the repository writes it to the profile
                // with the rest of the entry.
                return System.Text.Json.JsonSerializer.Serialize(attrDtos, System.Text.Json.JsonSerializerOptions.Default);
            }

            #endregion
        }

        #endregion Methods

    }
}
