/*
 * Declares an asynchronous contract for reading an event log and its settings. The log is laid out
 * as a root, session record groups, transaction record groups and single event records. Child
 * lists are read by passing the parent as an identifiable object, and single items by their own
 * identifier. Clear is the only member whose cancellation token has a default.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IEventLogDataService : IDataService
{
  Task<IEventLogRoot> Root(CancellationToken cancellationToken);

  Task<List<ISessionRecordsGroup>> SessionRecords(CancellationToken cancellationToken);

  /// <summary>
  /// The parent is typed as a plain IIdentifiableObject, so the signature itself does not limit
  /// which level of the log may be passed.
  /// </summary>
  Task<List<ITransactionRecordsGroup>> TransactionRecords(Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject parent, CancellationToken cancellationToken);

  Task<List<IEventRecord>> EventRecords(Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject parent, CancellationToken cancellationToken);

  Task<IEventLogSettings> Settings(CancellationToken cancellationToken);

  /// <summary>
  /// Returns an IEventLogSettings instead of a bare Task, so the caller gets settings back from the
  /// same call.
  /// </summary>
  Task<IEventLogSettings> UpdateSettings(IEventLogSettings settings, CancellationToken cancellationToken);

  Task Clear(CancellationToken cancellationToken = default);

  Task<ISessionRecordsGroup> GetSessionRecordGroup(Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject identifier, CancellationToken cancellationToken);

  Task<ITransactionRecordsGroup> GetTransactionRecordGroup(Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject identifier, CancellationToken cancellationToken);

  Task<IEventRecord> GetEventRecord(Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject identifier, CancellationToken cancellationToken);

}
