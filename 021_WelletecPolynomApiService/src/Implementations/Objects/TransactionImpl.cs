/*
 * Exposes a wrapped transaction through the API by answering operation requests addressed by
 * member index. The base model object gets the first chance at each index. After that, IsActive,
 * PreCommit, Commit and Rollback are forwarded to the wrapped transaction, and their outcome is
 * written back into the operation.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Capabilities;
using Welletec.Polynom.Wrapper.FullMdm.DataServices;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class TransactionImpl : ModelObjectImpl, ITransactionImpl
{
    internal TransactionImpl(ObjectManager objectManager, ITransaction fullMdmTransaction)
        : base(objectManager, Meta.Transaction, fullMdmTransaction, true)
    {
        Transaction = fullMdmTransaction;
    }

    public ITransaction Transaction { get;  }
   
    /// <summary>
    /// Returns false when neither the base class nor a transaction member matches the index, so the
    /// request is reported as not handled.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        if (Meta.Transaction.IsActive.Match(index))
            return operationImpl.ReturnResult(Transaction.IsActive());
        if (Meta.Transaction.PreCommit.Match(index))
        {
            Transaction.PreCommit();
            return operationImpl.ReturnVoid();
        }
        if (Meta.Transaction.Commit.Match(index))
        {
            Transaction.Commit();
            return operationImpl.ReturnVoid();
        }
        if (Meta.Transaction.Rollback.Match(index))
        {
            Transaction.Rollback();
            return operationImpl.ReturnVoid();
        }
        return false;
    }

    /// <summary>
    /// Adds no writable members of its own, so every write is decided by the base class.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;
        return false;
    }
}
