using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Ties a linked property to its contract and property definition; all three references start as
/// null and must be set by the code that fills them.
/// </summary>
public class LinkedPropertyValueItem
{
    /// <summary>
    /// Значение
    /// </summary>
    public IdentifiableObject LinkedProperty { get; set; } = null!;

    /// <summary>
    ///  Контрактная принадлежность
    /// </summary>
    public IdentifiableObject Contract { get; set; } = null!;
    
    /// <summary>
    /// Определение свойства
    /// </summary>
    public IdentifiableObject Definition { get; set; } = null!;
}
