/*
 * Assortment element that can own documents, flags whether it has parts, and carries a designation
 * split into prefix, upper part, lower part and postfix.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(AssortmentInstance))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IAssortmentInstance : IElement, IDocumentOwner
    {
        /// <summary>
        /// Only a flag; the parts themselves are not listed here.
        /// </summary>
        bool HasParts { get; set; }

        string DesignationPrefix { get; set; }
        
        string DesignationUpperPart { get; set; }
        
        string DesignationLowerPart { get; set; }

        string DesignationPostfix { get; set; }
    }
}
