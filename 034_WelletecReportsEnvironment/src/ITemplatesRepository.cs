namespace Welletec.Reports.Environment;

/// <summary>
/// Интерфейс хранилища шаблонов отчетов
/// </summary>
public interface ITemplatesRepository
{
    #region Methods

    /// <summary>
    /// Создает модель представления шаблона отчета
    /// </summary>
    /// <param name="model">Модель представления шаблона отчета</param>
    void Create(TemplatesLibraryEntryModel model);

    /// <summary>
    /// Проверяет шаблон отчета на наличие в библиотеке
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <returns><c>true</c> - шаблон отчета есть в библиотеке, <c>false</c> - шаблона отчета нет в библиотеке</returns>
    bool Contains(Guid id);

    /// <summary>
    /// Проверяет шаблон отчета на наличие в библиотеке
    /// </summary>
    /// <param name="name">Наименование шаблона отчета</param>
    /// <returns><c>true</c> - шаблон отчета есть в библиотеке, <c>false</c> - шаблона отчета нет в библиотеке</returns>
    bool Contains(string name);

    /// <summary>
    /// Получение модели представления шаблона отчета
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <returns>Модель представления шаблона отчета</returns>
    TemplatesLibraryEntryModel ReadById(Guid id);

    /// <summary>
    /// Получение модели представления шаблона отчета
    /// </summary>
    /// <param name="name">Наименование шаблона отчета</param>
    /// <returns>Модель представления шаблона отчета</returns>
    TemplatesLibraryEntryModel ReadByName(string name);

    /// <summary>
    /// Получение всех моделей представления шаблонов отчетов
    /// </summary>
    /// <returns>Список моделей представления шаблонов отчетов</returns>
    IReadOnlyList<TemplatesLibraryEntryModel> ReadAll();

    /// <summary>
    /// Получение всех моделей представления шаблонов отчетов с содержимым
    /// </summary>
    /// <returns>Список кортежей: модель представления шаблона отчета и его контент</returns>
    IReadOnlyList<(TemplatesLibraryEntryModel Entry, byte[] Content)> ReadAllWithContent();

    /// <summary>
    /// Получение содержимого шаблона отчета
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <returns>Содержимое шаблона отчета</returns>
    byte[] ReadTemplateContent(Guid id);

    /// <summary>
    /// Обновление модели представления шаблона отчета
    /// </summary>
    /// <param name="model">Модель представления шаблона отчета</param>
    void Update(TemplatesLibraryEntryModel model);

    /// <summary>
    /// Обновление содержимого шаблона отчета
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    /// <param name="content">Содержимое шаблона отчета</param>
    void UpdateTemplateContent(Guid id, byte[] content);

    /// <summary>
    /// Удаление шаблона отчета из хранилища
    /// </summary>
    /// <param name="id">Идентификатор шаблона отчета</param>
    void Delete(Guid id);

    #endregion Methods
}
