/*
 * Creates, finds and queries restricted lists. A new list is stored as a persistent
 * RestrictedListData object with its name and code, then wrapped by the package factory. Lookups
 * go by identifier through the base registry, or by code over the collection of all list data
 * instances. Two search helpers work on the RestrictedListGroupPropertyOwnerData link records that
 * tie lists to group property owners. One returns an unexecuted query for the owners, and the
 * other returns a count.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists
{
    public sealed class RestrictedListPackageRegistry : ModelRegistry, IRestrictedListPackageRegistry
    {
        private readonly IMembersFactory _membersFactory;
        private WeakReference<IStoredCollectionMember<IRestrictedList>> _allRestrictedListsCollectionMember;

        public RestrictedListPackageRegistry(IRestrictedListPackageFactory factory,
            ICoreObjectManager objectManager,
            ICommonModelRegistry commonModelRegistry) : base(factory, objectManager)
        {
            // The members factory is taken from the common registry rather than injected directly.
            _membersFactory = commonModelRegistry.MembersFactory;
            ModelObjectsFactory = factory;
        }

        public IRestrictedListPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// The collection is built over every IRestrictedListData instance the object manager knows
        /// and is cached through the weak-reference field.
        /// </summary>
        public IModelCollection<IRestrictedList> AllRestrictedLists =>
            _membersFactory.EnsureStoredCollectionMember(ref _allRestrictedListsCollectionMember, _objectManager.AllInstances<IRestrictedListData>(), this, nameof(AllRestrictedLists)).Collection;

        public IRestrictedList CreateRestrictedList(string name, string code)
        {
            // The keys are property names of the data class, so the object manager can set Name
            // and Code as the object is created.
            var dictionary = new Dictionary<string, object>
            {
                { nameof(RestrictedListData.Name), name },
                { nameof(RestrictedListData.Code), code }
            };
            var restrictedListData = _objectManager.Create<RestrictedListData>(CoreObjectStorageType.Persistent, dictionary);
            return ModelObjectsFactory.CreateRestrictedListData(restrictedListData);
        }

        /// <summary>
        /// The cast throws if the identifier resolves to an object that is not a restricted list.
        /// </summary>
        public IRestrictedList GetRestrictedList(CoreObjectIdentifier id)
        {
            return (IRestrictedList)GetObject(id);
        }

        /// <summary>
        /// This is a linear scan with case-sensitive ordinal string equality. If several lists
        /// share a code, the first in collection order wins; if none match, the result is null.
        /// </summary>
        public IRestrictedList GetRestrictedListByCode(string code)
        {
            return AllRestrictedLists.FirstOrDefault(item => item.Code == code);
        }

        /// <summary>
        /// Searches group property owners joined to link records through the links'
        /// GroupPropertyOwners member against the owner classifier's "Identifier". It keeps only
        /// links whose RestrictedLists equals this list's identifier. The query is returned
        /// unexecuted.
        /// </summary>
        public ISearchQuery GetGroupPropertyOwnersInRestrictedListQuery(IRestrictedList restrictedList)
        {

            return _objectManager
            .CreateSearchQuery(IGroupPropertyOwnerDataProxy.RunTimeInterface())
            .Join(typeof(RestrictedListGroupPropertyOwnerData))
            .On(nameof(RestrictedListGroupPropertyOwnerData.GroupPropertyOwners), IGroupPropertyOwnerDataProxy.RunTimeInterface().ClassifierType, "Identifier")        
            .Where(typeof(RestrictedListGroupPropertyOwnerData), nameof(RestrictedListGroupPropertyOwnerData.RestrictedLists), Welletec.Polynom.Engine.Common.Search.ComparisonMethod.Equal, restrictedList.Identifier);
        }

        /// <summary>
        /// Counts link records for the list directly, without the owner join used above, so it
        /// reports link rows rather than resolved owners.
        /// </summary>
        public int GetCount(IRestrictedList restrictedList)
        {
            return _objectManager
                .CreateSearchQuery(typeof(RestrictedListGroupPropertyOwnerData))
                .Where(typeof(RestrictedListGroupPropertyOwnerData), nameof(RestrictedListGroupPropertyOwnerData.RestrictedLists), Welletec.Polynom.Engine.Common.Search.ComparisonMethod.Equal, restrictedList.Identifier)
                .Count();
        }
    }
}
