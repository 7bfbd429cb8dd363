using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace  Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{

  /// <summary>
  /// Исключение: невозможно установить имя вручную.
  /// </summary>
  public class CannotSetNameManuallyException : WrappersException
  {
    /// <summary>
    ///  Конструктор.
    /// </summary>
    /// <param name="message">Сообщение.</param>
    public CannotSetNameManuallyException(string message) : base(message)
    {
    }
  }
}
