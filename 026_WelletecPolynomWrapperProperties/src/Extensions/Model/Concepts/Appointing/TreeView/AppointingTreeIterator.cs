/*
 * Supplies the appointing tree's children: for an appointer, first the concept collection chosen
 * by the tree's Options, then its sub-appointers sorted by name. Objects that are not appointers
 * get no children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.TreeView
{
    internal class AppointingTreeIterator : TreeIterator
    {
        private readonly AppointingTree _tree;

        public AppointingTreeIterator(AppointingTree tree)
        {
            _tree = tree;
        }

        public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
        {
            // The switch must match AppointingTree.SubscribeChildren, so that enumerated children
            // and change subscriptions cover the same collection.
            if (innerObject is IConceptAppointer conceptAppointer)
            {
                switch (_tree.Options)
                {
                    case AppointingTreeViewOptions.Native:
                        children.AddRange(conceptAppointer.AppointedConcepts);
                        break;
                    case AppointingTreeViewOptions.AllNative:
                        children.AddRange(conceptAppointer.AllAppointedConcepts);
                        break;
                    case AppointingTreeViewOptions.Overlapped:
                        children.AddRange(conceptAppointer.OverlappedAppointedConceptData);
                        break;
                    case AppointingTreeViewOptions.Effective:
                        children.AddRange(conceptAppointer.EffectiveAppointedConcepts);
                        break;
                    default:
                        break;
                }

                // Only sub-appointers implementing IAbleToHaveName are kept; others are silently
                // dropped. OrderBy is stable, so appointers with equal names keep their original
                // order.
                children.AddRange((IEnumerable<IIdentificable>)conceptAppointer
                    .SubAppointers
                    .OfType<IAbleToHaveName>()
                    .OrderBy(item => item.Name));
            }
        }

        public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
        {
            throw new NotImplementedException();
        }
    }
}
