/*
 * Tree view over concept appointers. Each appointer node shows its name and has two kinds of
 * children: its sub-appointers and one collection of appointed concepts chosen by Options.
 * Appointed concept nodes show their concept and have no children. SubscribeChildren tracks
 * changes while AppointingTreeIterator enumerates the children, and both must pick the same
 * collection for each option. Options is fixed to Effective in the constructor.
 */
using Welletec.Polynom.Common.Subscriptions;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.TreeView
{
    [LocationProducer(Id = "6A4A59D0-1217-4145-BA50-3CFD05243ECD")]
    public class AppointingTree : PropertiesModelTree
    {
        /// <summary>
        /// The appointer itself, cast to IIdentificable, is passed to the base as the tree's root
        /// object.
        /// </summary>
        public AppointingTree(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, IConceptAppointer conceptAppointer) : base(registry, subscriptionsManager, (IIdentificable)conceptAppointer, registry.CommonModelRegistry.ObjectIdGenerator, "AppointingTree")
        {
            Options = AppointingTreeViewOptions.Effective;
            CoreFilter = new AppointingTreeFilter(registry, this);
        }

        /// <summary>
        /// Returns null when the argument is not an IPropertiesModelRegistry; otherwise it builds a
        /// tree with no subscriptions manager and no appointer.
        /// </summary>
        public static ILocationProducer GetLocationProducer(object registry)
        {
            var modelRegistry = registry as IPropertiesModelRegistry;
            return modelRegistry != null ? new AppointingTree(modelRegistry, null, null) : null;
        }

        AppointingTreeIterator _iterator;
        public AppointingTreeViewOptions Options { get; }
        /// <summary>
        /// The iterator is created on first use and then reused for the tree's lifetime.
        /// </summary>
        public override ITreeIterator Iterator => _iterator ?? (_iterator = new AppointingTreeIterator(this));
        public override CoreVirtualTreeFilter CoreFilter { get; }

        protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
        {
            // Non-appointer nodes, such as appointed concepts, get no child subscriptions, so they
            // stay leaves.
            if (innerObject is IConceptAppointer conceptAppointer == false)
            {
                return;
            }

            // Sub-appointers are subscribed for every option; the switch then adds exactly one
            // concept collection. Native subscribes through a MemberProxy on "AppointedConcepts"
            // rather than the collection itself, and any other Options value adds none.
            element.SubscribeChildren(conceptAppointer.SubAppointers);
            switch (Options)
            {
                case AppointingTreeViewOptions.Native:
                    element.SubscribeChildren(new MemberProxy(conceptAppointer, "AppointedConcepts"));
                    break;
                case AppointingTreeViewOptions.AllNative:
                    element.SubscribeChildren(conceptAppointer.AllAppointedConcepts);
                    break;
                case AppointingTreeViewOptions.Overlapped:
                    element.SubscribeChildren(conceptAppointer.OverlappedAppointedConceptData);
                    break;
                case AppointingTreeViewOptions.Effective:
                    element.SubscribeChildren(conceptAppointer.EffectiveAppointedConcepts);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Appointers display their Name and appointed concepts their Concept; every other object
        /// falls back to the base display value.
        /// </summary>
        public override void SubscribeDisplayValue(TreeElement element)
        {
            var innerObject = element.InnerObject;
            switch (innerObject)
            {
                case IConceptAppointer conceptAppointer:
                    element.SubscribeDisplayValue(new MemberProxy(conceptAppointer, "Name"));
                    break;
                case IAppointedConcept appointedConcept:
                    element.SubscribeDisplayValue(new MemberProxy(appointedConcept, "Concept"));
                    break;
                default:
                    base.SubscribeDisplayValue(element);
                    break;
            }
        }
    }
}
