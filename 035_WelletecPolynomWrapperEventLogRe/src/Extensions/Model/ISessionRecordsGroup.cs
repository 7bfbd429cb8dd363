/*
 * Declares a timed group for one session. It records module and machine names, current user id,
 * session id and session result, and holds the transaction groups within it.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface ISessionRecordsGroup : ITimedRecordsGroup, IRecordWithUser
    {
        ISessionRecordsGroupData Data { get; }
        int CurrentUserId { get; set; }
        string MachineName { get; set; }
        string ModuleName { get; set; }
        int SessionId { get; set; }
        IModelCollection<ITransactionRecordsGroup> TransactionRecordsGroups { get; }
        SessionResultTypes SessionResult { get; set; }
    }
}
