namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет БД продукта.
/// </summary>
public record ProductDatabase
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
    /// Имя БД.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Строка подключения.
    /// </summary>
    public string Configuration { get; set; }

    /// <summary>
    /// Both ids stay Guid.Empty until the database is linked to a product.
    /// </summary>
    public ProductDatabase()
    {
        // Name and connection string start empty, never null.
        Name = string.Empty;
        Configuration = string.Empty;
    }
}
