namespace Welletec.Common.Web.Server.Configuration;

/// <summary>
/// Описывает файлы конфигурации сервера.
/// </summary>
internal static class ConfigurationFiles
{
    /// <summary>
    /// Имя файла с конфигурацией сервера.
    /// </summary>
    public const string CONFIG_FILE_NAME = "Welletec.Common.Web.Server.config";

    /// <summary>
    /// Имя файла с параметрами сервера.
    /// </summary>
    public const string SETTINGS_FILE_NAME = "Welletec.Common.Web.Server.settings";

    /// <summary>
    /// Объект FileInfo, представляющий файл с конфигурацией сервера.
    /// </summary>
    public static readonly FileInfo ServerConfig = new(Path.Combine(Globals.ProductDataDirectory.FullName, CONFIG_FILE_NAME));

    /// <summary>
    /// Объект FileInfo, представляющий файл с параметрами сервера.
    /// </summary>
    public static readonly FileInfo ServerSettings = new(Path.Combine(Globals.ProductDataDirectory.FullName, SETTINGS_FILE_NAME));
}
