namespace Welletec.Common.Web.Server;

/// <summary>
/// Идентификаторы продуктов.
/// </summary>
internal static class ProductsIds
{
    /// <summary>
    /// Идентификатор продукта "Комплекс".
    /// </summary>
    public static readonly Guid Complex = new("2AA1FFD1-5BC9-48B3-9B1A-017A4CF227B3");

    /// <summary>
    /// Идентификатор продукта "Лоцман".
    /// </summary>
    public static readonly Guid Loodsman = new("AD4BD229-1559-433D-BC59-3ED93AA68CE3");

    /// <summary>
    /// Идентификатор продукта "Полином".
    /// </summary>
    public static readonly Guid Polynom = new("27188154-5086-4F1D-AE78-B63914F4ACC0");

    /// <summary>
    /// Идентификатор продукта "Вертикаль".
    /// </summary>
    public static readonly Guid Vertical = new("2199E8D6-5567-48E8-AC22-A70830571240");

    /// <summary>
    /// Идентификатор продукта "Норматив расхода материалов".
    /// </summary>
    public static readonly Guid MatNorm = new("61632E66-61D6-41D3-A99C-C6A5BB05F1C8");

    /// <summary>
    /// Идентификатор продукта "Норматив трудоемкости".
    /// </summary>
    public static readonly Guid WorkNorm = new("BB5F24AA-3AB6-4DC0-8467-3BD77C0B9054");

    /// <summary>
    /// Идентификатор продукта "Оптимизация режимов резания".
    /// </summary>
    public static readonly Guid CuttingModes = new("897E2DB9-5C60-4485-A67D-EE6016C17C02");

    /// <summary>
    /// Идентификатор продукта "Сварка".
    /// </summary>
    public static readonly Guid Welding = new("cb8d39ab-8587-4931-9d2b-9b616c02d28a");

    /// <summary>
    /// Идентификатор продукта "Норматив ГПА".
    /// </summary>
    public static readonly Guid Gulfstream = new("53D22336-D41B-40EC-890B-D9D6AD29D8D5");
}
