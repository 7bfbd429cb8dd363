using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Extensions;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
  /// <summary>  
  /// Результат завершения работы транзакции.
  /// </summary>
  [CoreEnumeration("Результат завершения работы транзакции.")]
  public enum TransactionResultTypes: uint
  {
    /// <summary>  
    /// Неопределено.
    /// </summary>
    [CoreEnumerationMap("Неопределено.")]
    Undefined = 0,
    /// <summary>  
    /// Подтверждена.
    /// </summary>
    [CoreEnumerationMap("Подтверждена.")]
    Commited = 1,
    /// <summary>  
    /// Отменена.
    /// </summary>
    [CoreEnumerationMap("Отменена.")]
    RolledBack = 2
  }

  /// <summary>
  /// Данные класса "Группа записей транзакции".
  /// </summary>  
  public interface ITransactionRecordsGroupData : IRecordWithResultData, ITimedRecordsGroupData
  {
    /// <summary>
    /// Результат завершения работы транзакции.
    /// </summary>
    TransactionResultTypes TransactionResult { get; set; }
  }
}
