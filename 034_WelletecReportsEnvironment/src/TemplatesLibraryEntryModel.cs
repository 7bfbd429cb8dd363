namespace Welletec.Reports.Environment;

/// <summary>
/// Модель представления шаблона отчета
/// </summary>
public class TemplatesLibraryEntryModel
{
    #region Properties

    /// <summary>
    /// Идентификатор
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Стандарт
    /// </summary>
    public string Standard { get; set; }

    /// <summary>
    /// Функциональная форма
    /// </summary>
    public string Form { get; set; }
    
    /// <summary>
    /// Заголовок
    /// </summary>
    public string Caption { get; set; }
    
    /// <summary>
    /// Код
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    /// Признак применимости шаблона
    /// </summary>
    public bool IsApplicable { get; set; }

    /// <summary>
    /// Признак оперативного отчета
    /// </summary>
    public bool IsOperational { get; set; }
    
    /// <summary>
    /// Строка с JSON, которая содержит атрибуты шаблона
    /// </summary>
    public string Attributes { get; set; }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Конструктор модели
    /// </summary>
    public TemplatesLibraryEntryModel()
    {
        // Guid.Empty is only a placeholder until Id is set; storing a model with it would store it
        // under an all-zero id.
        Id = Guid.Empty;
        Name = string.Empty;
        Standard = string.Empty;
        Form = string.Empty;
        Caption = string.Empty;
        Code = string.Empty;
        IsApplicable = false;
        IsOperational = false;
        Attributes = string.Empty;
    }

    #endregion Constructors
}
