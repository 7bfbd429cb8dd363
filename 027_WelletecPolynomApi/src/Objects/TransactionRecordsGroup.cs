/*
 * Proxy for a transaction records group built on TimedRecordsGroup. Its scalar properties go
 * through RequestData with a Meta.TransactionRecordsGroup descriptor and a backing field. SetValue
 * fills those fields by index after the base class has had its turn. The nested groups come
 * through EnsureManagedCollection instead, which receives _transactionRecordsGroups by ref.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;


namespace Welletec.Polynom.Api.Objects {
    class TransactionRecordsGroup : TimedRecordsGroup, ITransactionRecordsGroup {
        /// <summary>
        /// SetValue has no case for this field; it is only passed by ref to
        /// EnsureManagedCollection.
        /// </summary>
        ManagedApiCollection _transactionRecordsGroups;
        string _name;
        TransactionRecordsGroupResult _transactionResult;
        IUser _user;
        TransactionRecordsGroupResult _result;

        public TransactionRecordsGroup(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        public IApiReadOnlyCollection<ITransactionRecordsGroup> TransactionRecordsGroups => EnsureManagedCollection<ITransactionRecordsGroup>(Meta.TransactionRecordsGroup.TransactionRecordsGroups, ref _transactionRecordsGroups);

        public string Name => RequestData(Meta.TransactionRecordsGroup.Name, ref _name);

        public TransactionRecordsGroupResult TransactionResult => RequestData(Meta.TransactionRecordsGroup.TransactionResult, ref _transactionResult);

        public IUser User => RequestData(Meta.TransactionRecordsGroup.User, ref _user);

        /// <summary>
        /// Result and TransactionResult share a type but have separate descriptors and fields, so
        /// each is cached and set on its own.
        /// </summary>
        public TransactionRecordsGroupResult Result => RequestData(Meta.TransactionRecordsGroup.Result, ref _result);

        public void Delete() {
            DeleteThis();
        }

        /// <summary>
        /// Checks run base first, then the four descriptors in order. The first match returns true,
        /// and an unmatched index returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value) {
            if (base.SetValue(index, value))
                return true;

            else if (Meta.TransactionRecordsGroup.Name.Match(index)) {
                _name = (string)value;
                return true;
            }

            else if (Meta.TransactionRecordsGroup.TransactionResult.Match(index)) {
                _transactionResult = (TransactionRecordsGroupResult)value;
                return true;
            }

            else if (Meta.TransactionRecordsGroup.User.Match(index)) {
                _user = (IUser)value;
                return true;
            }

            else if (Meta.TransactionRecordsGroup.Result.Match(index)) {
                _result = (TransactionRecordsGroupResult)value;
                return true;
            }

            else
                return false;
        }
    }
}
