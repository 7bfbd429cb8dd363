/*
 * Client-side proxy for a role as a security subject: its changeable name, its member users and
 * positions, and server calls that add or remove them or delete the role. The name is read and
 * written through RequestData and SendData, using the changeable-name interface member resolved
 * against the Role metadata. The three collections are built lazily into their own fields.
 * Membership changes go straight to ProxyClient.Execute with this object and the method metadata,
 * and no local collection is edited in this class.
 */
using Welletec.Polynom.Api.Collections;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class Role : SecurityAccessSubject, IRole, IAbleToHaveChangeableName, IAbleToHaveName
    {
        private string _name;
        private ManagedApiCollection _users;
        private ManagedApiCollection _allUsers;
        private ManagedApiCollection _positions;

        public Role(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public string Name
        {
            get
            {
                // The name comes from the changeable-name interface metadata, not from Role's own
                // members, so it is paired with Meta.Role to identify the slot.
                return RequestData(Meta.Meta.Role, Meta.Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            }
            set
            {
                SendData(Meta.Meta.Role, Meta.Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
            }
        }

        public IApiReadOnlyCollection<IUser> Users
        {
            get
            {
                return EnsureManagedCollection<IUser>(Meta.Meta.Role.Users, ref _users);
            }
        }

        public IApiReadOnlyCollection<IUser> AllUsers
        {
            get
            {
                // AllUsers has its own field and its own metadata member, separate from Users, so
                // the two collections are never one instance.
                return EnsureManagedCollection<IUser>(Meta.Meta.Role.AllUsers, ref _allUsers);
            }
        }

        public IApiReadOnlyCollection<IPosition> Positions
        {
            get
            {
                return EnsureManagedCollection<IPosition>(Meta.Meta.Role.Positions, ref _positions);
            }
        }

        public void AddPosition(IPosition position)
        {
            ProxyClient.Execute<IRole>(this, Meta.Meta.Role.AddPositionByPosition, position);
        }

        public bool RemovePosition(IPosition position)
        {
            // Returns the bool produced by the server call for RemovePositionByPosition; this
            // class does not check membership itself.
            return ProxyClient.Execute<bool, IRole>(this, Meta.Meta.Role.RemovePositionByPosition, position);
        }

        public void Delete()
        {
            DeleteThis();
        }

        public void AddUser(IUser user)
        {
            ProxyClient.Execute<IRole>(this, Meta.Meta.Role.AddUserByUser, user);
        }

        public bool RemoveUser(IUser user)
        {
            // Like RemovePosition, the result is whatever the server call returns.
            return ProxyClient.Execute<bool, IRole>(this, Meta.Meta.Role.RemoveUserByUser, user);
        }

        /// <summary>
        /// SecurityAccessSubject and its bases get the index first, so Id, Code and the other
        /// inherited members are taken there. Only the name is handled at this level.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.Role, index))
            {
                _name = (string) value;
                return true;
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.Role, index))
            {
                value = _name;
                return true;
            }

            return false;
        }
    }
}
