/*
 * Chosen row of an element factory, named by the absolute codes of its table and of the row, with
 * no object identity.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(ElementFactorySelectedRow))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IElementFactorySelectedRow
    {
        public string AbsoluteCodeTable { get; set; }
        public string AbsoluteCodeRow { get; set; }
    }
}
