using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства
/// </summary>
public class PropertyValueData : IdentifiableObject
{
    /// <summary>
    /// Тип значения
    /// </summary>
    [JsonIgnore]
    public PropertyDataType DataType { get; set; }
}
