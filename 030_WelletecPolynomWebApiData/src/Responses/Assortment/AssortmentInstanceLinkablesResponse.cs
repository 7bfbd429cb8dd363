using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Assortment;
using Welletec.Polynom.Web.Api.Data.Responses.Base;

namespace Welletec.Polynom.Web.Api.Data.Responses.Assortment;

public class AssortmentInstanceLinkablesResponse : WebApiResponse, IAssortmentInstanceLinkablesResponse
{
    public IClassifiableObject? Material { get; set; }
    public IClassifiableObject? Assortment { get; set; }
    public IClassifiableObject? StandardSize { get; set; }
    public IClassifiableObject? AssortmentInstance { get; set; }
}
