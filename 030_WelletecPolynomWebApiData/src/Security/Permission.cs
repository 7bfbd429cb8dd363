using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Право
/// </summary>
public class Permission : NamedObject, IHaveCode
{
    /// <summary>
    /// Description is optional. Id is a nullable Guid here, separate from the identifier in the
    /// base class.
    /// </summary>
    public string? Description { get; set; }
    /// <summary>
    /// Код
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Идентификатор
    /// </summary>
    public Guid? Id { get; set; }

    /// <summary>
    /// Признак наличия прав
    /// </summary>
    public bool? CurrentUserHasPermission { get; set; }
}
