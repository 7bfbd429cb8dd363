/*
 * Contract for an element factory: an identifiable object with code and absolute code that owns a
 * list of factory tables, each holding rows and core property sources.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(ElementFactory))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IElementFactory : IIdentifiableObject, IHaveAbsoluteCode, IHaveCode
    {
        List<IElementFactoryTable> Tables { get; set; }
    }
}
