/*
 * Proxy for a transaction: its four operations each forward to ProxyClient.Execute with this
 * object and a Meta.Transaction descriptor, and only IsActive returns a value, a bool. No state is
 * kept locally.
 */
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects {
    class Transaction : ApiObject, ITransaction {
        public Transaction(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        public bool IsActive() => ProxyClient.Execute<bool, ITransaction>(this, Meta.Transaction.IsActive);

        public void PreCommit() => ProxyClient.Execute<ITransaction>(this, Meta.Transaction.PreCommit);

        public void Commit() => ProxyClient.Execute<ITransaction>(this, Meta.Transaction.Commit);

        public void Rollback() => ProxyClient.Execute<ITransaction>(this, Meta.Transaction.Rollback);
    }
}
