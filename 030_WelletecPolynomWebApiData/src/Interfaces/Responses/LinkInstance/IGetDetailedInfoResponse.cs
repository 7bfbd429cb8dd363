/*
 * Defines a response that describes a link in detail: its source direction, whether each end
 * allows multiple objects, and the role of each link definition end.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;
using Welletec.Polynom.Web.Api.Data.Responses.LinkInstance;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.LinkInstance;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetDetailedInfoResponse ) )]

public interface IGetDetailedInfoResponse : IWebApiResponse
{

    /// <summary>
    /// Holds the direction seen from the source end, which fixes which end property below counts as
    /// the source.
    /// </summary>
    LinkDefinitionDirection SourceDirection { get; set; }

    /// <summary>
    /// The two flags are independent, so all four one-to-one and many-to-many combinations can be
    /// expressed.
    /// </summary>
    bool SourceIsMultiple { get; set; }
    bool DestinationIsMultiple { get; set; }

    ILinkDefinitionEndRole SourceLinkDefinitionEnd { get; set; }
    ILinkDefinitionEndRole DestinationLinkDefinitionEnd { get; set; }

}
