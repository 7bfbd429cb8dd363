namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
  /// <summary>
  /// Отслеживает текущее состояние операции
  /// </summary>
  public enum ProgressStep
  {
    /// <summary>
    /// Начать
    /// </summary>
    Begin,

    /// <summary>
    /// В процессе
    /// </summary>
    InProcess,

    /// <summary>
    /// Отменен
    /// </summary>
    Cancel,

    /// <summary>
    /// Завершен
    /// </summary>
    Complete,

    /// <summary>
    /// Исключение
    /// </summary>
    Exception
  }
}
