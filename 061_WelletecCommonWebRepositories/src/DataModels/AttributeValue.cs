namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет значение атрибута.
/// </summary>
public record AttributeValue
{
    /// <summary>
    /// Название атрибута.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Id объекта владельца.
    /// </summary>
    public Guid OwnerId { get; set; }
    
    /// <summary>
    /// Значение атрибута.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// OwnerId stays Guid.Empty until the owner is set.
    /// </summary>
    public AttributeValue()
    {
        // Both strings start empty, never null, as their types require.
        Name = string.Empty;
        Value = string.Empty;
    }
}
