/*
 * Wraps one user's additional options data, exposing two restricted-list flags and a derived
 * collection with one entry per restricted list that shares a role with the user.
 * DeriveUserOptionsForRestrictedLists builds that collection. It is handed to the members factory
 * together with the publishers from SubscribeUserOptionsForRestrictedLists, which tie it to the
 * user's roles, the set of restricted lists, each list's name and each list's role data. User and
 * UserOptions are resolved through the security registry from the stored user options data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    /// <summary> Элемент, содержащий дополнительные параметры пользовательских настроек</summary>
    public class PropertiesAdditionalUserOptions : ModelObject, IPropertiesAdditionalUserOptions
    {
        #region Fields
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Filled by the members factory through ref when UserOptionsForRestrictedLists is read. It
        /// is held weakly, so the calculated member can be garbage-collected and then ensured again
        /// on a later read.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IUserOptionsForRestrictedList>> _userOptionsForRestrictedListsMember;

        #endregion
        #region Properties
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        #endregion
        #region Constructors

        /// <summary> Конструктор</summary>
        /// <param name="data">Данные</param>
        /// <param name="subscriptionsManager">Менеджер подписок</param>
        /// <param name="registry"></param>
        public PropertiesAdditionalUserOptions(IPropertiesAdditionalUserOptionsData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        #endregion

        #region Methods

        /// <summary> Деривативное свойство</summary>
        /// <returns></returns>
        private IEnumerable<IUserOptionsForRestrictedList> DeriveUserOptionsForRestrictedLists()
        {
            // A set, so a list matched through several of the user's roles is kept once: list A
            // sharing roles R1 and R2 with the user is added twice but stored once.
            var res = new HashSet<Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.IRestrictedList>();

            //проходим по всем
            foreach (var restrictedList in _registry.RestrictedListPackageRegistry.AllRestrictedLists)
            {
                //проходимя по всем ролям пользователя
                foreach (var role in User.AllRoles)
                {
                    //ищем в списке роль пользователя
                    if (restrictedList.Data.GetRoleRoles(role.Data) != null)
                    {
                        res.Add(restrictedList);
                    }
                }
            }

            //сотрируем
            var orderRes = res.OrderBy(x => ((IAbleToHaveChangeableName) x).Name);
            // The collection is ordered by list name, and the cast requires every restricted list
            // to implement IAbleToHaveChangeableName. Entries are yielded lazily, each one a new
            // wrapper created by the factory with this object as its owner.
            foreach (var item in orderRes)
            {
                yield return _registry.ModelObjectsFactory.CreateUserOptionsForRestrictedList(item, this);
            }
        }

        /// <summary>
        /// Lists publishers for exactly the data the derivation reads. AddRange enumerates the
        /// Select projections at once, so the per-list Name and role-data publishers cover the
        /// lists present when this runs; the AllRestrictedLists collection is also included as a
        /// publisher of its own.
        /// </summary>
        private IList<IPublisher> SubscribeUserOptionsForRestrictedLists()
        {
            var res = new List<IPublisher>
                          {
                              User.AllRoles //Список ролей пользователя
                          };
            var restrictedLists = _registry.RestrictedListPackageRegistry.AllRestrictedLists; //Все ограниченные списки
            res.Add(restrictedLists);
            res.AddRange(restrictedLists.Select(restrictedList => new MemberProxy(restrictedList, "Name"))); //Название
            res.AddRange(restrictedLists.Select(restrictedList => restrictedList.Data.RestrictedListRoleData)); //Коллекция ролей для списка
            return res;
        }

        #endregion
        #region Overrides of ModelObject

        /// <summary>
        /// After the base handling, raises PropertyChanged for the two flag members; other names
        /// get only the base handling.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case "IsSuitableForAllRestrictedLists":
                    OnPropertyChanged("IsSuitableForAllRestrictedLists");
                    break;
                case "IsWithoutAllRestrictedLists":
                    OnPropertyChanged("IsWithoutAllRestrictedLists");
                    break;
                default:
                    break;
            }

        }

        #endregion

        #region Implementation of IAdditionalUserOptions

        /// <summary>
        /// The untyped IModelObject.Data returns the typed data object declared at the end of the
        /// class.
        /// </summary>
        ICoreObject IModelObject.Data => Data;

        #endregion

        #region Implementation of IPropertiesAdditionalUserOptions

        public bool IsSuitableForAllRestrictedLists
        {
            get => Data.IsSuitableForAllRestrictedLists;
            set => Data.IsSuitableForAllRestrictedLists = value;
        }

        public bool IsWithoutAllRestrictedLists
        {
            get => Data.IsWithoutAllRestrictedLists;
            set => Data.IsWithoutAllRestrictedLists = value;
        }

        public IModelCollection<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists => MembersFactory.EnsureCalculatedCollectionMember(ref _userOptionsForRestrictedListsMember, this, DeriveUserOptionsForRestrictedLists, SubscribeUserOptionsForRestrictedLists).Collection;

        /// <summary> пользователь</summary>
        public IUser User => UserOptions.User;

        /// <summary> пользовательских настройки</summary>
        public Polynom.Wrapper.Security.Extensions.Model.IUserOptions UserOptions => _registry.SecurityModelRegistry.ModelObjectsFactory.CreateUserOptions(Data.UserOptions);

        #endregion

        #region Overrides of ModelObject

        /// <summary>
        /// Typed view of the data passed to the constructor, which is declared as
        /// IPropertiesAdditionalUserOptionsData; it hides the base Data.
        /// </summary>
        public new IPropertiesAdditionalUserOptionsData Data => (IPropertiesAdditionalUserOptionsData)base.Data;

        #endregion
    }
}
