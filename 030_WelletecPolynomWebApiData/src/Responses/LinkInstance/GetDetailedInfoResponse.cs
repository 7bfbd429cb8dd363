using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.LinkInstance;
using Welletec.Polynom.Web.Api.Data.Responses.Base;

namespace Welletec.Polynom.Web.Api.Data.Responses.LinkInstance;

public class GetDetailedInfoResponse : WebApiResponse, IGetDetailedInfoResponse
{
    public LinkDefinitionDirection SourceDirection { get; set; }
    public bool SourceIsMultiple { get; set; }
    public bool DestinationIsMultiple { get; set; }
    public ILinkDefinitionEndRole SourceLinkDefinitionEnd { get; set; }
    public ILinkDefinitionEndRole DestinationLinkDefinitionEnd { get; set; }
}
