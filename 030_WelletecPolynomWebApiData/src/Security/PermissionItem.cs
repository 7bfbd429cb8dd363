using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Разрешение для работы с приложением
/// </summary>
public class PermissionItem : IdentifiableObject
{
    /// <summary>
    /// Роль
    /// </summary>
    public Role? Role { get; set; }

    /// <summary>
    /// Право
    /// </summary>
    public IdentifiableObject? Permission { get; set; }

    /// <summary>
    /// Значение права для указанной роли
    /// </summary>
    public bool? Value { get; set; }
}
