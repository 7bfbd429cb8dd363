using Welletec.Polynom.Engine.Common.Interfaces;
using WrapperTransaction = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions.Transaction;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// A transaction of the session's objects API: it carries the wrapper transaction's identity and
    /// ends it through the server's transaction manager, which logs the beginning, commit and
    /// rollback in the event log.
    /// </summary>
    internal sealed class TransactionSource : IIdentificable
    {
        private readonly FullMdmRegistry _registry;
        private readonly WrapperTransaction _transaction;

        public TransactionSource(FullMdmRegistry registry, WrapperTransaction transaction)
        {
            _registry = registry;
            _transaction = transaction;
        }

        public short TypeId => _transaction.TypeId;

        public int ObjectId => _transaction.ObjectId;

        public bool IsActive() => _transaction.IsActive;

        public void PreCommit() => _registry.TransactionManager!.PreCommitTransaction(_registry.ObjectIdMapper.GetApiIdentifier(_transaction));

        public void Commit() => _registry.TransactionManager!.CommitTransaction(_registry.ObjectIdMapper.GetApiIdentifier(_transaction));

        public void Rollback() => _registry.TransactionManager!.RollbackTransaction(_registry.ObjectIdMapper.GetApiIdentifier(_transaction));
    }
}
