namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет сервер приложений продукта.
/// </summary>
public record ProductAppServer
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
    /// Имя сервера приложений.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Хост.
    /// </summary>
    public string Host { get; set; }
    
    /// <summary>
    /// Порт.
    /// </summary>
    public int Port { get; set; }

    /// <summary>
    /// Id, ProductId and Port stay at zero values. Port 0 is not a usable endpoint.
    /// </summary>
    public ProductAppServer()
    {
        // Name and Host start empty, never null.
        Name = string.Empty;
        Host = string.Empty;
    }
}
