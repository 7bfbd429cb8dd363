using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: EventRecordMeta
  /// <summary>
  /// Запись журнала
  /// </summary>
  /// <remarks>
  /// Запись, хранимая в Сводном журнале. Совокупность записей образуют события журнала. Класс для создания новой записи отсутствует.
  /// </remarks>
  public class EventRecordMeta : ApiObjectMeta
  {
    #region Конструктор
    /// <summary>
    /// A single record in the event log. No class exists to create one directly, so records come
    /// only from the log operations.
    /// </summary>
    public EventRecordMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // Per its doc, Message holds at most 1024 characters, and longer text is truncated on set
      // rather than rejected.
      Message = RegisterAttributeMeta(nameof(Message), MemberTypes.Attribute);
      Type = RegisterAttributeMeta(nameof(Type), MemberTypes.Attribute);
      // Per its doc, DateTime is stored to one millisecond, so values that differ only below
      // 1/1000 s compare equal after storage.
      DateTime = RegisterAttributeMeta(nameof(DateTime), MemberTypes.Attribute);
      // LoggedObject is a role, while LoggedObjectId is a plain string that carries no type. That
      // lets any identifier be logged, including ones that are not object IDs.
      LoggedObject = RegisterAttributeMeta(nameof(LoggedObject), MemberTypes.Role);
      LoggedObjectId = RegisterAttributeMeta(nameof(LoggedObjectId), MemberTypes.Attribute);
      Reference = RegisterAttributeMeta(nameof(Reference), MemberTypes.Role);
      User = RegisterAttributeMeta(nameof(User), MemberTypes.Role);
      // Per its doc, Result holds registration flags and not the event type. 0x0001 means started,
      // 0x0000 done, 0x0002 problem and 0x0004 failed, and 0x0003 is 0x0001 + 0x0002 when a
      // problem is recorded in the first cycle.
      Result = RegisterAttributeMeta(nameof(Result), MemberTypes.Attribute);
    }
    #endregion //Конструктор

    #region Свойство: Сообщение
    /// <summary>
    /// Сообщение
    /// </summary>
    /// <remarks>
    /// Содержит сообщение в подробностями о записи журнала. Длина строки равна 1024 символа. Превышение указанного размера будет автоматически усечено до максимальной длины.
    /// 
    /// Тип возвращаемого значения: Строка
    /// </remarks>
    /// <remarks>
    /// Свойство имеет особенности установки:
    /// - Значение свойства будет усечено до 1024 символов, если оно превышает установленную границу.
    /// </remarks>
    public AttributeMeta Message { get; }
    #endregion //Свойство: Сообщение

    #region Свойство: Тип
    /// <summary>
    /// Тип
    /// </summary>
    /// <remarks>
    /// Определяет тип записи события журнала (см. Идентификаторы типов событий журнала).
    /// 
    /// Тип возвращаемого значения: Целое
    /// </remarks>
    public AttributeMeta Type { get; }
    #endregion //Свойство: Тип

    #region Свойство: Дата-время
    /// <summary>
    /// Дата-время
    /// </summary>
    /// <remarks>
    /// Определяет дату и время фиксации события записи журнала. 
    /// Точность хранения значений даты-времени ограничена до 1/1000 секунды.
    /// 
    /// Тип возвращаемого значения: Дата и время
    /// </remarks>
    public AttributeMeta DateTime { get; }
    #endregion //Свойство: Дата-время

    #region Свойство: Регистрируемый объект
    /// <summary>
    /// Регистрируемый объект
    /// </summary>
    /// <remarks>
    /// Определяет объект, для которого прочитано значение LoggedObjectId.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta LoggedObject { get; }
    #endregion //Свойство: Регистрируемый объект

    #region Свойство: Идентификатор регистрируемого объекта
    /// <summary>
    /// Идентификатор регистрируемого объекта
    /// </summary>
    /// <remarks>
    /// Определяет идентификатор объекта, который был передан в метод Служба сводного журнала::Добавить запись (LogService::AddRecord) для регистрации (если регистрация выполнялась для объекта). 
    /// Часто в качестве значения этого свойства записывается идентификатор ApiObject::ID объектной системы или другой, структурной, системы. Но следует отметить, что в отличие от свойств-ссылок в этом свойстве не хранится информация о принадлежности конкретному типу (классу) объекта, а сохраняется только значение идентификатора. Такой подход позволяет использовать в качестве значения любой идентификатор, вплоть до идентификаторов атрибута и перечисления, у которых явно задана тип объекта.
    /// 
    /// Тип возвращаемого значения: Строка
    /// </remarks>
    public AttributeMeta LoggedObjectId { get; }
    #endregion //Свойство: Идентификатор регистрируемого объекта

    #region Свойство: Ссылка
    /// <summary>
    /// Ссылка
    /// </summary>
    /// <remarks>
    /// Определяет объект, ссылающийся на LoggedObject.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta Reference { get; }
    #endregion //Свойство: Ссылка

    #region Свойство: Пользователь
    /// <summary>
    /// Пользователь
    /// </summary>
    /// <remarks>
    /// Определяет активного пользователя в момент регистрации события.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta User { get; }
    #endregion //Свойство: Пользователь

    #region Свойство: Результат
    /// <summary>
    /// Результат
    /// </summary>
    /// <remarks>
    /// Результат регистрации, по которому можно судить об успешном выполнении действия в механизме. Указанное значение не задаёт тип события, так как при единичном действии в объекте регистрация выполняется по нескольку раз и, как следствие, результат может иметь один из нескольких: начало регистрации 0х0001, выполнено 0х0000, проблема при выполнении 0x0002, завершена с ошибкой 0х0004. Значение 0х0003 (0x0001 + 0x0002) задаётся, когда проблема заносится при первом цикле регистрации.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta Result { get; }
    #endregion //Свойство: Результат

  }
  #endregion //Класс: EventRecordMeta
}
