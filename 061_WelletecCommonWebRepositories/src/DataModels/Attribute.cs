namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет пользовательский атрибут.
/// </summary>
public record Attribute
{
    /// <summary>
    /// Наименование.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Описание.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Применимость атрибута.
    /// </summary>
    public byte Applicability { get; set; }

    /// <summary>
    /// Only Name needs a value here. Description stays null and Applicability stays 0.
    /// </summary>
    public Attribute()
    {
        // Empty rather than null, so the non-nullable Name never holds null.
        Name = string.Empty;
    }
}
