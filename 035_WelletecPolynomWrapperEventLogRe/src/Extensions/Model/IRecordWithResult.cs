/*
 * Declares a model object that exposes a read-only transaction result.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IRecordWithResult : IModelObject
    {
        TransactionResultTypes Result { get; }
    }
}
