/*
 * Pairs a column's property qualifier with a filter value, both held as identifiable references
 * that stay null until assigned.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TableView;

public class ColumnFilterData : IColumnFilterData
{
    public IIdentifiableObject PropertyQualifier { get; set; }
    public IIdentifiableObject Value { get; set; }
}
