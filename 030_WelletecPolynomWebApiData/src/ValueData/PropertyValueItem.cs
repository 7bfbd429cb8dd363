using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Ties a property value to the contract and the property definition it belongs to; all three
/// references start as null and must be set.
/// </summary>
public class PropertyValueItem
{
    /// <summary>
    /// Значение
    /// </summary>
    public IdentifiableObject Value { get; set; } = null!;
    
    /// <summary>
    /// Контрактная принадлежность
    /// </summary>
    public IdentifiableObject Contract { get; set; } = null!;
    
    /// <summary>
    /// Определение свойства
    /// </summary>
    public IdentifiableObject Definition { get; set; } = null!;
}
