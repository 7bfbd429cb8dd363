/*
 * Classifiable object with write access and applicability that holds a reference to an entity.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(ClassificationObject))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IClassificationObject : IClassifiableObject, IHaveWriteAccess, IApplicableObject
    {
        /// <summary>
        /// Stored as an identifiable reference, not the full entity.
        /// </summary>
        IIdentifiableObject Entity { get; set; }
    }
}
