namespace Welletec.Polynom.Web.Api.Data.Settings;

/// <summary>
/// Настройка спустя которое кэш будет очищен
/// </summary>
public class ExpirationSettings
{
    /// <summary>
    /// Cache expiration time in minutes for a 'Tree' section
    /// </summary>
    public int TreeCache { get; set; }

    /// <summary>
    /// Cache expiration time in minutes for a 'Table' section
    /// </summary>
    public int TableCache { get; set; }
}
