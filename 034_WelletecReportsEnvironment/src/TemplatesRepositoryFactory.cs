namespace Welletec.Reports.Environment;

/// <summary>
/// Фабрика хранилищ шаблонов отчетов
/// </summary>
public static class TemplatesRepositoryFactory
{
    #region Methods

    /// <summary>
    /// Создает хранилище шаблонов отчетов
    /// </summary>
    /// <returns>Хранилище шаблонов отчетов</returns>
    public static ITemplatesRepository Create()
    {
        // Each call opens the profile again and returns a new repository.
        return new TemplatesRepository();
    }

    #endregion Methods
}
