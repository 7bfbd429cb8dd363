/*
 * Named, coded column of an element factory filter table, carrying a numeric Index.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(ElementFactoryFilterTableColumn))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IElementFactoryFilterTableColumn : IHaveName, IHaveAbsoluteCode
    {
        /// <summary>
        /// Cells name this column by giving the same number as their ColumnIndex.
        /// </summary>
        public int Index { get; set; }
    }
}
