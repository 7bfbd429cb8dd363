using System.Net.Sockets;

namespace Welletec.GARVANEX.Common.Communications
{


  /// <summary>Информация о клиенте
  /// </summary>
  public class ClientInfo : EventArgs
  {
    public string Address { get; set; } = string.Empty;

    /// <summary>
    /// Сообщение
    /// </summary>
    public string Message { get; set; } = string.Empty;
  }

  /// <summary>Информация о сообщении, полученном клиентом
  /// </summary>
  public class ReceiveMessageInfo : EventArgs
  {
    public Socket Sender { get; set; }
    /// <summary>
    /// Полученное сообщение
    /// </summary>
    public string Message { get; set; } = string.Empty;
  }

  /// <summary>Информация об ошибке</summary>
  public class ErrorInfoArgs : EventArgs
  {
    public Exception exception { get; set; }
    /// <summary>Информация об ошибке</summary>
    public string Message { get; set; } = string.Empty;
  }
}
