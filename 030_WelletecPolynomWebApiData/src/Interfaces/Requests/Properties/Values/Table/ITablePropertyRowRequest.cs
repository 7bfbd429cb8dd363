using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;

/// <summary>
/// Запрос строки с значениями ячеек в табличном свойстве
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TablePropertyRowRequest))]
public interface ITablePropertyRowRequest : IWebApiRequest
{
    /// <summary>
    /// Значения ячеек
    /// </summary>
    List<IIdentifiableObject> CellValues { get; set; }
    
    
}
