/*
 * Client-side object for a position, built on SecurityElement. It holds a name, a department, an
 * id and collections of users and roles. Property getters read through RequestData, and the Name
 * setter writes through SendData. Moving the position and changing its membership go through
 * ProxyClient.Execute with this object, a method descriptor and one argument. The SetValue and
 * GetValue overrides let the base class set and read the cached fields by byte index, with the
 * base class always tried first.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class Position : SecurityElement, IPosition
    {
        private string _name;
        private IDepartment _department;
        /// <summary>
        /// Both collections are created and kept through EnsureManagedCollection; SetValue and
        /// GetValue never touch them.
        /// </summary>
        private ManagedApiCollection _users;
        private ManagedApiCollection _roles;
        private Guid _id;
        
        public Position(ApiObjectMeta apiObjectMeta, Int32 objectId) : 
            base(apiObjectMeta, objectId)
        {        
        }

        #region IPosition implementation

        #region Properties

        /// <summary>
        /// Имя.
        /// </summary>
        public String Name
        {
            get { return RequestData(Meta.Position, Meta.IntfAbleToHaveChangeableName.Name, ref this._name); }
            set { SendData(Meta.Position, Meta.IntfAbleToHaveChangeableName.Name, ref this._name, value); }
        }
        
        /// <summary>
        /// Отдел / организация.
        /// </summary>
        public IDepartment Department
        {
            // The department has no setter here; MoveTo is the operation that changes it.
            get { return RequestData(Meta.Position.Department, ref this._department); }
        }
        
        /// <summary>
        /// Пользователи.
        /// </summary>
        public IApiReadOnlyCollection<IUser> Users
        {
            get { return EnsureManagedCollection<IUser>(Meta.Position.Users, ref this._users); }
        }
        
        /// <summary>
        /// Роли.
        /// </summary>
        public IApiReadOnlyCollection<IRole> Roles
        {
            get { return EnsureManagedCollection<IRole>(Meta.Position.Roles, ref this._roles); }
        }
        
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public Guid Id
        {
            get { return RequestData(Meta.Position, Meta.IntfAbleToHaveId.Id, ref this._id); }
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Удалить.
        /// </summary>
        public void Delete()
        {
			DeleteThis();
        }

        /// <summary>
        /// Переместить.
        /// </summary>
        /// <param name="destinationDepartment">Родительский объект.</param>
        public void MoveTo(IDepartment destinationDepartment)
        {
            // The Execute overload with one type argument returns nothing; the overload with
            // Boolean as an extra type argument is used where a method reports a result.
            ProxyClient.Execute<IPosition>(this, Meta.Position.MoveToByDestinationDepartment, destinationDepartment);
        }

        /// <summary>
        /// Добавить пользователя.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        public void AddUser(IUser user)
        {
            ProxyClient.Execute<IPosition>(this, Meta.Position.AddUserByUser, user);
        }

        /// <summary>
        /// Исключить участника.
        /// </summary>
        /// <param name="user">Участник.</param>
        public Boolean RemoveUser(IUser user)
        {
            // The Boolean from Execute is returned unchanged.
            return ProxyClient.Execute<Boolean, IPosition>(this, Meta.Position.RemoveUserByUser, user);
        }

        /// <summary>
        /// Добавить роль.
        /// </summary>
        /// <param name="role">Роль.</param>
        public void AddRole(IRole role)
        {
            // Follows the same pattern as AddUser, but with the role descriptor.
            ProxyClient.Execute<IPosition>(this, Meta.Position.AddRoleByRole, role);
        }

        /// <summary>
        /// Исключить роль.
        /// </summary>
        /// <param name="role">Роль.</param>
        public Boolean RemoveRole(IRole role)
        {
            return ProxyClient.Execute<Boolean, IPosition>(this, Meta.Position.RemoveRoleByRole, role);
        }

        /// <summary>
        /// Возвращает признак того, что текущему пользователю разрешено перемещать должность в указанный отдел.
        /// </summary>
        /// <param name="destinationDepartment">Родительский объект.</param>
        public Boolean CanMoveTo(IDepartment destinationDepartment)
        {
            // Passes the same kind of argument as MoveTo but uses the CanMoveTo descriptor, and
            // returns that call's Boolean result.
            return ProxyClient.Execute<Boolean, IPosition>(this, Meta.Position.CanMoveToByDestinationDepartment, destinationDepartment);
        }
        #endregion 
        #endregion

        #region ApiObject overrides

        protected override bool SetValue(Byte index, Object value)
        {
            // When the base class claims the index, this class leaves its fields unchanged.
            if (base.SetValue(index, value))
                return true;
			
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Position, index))
            {
                this._name = (String) value;
                return true;
            }

			if (Meta.Position.Department.Match(index))
            {
                // A null value stays null; an object that does not implement IDepartment throws
                // InvalidCastException.
                this._department = (IDepartment) value;
                return true;
            }

			if (Meta.IntfAbleToHaveId.Id.Match(Meta.Position, index))
            {
                // Unboxing to Guid throws when the value is null or is not a Guid.
                this._id = (Guid) value;
                return true;
            }
            
            // False means no field here matches the index.
            return false;
        }

        protected override bool GetValue(Byte index, out Object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Position, index))
            {
                value = this._name;
                return true;
            }

            // GetValue answers only for the name, so indices for Department and Id return false
            // unless the base class handles them.
            return false;
        }
    
        #endregion
    }
}
