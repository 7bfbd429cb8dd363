/*
 * Defines the object that stands for all standard references together and acts as the root of
 * their structure tree. The constructor stores the registry and asks its factories for the scope,
 * location and structure behaviors that the partial parts delegate to. The direct children are the
 * registry's standard references in registry order. The full set of descendants is gathered from
 * the name-ordered collection, with each reference contributing its own descendants. Both child
 * collections are calculated members created lazily through the members factory, and each has a
 * publisher list that decides when it recalculates.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public partial class AllStandardReferences : ModelObject, IAllStandardReferences, IStructureItem
    {
        #region *** Fields ***
        /// <summary>
        /// The behaviors are created once in the constructor, each given this object, and the other
        /// partial parts forward scope, location and parent-chain work to them.
        /// </summary>
        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

        private readonly IStructureItemBehavior _structureItemBehavior;

        /// <summary>
        /// The calculated members are held weakly and passed by ref to the members factory, which
        /// creates them on first access and can reuse them afterwards.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IStructureItem>> _childStructureItemsMember;
        private WeakReference<ICalculatedCollectionMember<IStructureItem>> _allChildStructureItemsMember;
        private WeakReference<ICalculatedCollectionMember<IReference>> _allStandardReferencesOrderedCollectionMember;

        private readonly IPropertiesModelRegistry _registry;
        #endregion

        #region *** Constructors ***

        /// <summary>
        /// The registry field is assigned first, because each behavior below is built through a
        /// factory reached from it.
        /// </summary>
        public AllStandardReferences(IAllStandardReferencesData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
            _structureItemBehavior = _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStructureItemBehavior(this);
        }
        #endregion

        #region *** Properties ***
        public static string LocationClassId => nameof(AllStandardReferencesData);
        public static Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass => AllStandardReferencesData.RunTimeClass();
        /// <summary>
        /// Narrows the base data to the data type the constructor was given.
        /// </summary>
        public IAllStandardReferencesData Data => (IAllStandardReferencesData)base.Data;

        IStructureItemData IStructureItem.Data => Data;

        /// <summary>
        /// Always null, since this object is the root of the structure tree; IsSubFor likewise
        /// answers false for every item.
        /// </summary>
        public IStructureItem ParentStructureItem => null;

        /// <summary>
        /// The direct children come from the unsorted registry collection, while
        /// AllChildStructureItems follows the name-ordered collection.
        /// </summary>
        public IModelCollection<IStructureItem> ChildStructureItems => _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _childStructureItemsMember, this, CalculateChildStructureItems, GetPublishersChildStructureItems, nameof(ChildStructureItems)).Collection;
        public IModelCollection<IStructureItem> AllChildStructureItems => _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _allChildStructureItemsMember, this, CalculateAllChildStructureItems, GetPublishersAllChildStructureItems, nameof(AllChildStructureItems)).Collection;
        public IModelCollection<IStructureItem> AllParentStructureItems => _structureItemBehavior.AllParentStructureItems;

        /// <summary>
        /// Concatenates the descendants of each reference in name order, without removing
        /// duplicates. For example, references B and A with descendants b1 and a1, a2 give a1, a2,
        /// b1.
        /// </summary>
        private IEnumerable<IStructureItem> CalculateAllChildStructureItems()
        {
            foreach (var aStandardReference in AllStandardReferencesOrderedCollection)
            {
                foreach (var item in aStandardReference.AllChildStructureItems)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Subscribes to the ordered collection and to the descendant collection of each reference
        /// present at this call, so a change in either triggers recalculation.
        /// </summary>
        private IList<IPublisher> GetPublishersAllChildStructureItems()
        {
            var publishers = new List<IPublisher>() { AllStandardReferencesOrderedCollection };

            publishers.AddRange(AllStandardReferencesOrderedCollection.Select(reference => reference.AllChildStructureItems));

            return publishers;
        }

        /// <summary>
        /// The children and their publisher both read the registry collection directly, so adding
        /// or removing a reference recalculates ChildStructureItems.
        /// </summary>
        private IEnumerable<IStructureItem> CalculateChildStructureItems()
        {
            return _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection;
        }
        private IList<IPublisher> GetPublishersChildStructureItems()
        {
            return new List<IPublisher> { _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection };
        }

        public bool IsSubFor(IStructureItem structureItem)
        {
            return false;
        }


        #endregion
    }
}
