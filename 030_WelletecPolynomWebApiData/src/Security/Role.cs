using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Определяет роль пользователя
/// </summary>
public class Role : NamedObject, IHaveId
{
    /// <summary>
    /// Признак системной роли
    /// </summary>
    public bool? IsSystemObject { get; set; }

    /// <summary>
    /// Идентификатор
    /// </summary>
    public string Id { get; set; } = string.Empty;
}
