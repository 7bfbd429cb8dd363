using System;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
  /// <summary>
  /// Данные класса "Группа записей по времени".
  /// </summary>    
  public interface ITimedRecordsGroupData : IRecordWithUserData, IRecordsGroupData
  {
    /// <summary>
    /// Время закрытия группы записей по сессии.
    /// </summary>
    DateTime ClosingDateTime { get; set; }

    /// <summary>
    /// Время открытия группы записей по сессии.
    /// </summary>
    DateTime OpeningDateTime { get; set; }

    /// <summary>
    /// Ссылка на родительскую группу записей.
    /// </summary>
    IRecordsGroupData Parent { get; set; }
  }
}
