/*
 * Named, described group with write access that points to its parent group as an identifiable
 * reference.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(BaseGroup))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IBaseGroup : INamedObject, IHaveDescription, IHaveWriteAccess
    {
        IIdentifiableObject BaseParentGroup { get; set; }
    }
}
