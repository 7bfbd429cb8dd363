using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.TreeView;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// The event log tree of the session's objects API: the wrappers' event log tree, filtered by
    /// text and date bounds together.
    /// </summary>
    internal sealed class EventLogTreeSource : EventLogTree
    {
        private readonly FullMdmRegistry _registry;

        public EventLogTreeSource(FullMdmRegistry registry)
            : base(registry.EventLogRecordsModelRegistry, registry.ObjectSpace.SubscriptionsManager, registry.PropertiesModelRegistry)
        {
            _registry = registry;
        }

        /// <summary>
        /// The iterator lists the root's sessions as their stored data: each is held as its model
        /// object, as the groups and records under it are, so a node shows an API object (a session
        /// records group) and is found by it.
        /// </summary>
        protected override void PrefetchChildren(IIdentificable innerObject, IList<IIdentificable> objects)
        {
            for (var i = 0; i < objects.Count; i++)
                if (objects[i] is ICoreObject coreObject)
                    objects[i] = _registry.EventLogRecordsModelRegistry.ModelObjectsFactory.Create(coreObject);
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
