/*
 * Contract for a property source with object identity, an absolute code and a name; element
 * factory tables list these as core property sources.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    /// <summary>
    /// CoreProperty is its registered concrete type for JSON.
    /// </summary>
    [JsonDerivedType(typeof(CoreProperty))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface ICoreProperty : IIdentifiableObject
    {
        string AbsoluteCode { get; set; }
        
        string Name { get; set; }
    }
}
