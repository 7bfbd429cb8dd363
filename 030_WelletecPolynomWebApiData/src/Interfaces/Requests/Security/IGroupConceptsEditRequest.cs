/*
 * Names a concept within a group for editing: the group is an identifiable object and the concept
 * is a plain integer identifier.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

/// <summary>
/// Registered without a discriminator. IConceptRightSettingsRequest builds on this interface and
/// adds a rights mask to these two members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GroupConceptsEditRequest))]
public interface IGroupConceptsEditRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор группы
    /// </summary>
    IIdentifiableObject GroupIdentifier { get; set; }
    /// <summary>
    /// Идентификатор концепта
    /// </summary>
    int ConceptId { get; set; }
}
