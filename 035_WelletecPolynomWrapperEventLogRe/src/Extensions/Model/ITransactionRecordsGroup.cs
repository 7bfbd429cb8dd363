/*
 * Declares a timed group for one transaction with a name and a settable result alongside the
 * inherited read-only Result. It holds nested transaction groups of the same type.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface ITransactionRecordsGroup : ITimedRecordsGroup, IRecordWithResult
    {
        ITransactionRecordsGroupData Data { get; }
        string Name { get; }
        TransactionResultTypes TransactionResult { get; set; }
        IModelCollection<ITransactionRecordsGroup> TransactionRecordsGroups { get; }
    }
}
