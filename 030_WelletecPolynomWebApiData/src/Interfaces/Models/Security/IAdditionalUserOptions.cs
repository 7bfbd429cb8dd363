using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// Serialization of unregistered implementations falls back to this interface's members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.AdditionalUserOptions))]
public interface IAdditionalUserOptions: IAccessControlObject
{
    /// <summary>
    /// Список доступных дополнительных настроек для ограниченных списков
    /// </summary>
    List<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists { get; set; }

    /// <summary>
    /// Признак - права не на конкретные ограниченные списки, а на все ограниченные списки.
    /// </summary>
    bool IsSuitableForAllRestrictedLists { get; set; }

    /// <summary>
    /// Sits beside the all-lists flag, so a reader must check both flags and the per-list entries
    /// together to work out which lists apply.
    /// </summary>
    bool IsWithoutAllRestrictedLists { get; set; }
}
