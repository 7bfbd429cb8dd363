using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Значение свойства
/// </summary>
public class FormulaPropertyValueItem
{
    /// <summary>
    /// Информация о формуле
    /// </summary>
    public PropertyFormulaInfo PropertyFormulaInfo { get; set; } = new();
    
    /// <summary>
    ///  Контрактная принадлежность
    /// </summary>
    public IdentifiableObject Contract { get; set; } = null!;

    /// <summary>
    ///  Определение свойства
    /// </summary>
    public IdentifiableObject Definition { get; set; } = null!;
}
