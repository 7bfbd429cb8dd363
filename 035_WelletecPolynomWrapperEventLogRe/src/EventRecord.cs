using System;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Metamodel;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
  /// <summary>
  /// Тип записи журнала событий.
  /// </summary>
  [CoreEnumeration("Тип записи журнала событий.")]
  public enum EventRecordTypes: uint
  {
    /// <summary>
    /// Событие.
    /// </summary>
    [CoreEnumerationMap("Событие.")]
    Event = 0,
    /// <summary>
    /// Ошибка.
    /// </summary>
    [CoreEnumerationMap("Ошибка.")]
    Error = 1
  }

  /// <summary>
  /// Данные класса "Запись журнала событий".
  /// </summary>  
  public interface IEventRecordData : IRecordWithResultData
  {
    /// <summary>
    /// Время добавления записи.
    /// </summary>
    DateTime DateTime { get; set; }

    /// <summary>
    /// Ссылка на объект, к которому относится запись журнала. Объект должен иметь свойство с типом IObjectIdentifier для работоспособности этого идентификатора.
    /// </summary>
    int LoggedObjectId { get; set; }

    /// <summary>
    /// Ссылка на класс объекта, к которому относится запись журнала.
    /// </summary>
    int LoggedTypeId { get; set; }

    /// <summary>
    /// Сообщение журнала.
    /// </summary>
    string Message { get; set; }

    /// <summary>
    /// Глобальный уникальный идентификатор записи. Используется для возможной группировки записей при записи события на уровень сессии.
    /// </summary>
    Guid ReferenceId { get; set; }

    /// <summary>
    /// Тип записи журнала.
    /// </summary>
    EventRecordTypes Type { get; set; }

    /// <summary>
    /// Ссылка на группу записей, к которой относиться событие.
    /// </summary>
    IRecordsGroupData RecordsGroup { get; set; }
  }
}
