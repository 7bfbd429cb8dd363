/*
 * One value in a filter table row: the column it belongs to by index and the identifiable object
 * stored there.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(ElementFactoryFilterTableRowCell))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IElementFactoryFilterTableRowCell
    {
        public int ColumnIndex { get; set; }
        /// <summary>
        /// Holds an identifiable object, not a plain scalar.
        /// </summary>
        public IIdentifiableObject Value { get; set; }
    }
}
