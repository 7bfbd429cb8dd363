namespace Welletec.Polynom.Web.Api.Data.Tickets;

/// <summary>
/// Информация об имени файла
/// </summary>
public class TicketFileNameInfo
{
    /// <summary>
    /// Имя файла
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// Имя файла во временном каталоге до прикрепления к заданию
    /// </summary>
    public string TemporaryFileName { get; set; } = string.Empty;
}
