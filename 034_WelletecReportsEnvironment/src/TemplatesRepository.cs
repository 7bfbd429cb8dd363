using Welletec.Profiles;

namespace Welletec.Reports.Environment;

/// <summary>
/// Хранилище шаблонов отчетов
/// </summary>
internal class TemplatesRepository : ITemplatesRepository
{
    #region Constants

    #region Nodes

    private const string NODE_REPORTS = "Reports";
    private const string NODE_TEMPLATES = "Templates";

    #endregion Nodes

    #region Parameters

    private const string PARAMETER_FORM = "Form";
    private const string PARAMETER_APPLICABLE = "IsApplicable";
    private const string PARAMETER_OPERATIONAL = "IsOperational";
    private const string PARAMETER_NAME = "Name";
    /// <summary>
    /// The standard is stored under the profile key "Gost", not "Standard"; renaming it would hide
    /// existing values.
    /// </summary>
    private const string PARAMETER_STANDARD = "Gost";
    private const string PARAMETER_DOCUMENT = "Content";
    private const string PARAMETER_CAPTION = "Caption";
    private const string PARAMETER_CODE = "Code";
    private const string PARAMETER_ATTRIBUTES = "Attributes";

    #endregion Parameters

    #endregion Constants

    #region Fields

    /// <summary>
    /// Узел <c>Шаблоны отчётов</c> профиля вертикали
    /// </summary>
    private readonly ProfileNode _TemplatesNode;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Конструктор хранилища шаблонов отчетов
    /// </summary>
    public TemplatesRepository()
    {
        // The profile is opened once per instance, and the Reports/Templates nodes are created if
        // missing, so reads never find them absent.
        var profile = ProfilesManager.Open(Globals.VerticalProfileId);

        _TemplatesNode = profile.CommonSection.ChildNodes.Ensure(NODE_REPORTS).ChildNodes.Ensure(NODE_TEMPLATES);
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Создает модель представления шаблона отчета
    /// </summary>
    /// <param name="model">Модель представления шаблона отчета</param>
    public void Create(TemplatesLibraryEntryModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // Ids must be unique; a duplicate throws DuplicatedItemException rather than overwriting.
        if (Contains(model.Id))
        {
            throw new DuplicatedItemException(Resources.ReportTemplateAlreadyExistsInLibrary);
        }

        var id = model.Id.ToString("N");
        var node = _TemplatesNode.ChildNodes.Ensure(id);

        SaveTemplateModel(node, model);
    }

    /// <summary>
    /// Проверяет шаблон отчета на наличие в библиотеке
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <returns><c>true</c> - шаблон отчета есть в библиотеке, <c>false</c> - шаблона отчета нет в библиотеке</returns>
    public bool Contains(Guid id)
    {
        // Node names use the "N" format, so callers must look up with the same format or no node
        // matches.
        return _TemplatesNode.ChildNodes.Contains(id.ToString("N"));
    }

    /// <summary>
    /// Проверяет шаблон отчета на наличие в библиотеке
    /// </summary>
    /// <param name="name">Наименование шаблона отчета</param>
    /// <returns><c>true</c> - шаблон отчета есть в библиотеке, <c>false</c> - шаблона отчета нет в библиотеке</returns>
    public bool Contains(string name)
    {
        // Null or empty names never match, so such templates cannot be found by name.
        if (string.IsNullOrEmpty(name)) return false;

        return _TemplatesNode.ChildNodes
                             .Where(childNode => Guid.TryParse(childNode.Name, out _) &&
                                                 childNode.Parameters.Contains(PARAMETER_NAME) &&
                                                 string.Compare(childNode.Parameters[PARAMETER_NAME].Value?.ToString(), name, StringComparison.InvariantCultureIgnoreCase) == 0)
                             .Any();
    }

    /// <summary>
    /// Получение модели представления шаблона отчета
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <returns>Модель представления шаблона отчета</returns>
    public TemplatesLibraryEntryModel ReadById(Guid id)
    {
        var childId = id.ToString("N");

        if (!_TemplatesNode.ChildNodes.Contains(childId))
        {
            throw new InvalidOperationException(string.Format(Welletec.Resources.Node_NotFoundInProfile, $@"{NODE_TEMPLATES}\{childId}"));
        }

        var childNode = _TemplatesNode.ChildNodes[childId];

        return LoadTemplateModel(childNode);
    }

    /// <summary>
    /// Получение модели представления шаблона отчета
    /// </summary>
    /// <param name="name">Наименование шаблона отчета</param>
    /// <returns>Модель представления шаблона отчета</returns>
    public TemplatesLibraryEntryModel ReadByName(string name)
    {
        var childNode = _TemplatesNode.ChildNodes
                                      .Where(childNode => Guid.TryParse(childNode.Name, out _) &&
                                                          childNode.Parameters.Contains(PARAMETER_NAME) &&
                                                          string.Compare(childNode.Parameters[PARAMETER_NAME].Value?.ToString(), name, StringComparison.InvariantCultureIgnoreCase) == 0)
                                      .FirstOrDefault();

        if (childNode is null)
        {
            throw new InvalidOperationException(string.Format(Resources.ReportTemplate_NotFound, name));
        }

        return LoadTemplateModel(childNode);
    }

    /// <summary>
    /// Получение всех моделей представления шаблонов отчетов
    /// </summary>
    /// <returns>Список моделей представления шаблонов отчетов</returns>
    public IReadOnlyList<TemplatesLibraryEntryModel> ReadAll()
    {
        return [.. _TemplatesNode.ChildNodes
                                .Where(childNode => Guid.TryParse(childNode.Name, out _))
                                .Select(childNode => LoadTemplateModel(childNode))];
    }

    /// <summary>
    /// Получение всех моделей представления шаблонов отчетов с содержимым
    /// </summary>
    /// <returns>Список кортежей: модель представления шаблона отчета и его контент</returns>
    public IReadOnlyList<(TemplatesLibraryEntryModel Entry, byte[] Content)> ReadAllWithContent()
    {
        return [.. _TemplatesNode.ChildNodes
                                .Where(i => Guid.TryParse(i.Name, out var _))
                                .Select(childNode => (childNode, entry: LoadTemplateModel(childNode))) 
                                .Select(x => (x, content: GetTemplateContent(x.childNode))) 
                                .Select(a => (a.x.entry, a.content))];
    }

    /// <summary>
    /// Получение содержимого шаблона отчета
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <returns>Содержимое шаблона отчета</returns>
    public byte[] ReadTemplateContent(Guid id)
    {
        var nodeId = id.ToString("N");
        
        if (!_TemplatesNode.ChildNodes.Contains(nodeId))
        {
            throw new InvalidOperationException(string.Format(Welletec.Resources.Node_NotFoundInProfile, $@"{NODE_TEMPLATES}\{nodeId}"));
        }

        var childNode = _TemplatesNode.ChildNodes[nodeId];

        return GetTemplateContent(childNode);
    }

    /// <summary>
    /// Обновление модели представления шаблона отчета
    /// </summary>
    /// <param name="model">Модель представления шаблона отчета</param>
    public void Update(TemplatesLibraryEntryModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        var childId = model.Id.ToString("N");
        
        if (!_TemplatesNode.ChildNodes.Contains(childId))
        {
            throw new InvalidOperationException(string.Format(Welletec.Resources.Node_NotFoundInProfile, $@"{NODE_TEMPLATES}\{childId}"));
        }

        var childNode = _TemplatesNode.ChildNodes[childId];

        SaveTemplateModel(childNode, model);
    }

    /// <summary>
    /// Обновление содержимого шаблона отчета
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <param name="content">Содержимое шаблона отчета</param>
    public void UpdateTemplateContent(Guid id, byte[] content)
    {
        var childId = id.ToString("N");
        
        if (!_TemplatesNode.ChildNodes.Contains(childId))
        {
            throw new InvalidOperationException(string.Format(Welletec.Resources.Node_NotFoundInProfile, $@"{NODE_TEMPLATES}\{childId}"));
        }

        var childNode = _TemplatesNode.ChildNodes[childId];

        // Content is kept as one binary parameter and replaced whole on each write.
        childNode.Parameters.Ensure(PARAMETER_DOCUMENT, ProfileParameterValueType.Binary).Value = content;
    }

    /// <summary>
    /// Удаление шаблона отчета из хранилища
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    public void Delete(Guid id)
    {
        var childId = id.ToString("N");

        if (!_TemplatesNode.ChildNodes.Contains(childId))
        {
            throw new InvalidOperationException(string.Format(Welletec.Resources.Node_NotFoundInProfile, $@"{NODE_TEMPLATES}\{childId}"));
        }

        // Removing the node takes metadata and content together.
        _TemplatesNode.ChildNodes.Remove(_TemplatesNode.ChildNodes[childId]);
    }

    #region privateMethods
    /// <summary>
    /// Получение содержимого шаблона отчета
    /// </summary>
    /// <param name="node">Узел шаблона отчета</param>
    /// <returns>Бинарные данные представления шаблона отчета</returns>
    private static byte[] GetTemplateContent(ProfileNode node)
    {
        ArgumentNullException.ThrowIfNull(node);

        var parameter = node.Parameters[PARAMETER_DOCUMENT];

        // A missing content parameter is an error, while a present parameter with a null value
        // gives an empty array.
        if (parameter is null)
        {
            throw new InvalidOperationException(string.Format(Welletec.Resources.Parameter_NotFoundInProfile, $@"{NODE_TEMPLATES}\{node.Name}\{PARAMETER_DOCUMENT}"));
        }

        return parameter.GetValueAs<byte[]>() ?? [];
    }

    /// <summary>
    /// Загружает модель представления шаблона отчета
    /// </summary>
    /// <param name="node">Узел шаблона отчета</param>
    /// <returns>Модель представления шаблона отчета</returns>
    private TemplatesLibraryEntryModel LoadTemplateModel(ProfileNode node)
    {
        ArgumentNullException.ThrowIfNull(node);

        var model = new TemplatesLibraryEntryModel
        {
            Id = Guid.Parse(node.Name),
            Name = node.Parameters[PARAMETER_NAME]?.GetValueAs<string>() ?? string.Empty,
            Standard = node.Parameters[PARAMETER_STANDARD]?.GetValueAs<string>() ?? string.Empty,
            Form = node.Parameters[PARAMETER_FORM]?.GetValueAs<string>() ?? string.Empty,
            Caption = node.Parameters[PARAMETER_CAPTION]?.GetValueAs<string>() ?? string.Empty,
            Code = node.Parameters[PARAMETER_CODE]?.GetValueAs<string>() ?? string.Empty,
            IsApplicable = node.Parameters[PARAMETER_APPLICABLE]?.GetValueAs<int>() != 0,
            IsOperational = node.Parameters[PARAMETER_OPERATIONAL]?.GetValueAs<int>() != 0,
            Attributes = node.Parameters[PARAMETER_ATTRIBUTES]?.GetValueAs<string>() ?? string.Empty,
        };

        return model;
    }

    /// <summary>
    /// Сохранение модели представления шаблона отчета
    /// </summary>
    /// <param name="node">Узел шаблона отчета</param>
    /// <param name="model">Модель представления шаблона отчета</param>
    private void SaveTemplateModel(ProfileNode node, TemplatesLibraryEntryModel model)
    {
        ArgumentNullException.ThrowIfNull(node);
        ArgumentNullException.ThrowIfNull(model);

        // Ensure creates a missing parameter, so saving to a new node and to an existing one run
        // the same way.
        node.Parameters.Ensure(PARAMETER_NAME, ProfileParameterValueType.String).Value = model.Name;
        node.Parameters.Ensure(PARAMETER_STANDARD, ProfileParameterValueType.String).Value = model.Standard;
        node.Parameters.Ensure(PARAMETER_FORM, ProfileParameterValueType.String).Value = model.Form;
        node.Parameters.Ensure(PARAMETER_CAPTION, ProfileParameterValueType.String).Value = model.Caption;
        node.Parameters.Ensure(PARAMETER_CODE, ProfileParameterValueType.String).Value = model.Code;
        // Flags are stored as numeric 1 or 0, matching the != 0 test when read.
        node.Parameters.Ensure(PARAMETER_APPLICABLE, ProfileParameterValueType.Int).Value = model.IsApplicable ? 1 : 0;
        node.Parameters.Ensure(PARAMETER_OPERATIONAL, ProfileParameterValueType.Int).Value = model.IsOperational ? 1 : 0;
        node.Parameters.Ensure(PARAMETER_ATTRIBUTES, ProfileParameterValueType.String).Value = model.Attributes;
    }
    #endregion
    #endregion Methods

    /// <summary>
    /// Explicit interface members forward to the public methods, so both paths behave the same.
    /// </summary>
    void ITemplatesRepository.Create(TemplatesLibraryEntryModel model) => Create(model);
    bool ITemplatesRepository.Contains(Guid id) => Contains(id);
    bool ITemplatesRepository.Contains(string name) => Contains(name);
    TemplatesLibraryEntryModel ITemplatesRepository.ReadById(Guid id) => ReadById(id);
    TemplatesLibraryEntryModel ITemplatesRepository.ReadByName(string name) => ReadByName(name);
    IReadOnlyList<TemplatesLibraryEntryModel> ITemplatesRepository.ReadAll() => ReadAll();
    IReadOnlyList<(TemplatesLibraryEntryModel Entry, byte[] Content)> ITemplatesRepository.ReadAllWithContent() =>
        ReadAllWithContent();
    byte[] ITemplatesRepository.ReadTemplateContent(Guid id) => ReadTemplateContent(id);
    void ITemplatesRepository.Update(TemplatesLibraryEntryModel model) => Update(model);
    void ITemplatesRepository.UpdateTemplateContent(Guid id, byte[] content) => UpdateTemplateContent(id, content);
    void ITemplatesRepository.Delete(Guid id) => Delete(id);
}
