/*
 * Exposes the object's Name and sets it to a fixed resource string when creation completes. It
 * also provides a calculated collection of all standard references sorted by name. The collection
 * member is created lazily through the members factory and held through a weak reference. It
 * recalculates from the registry's reference collection and is subscribed both to that collection
 * and to each reference's Name. Adding, removing or renaming a reference therefore makes it
 * re-sort.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public partial class AllStandardReferences : IOwnerScope, IAbleToHaveName, IInNeedToCompleteCreate
    {
        #region *** Properties ***
        public string Name => Data.Name;
        #endregion

        #region  *** Methods  ***
        //OwnerScope
        IOwnerScopeData IOwnerScope.Data => Data;
        /// <summary>
        /// The weak-reference field is passed by ref, so the factory can store the member there and
        /// reuse it while it is still alive.
        /// </summary>
        public IModelCollection<IReference> AllStandardReferencesOrderedCollection => _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _allStandardReferencesOrderedCollectionMember, this, DeriveAllStandardReferencesOrderedCollection, SubscribeAllStandardReferencesOrderedCollection, nameof(AllStandardReferencesOrderedCollection)).Collection;


        #endregion  

        #region *** Ordered collection ***
        private IEnumerable<IReference> DeriveAllStandardReferencesOrderedCollection()
        {
            // Sorted with the default string comparer; OrderBy is stable, so references with equal
            // names keep their registry order.
            return _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection.OrderBy(reference => reference.Name);
        }

        private IList<IPublisher> SubscribeAllStandardReferencesOrderedCollection()
        {
            var collection = _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection;

            var publishers = new List<IPublisher> { collection };

            // The collection itself is the first publisher, covering additions and removals; one
            // Name proxy per reference existing at this call makes a rename trigger re-sorting.
            publishers.AddRange(collection.Select(reference => new MemberProxy(reference, nameof(IReference.Name))));

            return publishers;            
        }



        /// <summary>
        /// Sets the display name from the string resources once creation is finished; Name then
        /// reads it back from Data.
        /// </summary>
        public void CompleteCreate()
        {
            Data.Name = StringResources.StandartReferenceAll;
        }
        #endregion
    }
}
