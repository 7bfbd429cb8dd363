using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.Settings;

/// <summary>
/// Означает набор прав пользователей. В системе есть три типа лицензий,
/// определяющих права пользователя доступные по умолчанию - читатель,
/// редактор и администратор.
/// </summary>
public class License : IdentifiableObject
{
    /// <summary>
    /// Описание
    /// </summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Информация о запрошенной лицензии.
    /// </summary>
    public string Info { get; set; } = string.Empty;
    
    /// <summary>
    /// Можно ли отдать лицензию в пул для освобождения.
    /// Лицензия является плавающей (CurrentLicenseControllerType == Floating).
    /// </summary>
    public bool CanReleased { get; set; }
}
