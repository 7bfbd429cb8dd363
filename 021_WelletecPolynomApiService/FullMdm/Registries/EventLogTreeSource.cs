using System;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.TreeView;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// The event log tree of the session's objects API: the wrappers' event log tree, filtered by
    /// text and date bounds together.
    /// </summary>
    internal sealed class EventLogTreeSource : EventLogTree
    {
        public EventLogTreeSource(FullMdmRegistry registry)
            : base(registry.EventLogRecordsModelRegistry, registry.ObjectSpace.SubscriptionsManager, registry.PropertiesModelRegistry)
        {
        }

        /// <summary>
        /// An open bound reads as DateTime's default value, as the filter gives it.
        /// </summary>
        public DateTime? FilteredFrom => EventLogFilter.From;

        public DateTime? FilteredTo => EventLogFilter.To;

        public void Filter(string filterString, DateTime? from, DateTime? to) =>
            EventLogFilter.Filter(new EventLogTreeViewFilterInformation { Text = filterString, From = from, To = to });
    }
}
