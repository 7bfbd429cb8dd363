/*
 * Filter term pairing a property code with an integer object id.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(TableFilter))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface ITableFilter
    {
        public string PropertyCode { get; set; }

        public int ObjectId { get; set; }
    }
}
