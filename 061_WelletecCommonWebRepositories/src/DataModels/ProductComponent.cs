namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет компонент продукта ELMA 365.
/// </summary>
public record ProductComponent
{
    /// <summary>
    /// Id записи.
    /// </summary>
    public Guid Id { get; set; }
    
    /// <summary>
    /// Id продукта.
    /// </summary>
    public Guid ProductId { get; set; }
    
    /// <summary>
    /// Тип.
    /// </summary>
    public ProductComponentType Type { get; set; }
    
    /// <summary>
    /// Имя.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Строка конфигурации.
    /// </summary>
    public string Configuration { get; set; }

    /// <summary>
    /// Type keeps the zero value of ProductComponentType, and both ids stay Guid.Empty.
    /// </summary>
    public ProductComponent()
    {
        // Empty strings keep the non-nullable Name and Configuration from holding null.
        Name = string.Empty;
        Configuration = string.Empty;
    }
}
