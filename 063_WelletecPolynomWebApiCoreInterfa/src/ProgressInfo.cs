using System;

namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
  /// <summary>
  /// Информация о состоянии процесса
  /// </summary>
  public class ProgressInfo
  {
    /// <summary>
    /// Текущий шаг
    /// </summary>
    public ProgressStep Step;
    /// <summary>
    /// Описание процесса
    /// </summary>
    public string Message;

    /// <summary>
    /// Текущий прогресс
    /// </summary>
    public int Progress;
  }
}
