using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
  /// <summary>
  /// Результат завершения работы сессии.
  /// </summary>
  [CoreEnumeration("Результат завершения работы сессии.")]
  public enum SessionResultTypes : uint
  {
    /// <summary>
    /// Сессия открыта.
    /// </summary>
    [CoreEnumerationMap("Сессия открыта.")]
    Opened = 0,
    /// <summary>
    /// Сессия закрыта.
    /// </summary>
    [CoreEnumerationMap("Сессия закрыта.")]
    Closed = 1,
    /// <summary>
    /// Ошибка при открытии сессии.
    /// </summary>
    [CoreEnumerationMap("Ошибка при открытии сессии.")]
    Failed = 2,
    // Members the application server's callers use.
    [CoreEnumerationMap("Внутренняя ошибка.")]
    InternalError = 3,
  }

  /// <summary>
  /// Данные класса "Группа записей сессии".
  /// </summary>
  public interface ISessionRecordsGroupData : ITimedRecordsGroupData, IRecordWithUserData
  {
    /// <summary>
    /// Идентификатор текущего пользователя. Хранит идентификатор пользователя, под которым в данной сессии выполняются все запросы к ядру.
    /// </summary>
    int CurrentUserId { get; set; }

    /// <summary>
    /// Имя машины, на которой выполняется сессия.
    /// </summary>
    string MachineName { get; set; }

    /// <summary>
    /// Имя модуля, в котором выполняется сессия.
    /// </summary>
    string ModuleName { get; set; }

    /// <summary>
    /// Идентификатор сессии.
    /// </summary>
    int SessionId { get; set; }

    /// <summary>
    /// Результат завершения работы сессии.
    /// </summary>
    SessionResultTypes SessionResult { get; set; }
  }
}
