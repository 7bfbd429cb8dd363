using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: EventLogRootMeta
  /// <summary>
  /// Сводный журнал
  /// </summary>
  /// <remarks>
  /// Сводный журнал - основное хранилище всех записей журнала. Содержит группы записей сеанса, внутри которых записи событий и ошибок. Класс для создания нового объекта отсутствует.
  /// </remarks>
  public class EventLogRootMeta : RecordsGroupMeta
  {
    #region Конструктор
    /// <summary>
    /// The root of the event log. It holds the session record groups and the logging and auto-clear
    /// settings, and it exposes the operations that add, clear and search records.
    /// </summary>
    public EventLogRootMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // SessionRecordsGroups is the only collection here. Event and error records sit inside those
      // groups, not directly on the root.
      SessionRecordsGroups = RegisterCollectionMeta(nameof(SessionRecordsGroups));
      // IsLoggingEnabled is the local switch. IsLoggingEnabledGlobal reports whether the global
      // configuration allows logging at all, and the two are registered as separate attributes.
      IsLoggingEnabled = RegisterAttributeMeta(nameof(IsLoggingEnabled), MemberTypes.Attribute);
      IsLoggingEnabledGlobal = RegisterAttributeMeta(nameof(IsLoggingEnabledGlobal), MemberTypes.Attribute);
      IsAutoClearEnabled = RegisterAttributeMeta(nameof(IsAutoClearEnabled), MemberTypes.Attribute);
      // AutoClearHistoryStorageTimeInDays is an integer count of days. It is used only by
      // auto-clear, which IsAutoClearEnabled turns on.
      AutoClearHistoryStorageTimeInDays = RegisterAttributeMeta(nameof(AutoClearHistoryStorageTimeInDays), MemberTypes.Attribute);
      // Every operation on the log root is registered with OperationOptions.Unsafe, including the
      // two search operations. Per its doc, the direct session-group add throws when the target
      // mechanism is absent.
      AddSessionRecordsGroupDirectlyByModuleNameAndMachineNameAndUserAndOpeningDateTimeAndClosingDateTimeAndResult = RegisterOperationMeta(nameof(AddSessionRecordsGroupDirectlyByModuleNameAndMachineNameAndUserAndOpeningDateTimeAndClosingDateTimeAndResult), OperationOptions.Unsafe);
      AddRecordByMessageAndType = RegisterOperationMeta(nameof(AddRecordByMessageAndType), OperationOptions.Unsafe);
      AddRecordByMessageAndTypeAndApiObject = RegisterOperationMeta(nameof(AddRecordByMessageAndTypeAndApiObject), OperationOptions.Unsafe);
      // Per its doc, ClearLog runs with elevated rights and deletes every record. The log then
      // stays open for additions until the service restarts, and the clear itself writes a result
      // record.
      ClearLog = RegisterOperationMeta(nameof(ClearLog), OperationOptions.Unsafe);
      FindEventRecordsContainsMessageByMessage = RegisterOperationMeta(nameof(FindEventRecordsContainsMessageByMessage), OperationOptions.Unsafe);
      // This overload narrows the message search to records whose date-time lies within the start
      // and finish bounds.
      FindEventRecordsContainsMessageByMessageAndStartDateTimeAndFinishDateTime = RegisterOperationMeta(nameof(FindEventRecordsContainsMessageByMessageAndStartDateTimeAndFinishDateTime), OperationOptions.Unsafe);
    }
    #endregion //Конструктор

    #region Коллекция: Группы записей сеанса
    /// <summary>
    /// Группы записей сеанса
    /// </summary>
    /// <remarks>
    /// Сеансы локального сервера.
    /// 
    /// Тип элементов коллекции: Объект
    /// </remarks>
    public CollectionMeta SessionRecordsGroups { get; }
    #endregion //Коллекция: Группы записей сеанса

    #region Свойство: Включено?
    /// <summary>
    /// Включено?
    /// </summary>
    /// <remarks>
    /// Возвращает значение Истина, если запись журнала включена, иначе возвращается значение Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public AttributeMeta IsLoggingEnabled { get; }
    #endregion //Свойство: Включено?
    
    #region Свойство: Глобально разрешено?
    /// <summary>
    /// Глобально разрешено?
    /// </summary>
    /// <remarks>
    /// Возвращает значение Истина, если включение журнала разрешено глобальными настройками конфигурации, иначе возвращается значение Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public AttributeMeta IsLoggingEnabledGlobal { get; }
    #endregion //Свойство: Глобально разрешено?

    #region Свойство: Автоочистка включена?
    /// <summary>
    /// Автоочистка включена?
    /// </summary>
    /// <remarks>
    /// Определяет, включен ли автоматический периодический процесс очистки журнала от старых записей.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public AttributeMeta IsAutoClearEnabled { get; }
    #endregion //Свойство: Автоочистка включена?

    #region Свойство: Время хранения накапливаемой истории (дней)
    /// <summary>
    /// Время хранения накапливаемой истории (дней)
    /// </summary>
    /// <remarks>
    /// Определяет время хранения записей истории, используемое при автоочистке.
    /// 
    /// Тип возвращаемого значения: Целое
    /// </remarks>
    public AttributeMeta AutoClearHistoryStorageTimeInDays { get; }
    #endregion //Свойство: Время хранения накапливаемой истории (дней)
    
    #region Метод: AddSessionRecordsGroupDirectlyByModuleNameAndMachineNameAndUserAndOpeningDateTimeAndClosingDateTimeAndResult
    /// <summary>
    /// Добавить группу записей о сеансе непосредственно
    /// </summary>
    /// <remarks>
    /// Метод возвращает добавленную группу записей о сеансе "группу результата".
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    /// <remarks>
    /// Метод имеет особенности параметра «Вызывающий» (Caller):
    /// - Целевой механизм может отсутствовать. В этом случае генерируется исключение.
    /// </remarks>
    public OperationMeta AddSessionRecordsGroupDirectlyByModuleNameAndMachineNameAndUserAndOpeningDateTimeAndClosingDateTimeAndResult {get;}
    #endregion //Метод: AddSessionRecordsGroupDirectlyByModuleNameAndMachineNameAndUserAndOpeningDateTimeAndClosingDateTimeAndResult

    #region Метод: AddRecordByMessageAndType
    /// <summary>
    /// Добавить запись в журнал
    /// </summary>
    /// <remarks>
    /// Метод возвращает добавленную новую запись журнала "запись результата".
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta AddRecordByMessageAndType {get;}
    #endregion //Метод: AddRecordByMessageAndType
    #region Метод: AddRecordByMessageAndTypeAndApiObject
    /// <summary>
    /// Добавить запись в журнал; просто объект
    /// </summary>
    /// <remarks>
    /// Метод возвращает добавленную новую запись журнала "запись результата".
    /// В качестве регистрируемого объекта выступает переданный в метод объект.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta AddRecordByMessageAndTypeAndApiObject {get;}
    #endregion //Метод: AddRecordByMessageAndTypeAndApiObject

    #region Метод: ClearLog
    /// <summary>
    /// Очистить журнал
    /// </summary>
    /// <remarks>
    /// При вызове метода выполняется удаление всех записей Сводного журнала.
    /// Удаление будет выполнено в любом случае, так как проводится с повышением прав по умолчанию.
    /// После удаления объект Сводного журнала будет доступен на добавление записей до момента перезапуска службы.
    /// В событие журнала заносится запись о результате очистки.
    /// 
    /// Тип возвращаемого значения: Пусто
    /// </remarks>
    public OperationMeta ClearLog {get;}
    #endregion //Метод: ClearLog
    
    #region Метод: FindEventRecordsContainsMessageByMessage
    /// <summary>
    /// Найти записи содержащие сообщение
    /// </summary>
    /// <remarks>
    /// Возвращает группу "найденные записи", которая содержит коллекцию с записями журнала, содержащими переданное в метод сообщение.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta FindEventRecordsContainsMessageByMessage {get;}
    #endregion //Метод: FindEventRecordsContainsMessageByMessage
    #region Метод: FindEventRecordsContainsMessageByMessageAndStartDateTimeAndFinishDateTime
    /// <summary>
    /// Найти записи
    /// </summary>
    /// <remarks>
    /// Возвращает группу "найденные записи", которая содержит коллекцию с записями журнала, содержащими переданное в метод сообщение.
    /// В поиск включаются только записи, значения даты-времени которых лежат в рамках указанного периода.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta FindEventRecordsContainsMessageByMessageAndStartDateTimeAndFinishDateTime {get;}
    #endregion //Метод: FindEventRecordsContainsMessageByMessageAndStartDateTimeAndFinishDateTime
  }
  #endregion //Класс: EventLogRootMeta
}
