/*
 * Exposes one user's restricted-list settings as a model object. Two flags pass straight through
 * to the stored data, while the per-list options and the "any enabled" flag are calculated members
 * kept current by subscriptions. The per-list options are built from every restricted list in the
 * package registry, filtered by the user's administrator status and roles, sorted by name and
 * wrapped through the model factory. The "any enabled" flag is derived from that collection, so it
 * depends on the collection and on each item's IsEnabled member. Changes to the two stored flags
 * are relayed as property-change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    public class RestrictedListUserOptions : ModelObject, IRestrictedListUserOptions
    {
        /// <summary>
        /// Supplies the restricted-list package, the common members factory and the model factory;
        /// the base constructor receives only its security part.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        private IMembersFactory MembersFactory
        {
            get { return _registry.CommonModelRegistry.MembersFactory; }
        }

        public RestrictedListUserOptions(IRestrictedListUserOptionsData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry.SecurityModelRegistry)
        {
            _registry = registry;
        }

        #region Properties

        public bool IsSuitableForAllRestrictedLists
        {
            get { return Data.IsSuitableForAllRestrictedLists; }
            set
            {
                Data.IsSuitableForAllRestrictedLists = value;
            }
        }

        public bool IsWithoutAllRestrictedLists
        {
            get { return Data.IsWithoutAllRestrictedLists; }
            set
            {
                Data.IsWithoutAllRestrictedLists = value;
            }
        }

        public bool IsThereAnyEnabledRestrictedList
        {
            // The calculated member is created on first read and cached in a field, and later
            // reads return its current Value. The result is true when at least one per-list item
            // is enabled, and false for an empty collection.
            get { return (_isThereAnyEnabledRestrictedListMember ?? (_isThereAnyEnabledRestrictedListMember = MembersFactory.CreateCalculatedMember(this, DeriveIsThereAnyEnabledRestrictedList, nameof(IsThereAnyEnabledRestrictedList), SubscribeIsThereAnyEnabledRestrictedList))).Value; }
        }

        private IList<IPublisher> SubscribeIsThereAnyEnabledRestrictedList()
        {
            // The collection itself is a publisher, so adding or removing items is noticed, not
            // only IsEnabled changes on the items present when this list was built.
            var publishers = new List<IPublisher> { UserOptionsForRestrictedLists };
            foreach (var userOptionsForRestrictedList in UserOptionsForRestrictedLists)
            {
                publishers.Add(new MemberProxy(userOptionsForRestrictedList, nameof(userOptionsForRestrictedList.IsEnabled)));
            }
            return publishers;
        }

        private bool DeriveIsThereAnyEnabledRestrictedList()
        {
            return UserOptionsForRestrictedLists.Any(x => x.IsEnabled);
        }


        public IModelCollection<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists
        {
            // The member field is a weak reference passed by ref, so the factory can create the
            // member and store it when the field holds none.
            get { return MembersFactory.EnsureCalculatedCollectionMember(ref _userOptionsForRestrictedListsMember, this, DeriveUserOptionsForRestrictedLists, SubscribeUserOptionsForRestrictedLists, nameof(UserOptionsForRestrictedLists)).Collection; }
        }

        private IEnumerable<IUserOptionsForRestrictedList> DeriveUserOptionsForRestrictedLists()
        {
            // A set is used because a non-administrator with several matching roles reaches the
            // same list once per role. Example: roles r1 and r2 both have entries in list A, so A
            // is added twice but kept once, and list C with no entry for either role is left out.
            var tmp = new HashSet<IRestrictedList> { };
            foreach (IRestrictedList restrictedList in _registry.RestrictedListPackageRegistry.AllRestrictedLists)
            {
                if (User.IsAdministrator)
                {
                    tmp.Add(restrictedList);
                }
                else
                {
                    foreach (var role in User.AllRoles)
                    {
                        // A non-null result from GetRoleRoles counts as this role having an entry
                        // in the list.
                        if (restrictedList.Data.GetRoleRoles(role.Data) != null)
                        {
                            tmp.Add(restrictedList);
                        }
                    }
                }
            }
            // Sorting by name gives a stable order. Because the method is an iterator, each
            // per-list item is built through the factory, with this object passed in, only as the
            // sequence is read.
            var sorted = tmp.OrderBy(x => x.Name);
            foreach (IRestrictedList restrictedList in sorted)
            {
                yield return _registry.ModelObjectsFactory.CreateUserOptionsForRestrictedList(restrictedList, this);
            }
        }

        private IList<IPublisher> SubscribeUserOptionsForRestrictedLists()
        {
            // The list is recomputed when the user's roles change, when lists are added or
            // removed, when any list is renamed (which changes the order), or when any list's role
            // data changes (which changes which lists qualify).
            var publishers = new List<IPublisher> { User.AllRoles };
            var restrictedListCollection = _registry.RestrictedListPackageRegistry.AllRestrictedLists;
            publishers.Add(restrictedListCollection);
            publishers.AddRange(restrictedListCollection.Select(restrictedList => new MemberProxy(restrictedList, nameof(restrictedList.Name))));
            publishers.AddRange(restrictedListCollection.Select(restrictedList => restrictedList.Data.RestrictedListRoleData));
            return publishers;
        }

        public IUser User
        {
            get
            {
                return UserOptions.User;
            }
        }

        public IUserOptions UserOptions
        {
            get
            {
                // A new wrapper is requested from the security factory on every read, and User is
                // reached through it.
                return _registry.SecurityModelRegistry.ModelObjectsFactory.CreateUserOptions(Data.UserOptions);
            }
        }

        public IRestrictedListUserOptionsData Data
        {
            get { return (IRestrictedListUserOptionsData)base.Data; }
        }

        #endregion

        #region MethodsServices

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            // Only the two stored flags are relayed here; any other member name reaches the base
            // handler alone.
            switch (memberName)
            {
                case nameof(IRestrictedListUserOptionsData.IsSuitableForAllRestrictedLists):
                    OnPropertyChanged(nameof(IsSuitableForAllRestrictedLists));
                    break;
                case nameof(IRestrictedListUserOptionsData.IsWithoutAllRestrictedLists):
                    OnPropertyChanged(nameof(IsWithoutAllRestrictedLists));
                    break;
            }
        }

        #endregion

        #region Services

        private WeakReference<ICalculatedCollectionMember<IUserOptionsForRestrictedList>> _userOptionsForRestrictedListsMember;
        private ICalculatedMember<bool> _isThereAnyEnabledRestrictedListMember;
        #endregion
    }
}
