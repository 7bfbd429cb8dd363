namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
  /// <summary>
  /// Статус обработки задания
  /// </summary>
  public enum JobState
  {
    /// <summary>
    /// Успех
    /// </summary>
    Success,

    /// <summary>
    /// Ошибка
    /// </summary>
    Failure,

    /// <summary>
    /// Прервано
    /// </summary>
    Aborted
  }
}
