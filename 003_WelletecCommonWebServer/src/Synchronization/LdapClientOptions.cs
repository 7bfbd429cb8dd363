namespace Welletec.Common.Web.Server.Synchronization;

/// <summary>
/// Параметры запроса.
/// </summary>
internal class LdapClientOptions
{
  /// <summary>
  /// Контроллер домена.
  /// </summary>
  public string Controller { get; set; } = string.Empty;

  /// <summary>
  /// Домен.
  /// </summary>
  public string Domain { get; set; } = string.Empty;

  /// <summary>
  /// Доменный пользователь.
  /// </summary>
  public string User { get; set; } = string.Empty;

  /// <summary>
  /// Пароль.
  /// </summary>
  public string Password { get; set; } = string.Empty;

  /// <summary>
  /// Использовать шифрованное соединение.
  /// </summary>
  public bool UseSecureConnection { get; set; }
}
