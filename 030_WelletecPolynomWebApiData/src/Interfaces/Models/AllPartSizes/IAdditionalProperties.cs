/*
 * Contract for a named extra value whose content is an identifiable object, kept with the
 * all-part-sizes models.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    /// <summary>
    /// Unknown implementations serialize as this interface's members.
    /// </summary>
    [JsonDerivedType(typeof(AdditionalProperties))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IAdditionalProperties
    {
        string Name { get; set; }
        
        IIdentifiableObject Value { get; set; }
    }
}
