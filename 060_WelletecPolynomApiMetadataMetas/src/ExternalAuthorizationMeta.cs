using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: ExternalAuthorizationMeta
  /// <summary>
  /// Объект для входа в ПОЛИНОМ через брокер авторизации
  /// </summary>
  public class ExternalAuthorizationMeta : ApiObjectMeta
  {
    #region Конструктор
    /// <summary>
    /// The descriptor for signing in through an authorization broker and for tracking
    /// synchronization with Active Directory.
    /// </summary>
    public ExternalAuthorizationMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // Usage is an integer of flags.
      Usage = RegisterAttributeMeta(nameof(Usage), MemberTypes.Attribute);
      // LastTimestamp is a string, not a date-time, and marks the last successful Active Directory
      // sync.
      LastTimestamp = RegisterAttributeMeta(nameof(LastTimestamp), MemberTypes.Attribute);
      // Per its doc, SyncProcessState takes three values. 0 means off, 1 means on, and 2 means on
      // but stalled by an error.
      SyncProcessState = RegisterAttributeMeta(nameof(SyncProcessState), MemberTypes.Attribute);
      // BrokerConfiguration is a role that points to the broker object. Url is its address as a
      // plain string.
      BrokerConfiguration = RegisterAttributeMeta(nameof(BrokerConfiguration), MemberTypes.Role);
      Url = RegisterAttributeMeta(nameof(Url), MemberTypes.Attribute);
    }
    #endregion //Конструктор

    #region Свойство: Использование
    /// <summary>
    /// Использование
    /// </summary>
    /// <remarks>
    /// Определяет флаги использования брокера авторизации.
    /// 
    /// Тип возвращаемого значения: Целое
    /// </remarks>
    public AttributeMeta Usage { get; }
    #endregion //Свойство: Использование
    
    #region Свойство: Последнее время обновления с AD
    /// <summary>
    /// Последнее время обновления с AD
    /// </summary>
    /// <remarks>
    /// Определяет последнюю метку времени, соответствующую времени, на момент которого сделана последняя успешная синхронизация с Active Directory.
    /// 
    /// Тип возвращаемого значения: Строка
    /// </remarks>
    public AttributeMeta LastTimestamp { get; }
    #endregion //Свойство: Последнее время обновления с AD

    #region Свойство: Состояние процесса синхронизации с AD
    /// <summary>
    /// Состояние процесса синхронизации с AD
    /// </summary>
    /// <remarks>
    /// Состояние процесса синхронизации с AD, где:
    /// - 0 – синхронизация выключена;
    /// - 1 – синхронизация включена;
    /// - 2 – синхронизация включена, но в данный момент не выполняется из-за ошибки.
    /// 
    /// Тип возвращаемого значения: Целое
    /// </remarks>
    public AttributeMeta SyncProcessState { get; }
    #endregion //Свойство: Состояние процесса синхронизации с AD

    #region Свойство: Конфигурация брокера
    /// <summary>
    /// Конфигурация брокера
    /// </summary>
    /// <remarks>
    /// Определяет конфигурацию брокера (AuthorizationBroker).
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta BrokerConfiguration { get; }
    #endregion //Свойство: Конфигурация брокера

    #region Свойство: URL
    /// <summary>
    /// URL
    /// </summary>
    /// <remarks>
    /// Определяет URL брокера авторизации.
    /// 
    /// Тип возвращаемого значения: Строка
    /// </remarks>
    public AttributeMeta Url { get; }
    #endregion //Свойство: URL
  }
  #endregion //Класс: ExternalAuthorizationMeta
}
