/*
 * Defines a response that reports up to four classifiable objects (material, assortment, standard
 * size and assortment instance) and inherits the common IWebApiResponse members.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Base;
using Welletec.Polynom.Web.Api.Data.Responses.Assortment;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Assortment;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( AssortmentInstanceLinkablesResponse ) )]

public interface IAssortmentInstanceLinkablesResponse : IWebApiResponse
{

    /// <summary>
    /// All four properties are nullable, so a valid response may leave any of them unset.
    /// </summary>
    IClassifiableObject? Material { get; set; }
    IClassifiableObject? Assortment { get; set; }
    IClassifiableObject? StandardSize { get; set; }
    IClassifiableObject? AssortmentInstance { get; set; }


}
