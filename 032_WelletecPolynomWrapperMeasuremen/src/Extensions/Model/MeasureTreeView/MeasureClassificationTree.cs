using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.MeasureTreeView
{
    /// <summary>
    /// Measurement reference book tree: quantities under an invisible (null) root, their units beneath them.
    /// </summary>
    public class MeasureClassificationTree : CommonTree
    {
        private readonly IMeasurementsModelRegistry _registry;

        private MeasureClassificationTreeIterator _iterator;

        public MeasureClassificationTree(IMeasurementsModelRegistry registry, ISubscriptionsManager subscriptionsManager) :
            base(registry, subscriptionsManager, null, registry.CommonModelRegistry.ObjectIdGenerator, nameof(MeasureClassificationTree))
        {
            _registry = registry;
            CoreFilter = new MeasureClassificationTreeFilter(_registry, this);
        }

        public override ITreeIterator Iterator => _iterator ??= new MeasureClassificationTreeIterator(_registry);

        public override CoreVirtualTreeFilter CoreFilter { get; }

        /// <summary>
        /// Watches the collection the iterator lists children from, and each of its items.
        /// </summary>
        protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
        {
            var publishers = new List<IPublisher>();
            if (innerObject == null)
            {
                publishers.Add(_registry.AllMeasureEntities);
                publishers.AddRange(_registry.AllMeasureEntities);
            }
            else if (innerObject is IMeasureEntity measureEntity)
            {
                publishers.Add(measureEntity.Units);
                publishers.AddRange(measureEntity.Units);
            }

            element.SubscribeChildren(publishers);
        }
    }
}
