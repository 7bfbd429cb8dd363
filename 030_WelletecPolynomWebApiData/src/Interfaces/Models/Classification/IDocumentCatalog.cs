/*
 * Document catalog with its own id, a nullable entry flag and a reference to another identifiable
 * object.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(DocumentCatalog))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IDocumentCatalog : IClassifiableCatalog, IHaveId
    {
        /// <summary>
        /// Nullable: null is a third state besides true and false.
        /// </summary>
        bool? IsEntry { get; set; }

        IIdentifiableObject Reference { get; set; }
    }
}
