using System;

namespace Welletec.GARVANEX.Console
{
  /// <summary>
  /// Информация о подключении.
  /// </summary>
  public class ConnectionInfo
  {
    /// <summary>
    /// Удаленный адрес подключения.
    /// </summary>
    public string RemoteIpAddress { get; set; } = "-none-";

    /// <summary>
    /// Строка подключения.
    /// </summary>
    public string ConnectionString { get; set; } = "-none-";

    /// <summary>
    /// UserAgent.
    /// </summary>
    public string UserAgent { get; set; } = "-none-";

    /// <summary>
    /// Имя пользователя, под которым осуществляется подключение.
    /// </summary>
    public string Name { get; set; } = "-none-";

    /// <summary>
    /// Starts as null, unlike the text properties that default to "-none-"; the property reads and
    /// writes this field unchanged, so null means no time was set.
    /// </summary>
    private DateTime? authorityTime = default;

    /// <summary>
    /// Время на сервере авторизации.
    /// </summary>
    public DateTime? AuthorityTime { get => authorityTime; set => authorityTime = value; }
  }
}
