using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.Deployment
{
  /// <summary>
  /// Методы развертывания модели и объектов Журнала событий.
  /// </summary>
  public class EventLogRecordsDeployer
  {
    /// <summary>
    /// Развернуть объекты расширения значениями по умолчанию.
    /// </summary>
    /// <param name="registry">Реестр модели объектов Журнала событий.</param>
    /// <param name="accessControlManager">Методы для работы со списком прав безопасности в текущем объеме.</param>
    internal static void Deploy(IEventLogRecordsModelRegistry registry, IAccessControlManager accessControlManager)
    {
      // Logging is switched on before rights are set; each step stands alone, so running this
      // again gives the same state.
      registry.EventLogRoot.IsLoggingEnabledGlobal = true;
      SetDefaultRightsForEventLogClasses(accessControlManager);
    }

    /// <summary>
    /// Установить права для объектов классов Журнала событий.
    /// </summary>
    /// <param name="accessControlManager">Методы для работы со списком прав безопасности в текущем объёме.</param>
    private static void SetDefaultRightsForEventLogClasses(IAccessControlManager accessControlManager)
    {
      // All three flags are false, so the journal classes start with every right denied until
      // granted elsewhere.
      var rights = new Right(false, false, false);
      var sessionRunTimeClass = SessionRecordsGroupData.RunTimeClass();
      var transactionRunTimeClass = TransactionRecordsGroupData.RunTimeClass();
      var eventRunTimeClass = EventRecordData.RunTimeClass();
      // The same denied right goes to sessions, transactions and events, so none is visible by
      // default.
      accessControlManager.SetDefaultRightForClass(sessionRunTimeClass, rights);
      accessControlManager.SetDefaultRightForClass(transactionRunTimeClass, rights);
      accessControlManager.SetDefaultRightForClass(eventRunTimeClass, rights);
    }
  }
}
