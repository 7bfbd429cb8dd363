using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Paginated; deserialises as GetTableTicketRequest. It has the same fields as ITicketRequest, so
/// only the type discriminator separates the two.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetTableTicketRequest))]
public interface IGetTableTicketRequest : IPaginatedRequest, IWebApiRequest
{
    /// <summary>
    /// Тип таблицы запросов на обработку
    /// </summary>
    TicketTableType TicketTableType { get; set; }

    /// <summary>
    /// Условия отбора записей для отображения
    /// </summary>
    List<IColumnFilterData> Filters { get; set; }

    /// <summary>
    /// Сортировка записей для отображения
    /// </summary>
    List<IColumnOrderData> Sorts { get; set; }
}
