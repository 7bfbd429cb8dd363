namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет продукт ELMA 365.
/// </summary>
public record Product
{
    /// <summary>
    /// Id записи.
    /// </summary>
    public Guid Id { get; set; }
    
    /// <summary>
    /// Системное имя продукта.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Описание продукта.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// The Guid.Empty id marks a record not yet stored.
    /// </summary>
    public Product()
    {
        Id = Guid.Empty;
        Name = string.Empty;
        // Nullable, yet a fresh instance holds "" rather than null.
        Description = string.Empty;
    }
}
