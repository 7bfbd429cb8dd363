using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства типа Оптические свойства
/// </summary>
public class OpticPropertyValueData : PropertyValueData
{
    public OpticPropertyValueData()
    {
        // Fixes DataType as Optic. All six components are non-nullable doubles, so a new instance
        // has every component at 0.
        DataType = PropertyDataType.Optic;
    }
    
    /// <summary>
    /// Ambient компонент
    /// </summary>
    public double Ambient { get; set; }
    /// <summary>
    /// Diffuse компонент
    /// </summary>
    public double Diffuse { get; set; }
    /// <summary>
    /// Emission компонент
    /// </summary>
    public double Emission { get; set; }
    /// <summary>
    /// Shininess
    /// </summary>
    public double Shininess { get; set; }
    /// <summary>
    /// Specular компонент
    /// </summary>
    public double Specularity { get; set; }
    /// <summary>
    /// Прозрачность
    /// </summary>
    public double Transparency { get; set; }
}
