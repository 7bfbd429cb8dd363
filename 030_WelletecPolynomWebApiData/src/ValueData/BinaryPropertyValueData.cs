using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства двоичного типа
/// </summary>
public class BinaryPropertyValueData : PropertyValueData
{
    /// <summary>
    /// When IsEmpty is true, Value can be null for binary data; the two fields are set
    /// independently.
    /// </summary>
    public BinaryPropertyValueData()
    {
        // Each value subclass fixes its own DataType in the constructor; the base marks it
        // JsonIgnore, so it never travels in JSON and is restored only by this constructor.
        DataType = PropertyDataType.Binary;
    }
    
    /// <summary>
    /// Значение является пустым
    /// </summary>
    public bool IsEmpty { get; set; }
    /// <summary>
    /// Значение
    /// </summary>
    public string? Value { get; set; }
}
