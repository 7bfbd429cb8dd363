/*
 * Contract for a filter table that pairs a column list with a row list, identified both as an
 * object and by absolute code and name.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(ElementFactoryFilterTable))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IElementFactoryFilterTable : IHaveAbsoluteCode, IHaveName, IIdentifiableObject
    {
        /// <summary>
        /// Cells in the rows carry a ColumnIndex that matches a column's Index here.
        /// </summary>
        List<IElementFactoryFilterTableColumn> Columns { get; set; }
        
        List<IElementFactoryFilterTableRow> Rows { get; set; }
    }
}
