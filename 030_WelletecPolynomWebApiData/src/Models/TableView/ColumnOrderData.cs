/*
 * Pairs a column's property qualifier with a sort direction. OrderType starts at the enum's zero
 * value unless it is set.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class ColumnOrderData : IColumnOrderData
{
    public IIdentifiableObject PropertyQualifier { get; set; }
    public OrderType OrderType { get; set; }
}
