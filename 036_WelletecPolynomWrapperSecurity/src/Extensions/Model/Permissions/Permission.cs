/*
 * Represents one permission: its name, code, RTF description, default value and a per-role grant
 * list. PermissionItems is a calculated collection holding one item for the default followed by
 * one item per role sorted by name, rebuilt when the role collection or any role publishes.
 * CurrentUserHasPermission is a calculated flag that checks those items against the current user's
 * roles and is re-derived when the user's administrator flag, roles or the items change.
 * CreatedNewRole seeds a new role's grant from DefaultValue.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions
{
    public class Permission : ModelObject, IPermission, IAwaiterOfRoleCreationEvent
    {
        private readonly ISecurityModelRegistry _registry;
        private readonly IRtfTools _rtfTools;
        /// <summary>
        /// Held through a WeakReference, so the collection member may be collected when nothing
        /// else references it; EnsureCalculatedCollectionMember receives it by ref to fill or
        /// replace it.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IPermissionItem>> _permissionItemsMember;
        /// <summary>
        /// Created on first access and then kept by a strong reference, unlike the items member.
        /// </summary>
        private ICalculatedMember<bool> _currentUserHasPermissionMember;

        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        public Permission(IPermissionData data, ISecurityModelRegistry registry, ISubscriptionsManager subscriptionsManager, IRtfTools rtfTools)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _rtfTools = rtfTools;
        }

        private IUser CurrentUser => _registry.SecurityManager.CurrentUser;

        public new IPermissionData Data => (IPermissionData) base.Data;

        public string Name
        {
            get => Data.Name;
            set => Data.Name = value;
        }

        public string Code
        {
            get => Data.Code;
            set => Data.Code = value;
        }

        public string Description
        {
            get => Data.Description;
            // Converts through IRtfTools before storing, so the getter returns the RTF form rather
            // than the text that was assigned.
            set => Data.Description = _rtfTools.ToRtf(value);
        }

        public IModelCollection<IPermissionItem> PermissionItems => MembersFactory
            .EnsureCalculatedCollectionMember(
                ref _permissionItemsMember,
                this,
                DerivePermissionItems,
                SubscribePermissionItems,
                nameof(PermissionItems)).Collection;

        public bool DefaultValue
        {
            get => Data.DefaultValue;
            set => Data.DefaultValue = value;
        }

        private ICalculatedMember<bool> CurrentUserHasPermissionMember => _currentUserHasPermissionMember ??=
            MembersFactory.CreateCalculatedMember(
                this,
                DeriveCurrentUserHasPermission,
                nameof(CurrentUserHasPermission),
                SubscribeCurrentUserHasPermission);

        /// <summary>
        /// Имеет ли текущий пользователь право.
        /// </summary>
        public bool CurrentUserHasPermission => CurrentUserHasPermissionMember.Value;

        /// <summary>
        /// No current user or an administrator yields true. Otherwise any single role can grant: a
        /// role with an item uses its Value, which reflects only an explicit grant record, and only
        /// a role missing from PermissionItems falls back to DefaultValue. Example: roles A and B,
        /// A has no item and DefaultValue is false, B's item is true, so the result is true; with
        /// B's item false as well the result is false. An empty role list gives false.
        /// </summary>
        private bool DeriveCurrentUserHasPermission()
        {
            if (CurrentUser == null || CurrentUser.IsAdministrator)
                return true;

            foreach (var currentUserRole in CurrentUser.AllRoles)
            {
                var permissionItem = GetPermissionItemByRole(currentUserRole);
                if (permissionItem is null)
                {
                    if (DefaultValue)
                        return true;

                    continue;
                }

                if (permissionItem.Value)
                    return true;
            }

            return false;
        }

        IAwaiterOfRoleCreationEventData IAwaiterOfRoleCreationEvent.Data => Data;

        /// <summary>
        /// Sets the new role's item to DefaultValue, which creates the grant record when true and
        /// deletes any record when false. The role must already appear in PermissionItems, or the
        /// lookup yields null.
        /// </summary>
        public void CreatedNewRole(IRole role)
        {
            var permissionItem = GetPermissionItemByRole(role);
            permissionItem.Value = DefaultValue;
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case nameof(Name):
                    OnPropertyChanged(nameof(Name));
                    break;
                case nameof(Code):
                    OnPropertyChanged(nameof(Code));
                    break;
                case nameof(Description):
                    OnPropertyChanged(nameof(Description));
                    break;
                case nameof(DefaultValue):
                    OnPropertyChanged(nameof(DefaultValue));
                    break;
            }
        }

        /// <summary>
        /// Compares with static Equals, so a null role matches the default item whose Role is null.
        /// </summary>
        private IPermissionItem GetPermissionItemByRole(IRole role)
        {
            return PermissionItems.FirstOrDefault(item => Equals(item.Role, role));
        }

        /// <summary>
        /// Сборщик отображаемых настроек по разрешениям.
        /// </summary>
        private IEnumerable<IPermissionItem> DerivePermissionItems()
        {
            // Yields the default item (null role) first, then one item per role ordered by Name;
            // as an iterator it reads and sorts roles only when enumerated.
            var roles = _registry.AllRoles;

            yield return _registry.ModelObjectsFactory.CreatePermissionItem(this, null);

            var sortedRoles = roles.OrderBy(role => role.Name);

            foreach (var role in sortedRoles)
            {
                yield return _registry.ModelObjectsFactory.CreatePermissionItem(this, role);
            }
        }

        /// <summary>
        /// Subscribes to the role collection for additions and removals and to each role, so a
        /// change on any role, such as its Name used for sorting, can trigger a rebuild.
        /// </summary>
        private IList<IPublisher> SubscribePermissionItems()
        {
            var publishers = new List<IPublisher>();

            var roles = _registry.AllRoles;
            publishers.Add(roles);
            publishers.AddRange(roles);

            return publishers;
        }

        /// <summary>
        /// With no current user nothing is subscribed, matching the derive method, which then
        /// returns true without reading anything. Otherwise it watches the IsAdministrator value,
        /// the user's role collection, the item collection and each item, since each one feeds the
        /// derived result.
        /// </summary>
        private IList<IPublisher> SubscribeCurrentUserHasPermission()
        {
            var publishers = new List<IPublisher>();

            if (CurrentUser != null)
            {
                publishers.Add(new MemberProxy(CurrentUser, nameof(CurrentUser.IsAdministrator), SubscriptionMode.SubscribeValue));
                publishers.Add(CurrentUser.AllRoles);
                publishers.Add(PermissionItems);
                publishers.AddRange(PermissionItems);
            }

            return publishers;
        }

        /// <summary>
        /// Returns the registry's full permission list.
        /// </summary>
        public IEnumerable<ICodeableApiObject> Siblings => _registry.AllPermissions;

        /// <summary>
        /// After the base signs derived members, this forces creation of the lazily built
        /// current-user member and subscribes its value.
        /// </summary>
        public override void SignAllDerived()
        {
            base.SignAllDerived();
            CurrentUserHasPermissionMember.SubscribeValue();
        }

        public Guid Id
        {
            get => Data.Id;
            set => Data.Id = value;
        }
    }
}
