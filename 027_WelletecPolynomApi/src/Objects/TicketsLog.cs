/*
 * Client-side proxy for a log of completed tickets. The owner is fetched through RequestData into
 * a cached field, and the completed records are a lazily wrapped managed collection. SetValue
 * writes the owner by index once the base class declines it.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class TicketsLog : ApiObject, ITicketsLog
    {
        /// <summary>
        /// Typed as IApiObject, so the owner can be any API object, and SetValue casts only to
        /// that.
        /// </summary>
        private IApiObject _owner;
        private ManagedApiCollection _completedTicketRecords;

        public TicketsLog(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        { }

        public IApiObject Owner => RequestData(Meta.TicketsLog.Owner, ref _owner);

        public IApiReadOnlyCollection<ITicketsLogRecord> CompletedTicketRecords =>
            EnsureManagedCollection<ITicketsLogRecord>(Meta.TicketsLog.CompletedTicketRecords, ref _completedTicketRecords);

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.TicketsLog.Owner.Match(index))
            {
                _owner = (IApiObject)value;
                return true;
            }

            return false;
        }
    }
}
