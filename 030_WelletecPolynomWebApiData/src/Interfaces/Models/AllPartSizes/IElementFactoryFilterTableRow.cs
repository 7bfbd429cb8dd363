/*
 * Row of an element factory filter table, known only by its absolute code and holding a list of
 * cells.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(ElementFactoryFilterTableRow))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IElementFactoryFilterTableRow : IHaveAbsoluteCode
    {
        /// <summary>
        /// Each cell names its column by ColumnIndex.
        /// </summary>
        List<IElementFactoryFilterTableRowCell> Cells { get; set; }
    }
}
