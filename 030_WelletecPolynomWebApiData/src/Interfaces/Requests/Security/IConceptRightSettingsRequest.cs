/*
 * Extends the group-and-concept edit request with an optional concept-level rights mask, so one
 * payload names the group, the concept and the rights.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

/// <summary>
/// Right is declared only here, so code typed as IGroupConceptsEditRequest does not see it.
/// ConceptRightSettingsRequest is registered without a discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ConceptRightSettingsRequest))]
public interface IConceptRightSettingsRequest : IWebApiRequest, IGroupConceptsEditRequest
{
    /// <summary>
    /// Маска прав доступа
    /// </summary>
    IConceptStructureRight? Right { get; set; }
}
