/*
 * Carries the rights mask to apply to one group. The group identifier and the group
 * structure-right mask are both declared non-nullable.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

/// <summary>
/// A GroupRightSettingsRequest instance is written with its own properties and no type
/// discriminator. Other implementations fall back to the two interface members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GroupRightSettingsRequest))]
public interface IGroupRightSettingsRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор группы
    /// </summary>
    IIdentifiableObject GroupIdentifier { get; set; }
    /// <summary>
    /// Маска прав доступа
    /// </summary>
    IGroupStructureRight StructureRight { get; set; }
}
