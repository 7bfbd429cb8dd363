namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет комплект решения для ELMA 365.
/// </summary>
public record ProductsKit
{
    /// <summary>
    /// Id записи.
    /// </summary>
    public Guid Id { get; set; }
    
    /// <summary>
    /// Имя комплекта.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Id stays Guid.Empty. Only Name needs a non-null start.
    /// </summary>
    public ProductsKit()
    {
        Name = string.Empty;
    }
}
