/*
 * Exposes an event log tree's filtered date range as two read-only nullable dates, plus a Filter
 * call that passes a filter string and range to ProxyClient.Execute. Each property reads through
 * RequestData, using its metadata descriptor and passing its backing field by reference. SetValue
 * stores values that arrive by byte index into those same fields, after the base Tree gets the
 * first chance to claim the index.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Remote.Client;

namespace Welletec.Polynom.Api.Objects
{
    internal class EventLogTree : Tree, IEventLogTree
    {
        public EventLogTree(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        private DateTime? _filteredFrom;

        public DateTime? FilteredFrom
        {
            get { return RequestData(Meta.EventLogTree.FilteredFrom, ref _filteredFrom); }
        }

        private DateTime? _filteredTo;

        public DateTime? FilteredTo
        {
            get { return RequestData(Meta.EventLogTree.FilteredTo, ref _filteredTo); }
        }

        public void Filter(string filterString, DateTime? from, DateTime? to)
        {
            // Filter itself assigns neither backing field; in this class _filteredFrom and
            // _filteredTo change only inside SetValue.
            ProxyClient.Execute<IEventLogTree>(this, Meta.EventLogTree.FilterByFilterStringAndFromAndTo, filterString, from, to);
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.EventLogTree.FilteredFrom.Match(index))
            {
                // Unboxed as DateTime?, so a null value sent for this index clears the nullable
                // field.
                _filteredFrom = (DateTime?)value;
                return true;
            }

            if (Meta.EventLogTree.FilteredTo.Match(index))
            {
                _filteredTo = (DateTime?)value;
                return true;
            }

            // Returning false means the index belongs neither to Tree nor to this class.
            return false;
        }
    }
}
