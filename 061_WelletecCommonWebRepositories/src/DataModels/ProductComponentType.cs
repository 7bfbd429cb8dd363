namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Типы компонентов продукта
/// </summary>
public enum ProductComponentType
{
    /// <summary>
    /// Тип компонента продукта - Web server
    /// </summary>
    WebServer,

    /// <summary>
    /// Тип компонента продукта - База данных
    /// </summary>
    Database,

    /// <summary>
    /// Тип компонента продукта - Application server
    /// </summary>
    AppServer,

    ApplicationServer = AppServer
}
