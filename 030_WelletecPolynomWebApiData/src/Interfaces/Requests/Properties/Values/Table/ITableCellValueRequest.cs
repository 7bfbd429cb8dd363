using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;

/// <summary>
/// Запрос значения в ячейке табличного свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TableCellValueRequest))]
public interface ITableCellValueRequest : IWebApiRequest
{
    /// <summary>
    /// Значение для вставки в ячейку
    /// </summary>
    IIdentifiableObject Value { get; set; }
    
    /// <summary>
    /// Номер строки
    /// </summary>
    int Row { get; set; }

    /// <summary>
    /// Номер колонки
    /// </summary>
    int Column { get; set; }
}
