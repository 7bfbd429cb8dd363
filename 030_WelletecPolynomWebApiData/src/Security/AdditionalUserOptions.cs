using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Дополнительные опции пользователя
/// </summary>
public class AdditionalUserOptions : IdentifiableObject
{
    /// <summary>
    /// Признак того, что опции удовлетворяют всем ограниченным спискам
    /// </summary>
    public bool IsSuitableForAllRestrictedLists { get; set; }

    /// <summary>
    /// Признак того, что опции не удовлетворяют ни одному ограниченному спску
    /// </summary>
    public bool IsWithoutAllRestrictedLists { get; set; }

    /// <summary>
    /// Опции удовлетворяющие всем ограниченным спискам
    /// </summary>
    public IEnumerable<IdentifiableObject>? UserOptionsForRestrictedLists { get; set; }
}
