/*
 * Requests one page of a structure object's table. Paging comes from IPaginatedRequest, and the
 * request adds lists of column filter entries and column ordering entries.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// Filters and Sorting are declared non-nullable, so under nullable analysis an empty list, not
/// null, is the value to send when there are none. GetTableRequest is written without a
/// discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetTableRequest))]
public interface IGetTableRequest : IPaginatedRequest, IWebApiRequest
{
    /// <summary>
    /// Идентификатор объекта структуры
    /// </summary>
    IIdentifiableObject StructureItem { get; set; }
    /// <summary>
    /// Фильтрация
    /// </summary>
    List<IColumnFilterData> Filters { get; set; }
    /// <summary>
    /// Сортировка
    /// </summary>
    List<IColumnOrderData> Sorting { get; set; }
}
