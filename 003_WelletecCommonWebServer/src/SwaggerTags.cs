namespace Welletec.Common.Web.Server;

/// <summary>
/// Константы тегов в swagger.
/// </summary>
internal static class SwaggerTags
{
    /// <summary>
    /// Тег для раздела "Общее".
    /// </summary>
    public const string COMMON = "Common";

    /// <summary>
    /// Тег для раздела "Аутентификация".
    /// </summary>
    public const string AUTHENTICATION = "Authentication";

    /// <summary>
    /// Тег для раздела "Организация".
    /// </summary>
    public const string ORGANIZATION = "Organization";

    /// <summary>
    /// Тег для раздела "Атрибуты организаций".
    /// </summary>
    public const string ORGANIZATION_ATTRIBUTES = "Organization attributes";

    /// <summary>
    /// Тег для раздела "Роли".
    /// </summary>
    public const string ORGANIZATION_ROLES = "Organization roles";

    /// <summary>
    /// Тег для раздела "Пользователи".
    /// </summary>
    public const string ORGANIZATION_USERS = "Organization users";

    /// <summary>
    /// Тег для раздела "Подразделения".
    /// </summary>
    public const string ORGANIZATION_UNITS = "Organization units";

    /// <summary>
    /// Тег для раздела "Должности".
    /// </summary>
    public const string ORGANIZATION_POSTS = "Organization posts";

    /// <summary>
    /// Тег для раздела "Продукты".
    /// </summary>
    public const string PRODUCTS = "Products";

    /// <summary>
    /// Тег для раздела "Комплекты продуктов".
    /// </summary>
    public const string PRODUCTS_KITS = "Products kits";

    /// <summary>
    /// Тег для раздела "Настройки".
    /// </summary>
    public const string PROFILES = "Profiles";

    /// <summary>
    /// Тег для раздела "Логи".
    /// </summary>
    public const string ACTIONS_LOGS = "Actions logs";

    /// <summary>
    /// Тег для раздела "Синхронизация".
    /// </summary>
    public const string SYNCHRONIZATION = "Synchronization";
    
    /// <summary>
    /// Тег для раздела "Конфигурации".
    /// </summary>
    public const string CONFIGURATIONS = "Configurations";

    /// <summary>
    /// Тег для раздела "Администрирование".
    /// </summary>
    public const string ADMINISTRATION = "Administration";

    /// <summary>
    /// Все теги.
    /// </summary>
    public static readonly string[] All = [
        SwaggerTags.COMMON,
        SwaggerTags.AUTHENTICATION,
        SwaggerTags.ORGANIZATION,
        SwaggerTags.ORGANIZATION_ATTRIBUTES,
        SwaggerTags.ORGANIZATION_ROLES,
        SwaggerTags.ORGANIZATION_USERS,
        SwaggerTags.ORGANIZATION_UNITS,
        SwaggerTags.ORGANIZATION_POSTS,
        SwaggerTags.PRODUCTS,
        SwaggerTags.PRODUCTS_KITS,
        SwaggerTags.PROFILES,
        SwaggerTags.ACTIONS_LOGS,
        SwaggerTags.SYNCHRONIZATION,
        SwaggerTags.CONFIGURATIONS,
        SwaggerTags.ADMINISTRATION
    ];
}
