using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства GUID типа
/// </summary>
public class GuidPropertyValueData : PropertyValueData
{
    public GuidPropertyValueData()
    {
        // Fixes DataType as Guid; null means no value.
        DataType = PropertyDataType.Guid;
    }
    
    /// <summary>
    /// Nullable, so a missing value stays distinct from an all-zero Guid.
    /// </summary>
    public Guid? Value { get; set; }
}
