using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства множественного типа
/// </summary>
public class SetPropertyValueData : PropertyValueData
{
    public SetPropertyValueData()
    {
        // Fixes DataType as Set; Values starts as an empty list, so an empty set is an empty list,
        // not null.
        DataType = PropertyDataType.Set;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public List<string> Values { get; set; } = [];
}
