using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
  /// <summary>
  /// Данные класса "Группа записей".
  /// </summary>  
  public interface IRecordsGroupData : ICoreObject, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier
  {
    /// <summary>
    /// Дочерние группы записей.
    /// </summary>
    ICoreObjectWrapperCollection<ITimedRecordsGroupData> Children { get; }

    /// <summary>
    /// Дочерние записи о событиях.
    /// </summary>
    ICoreObjectWrapperCollection<IEventRecordData> EventRecords { get; }
  }
}
