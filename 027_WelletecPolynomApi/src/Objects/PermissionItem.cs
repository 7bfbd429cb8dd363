/*
 * Client-side object for one permission item, which links a role and a permission through a
 * Boolean flag. The getters read through RequestData, Value is written through SendData, and the
 * SetValue and GetValue overrides move the fields by byte index after the base class has had its
 * turn.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class PermissionItem : ApiObject, IPermissionItem
    {
        private Boolean _value;
        private IRole _role;
        private IPermission _permission;
        
        public PermissionItem(ApiObjectMeta apiObjectMeta, Int32 objectId) : 
            base(apiObjectMeta, objectId)
        {        
        }

        #region IPermissionItem implementation

        #region Properties

        /// <summary>
        /// Признак того, что разрешение назначено.
        /// </summary>
        public Boolean Value
        {
            get { return RequestData(Meta.PermissionItem.Value, ref this._value); }
            // Value is the only member of this class that can be written.
            set { SendData(Meta.PermissionItem.Value, ref this._value, value); }
        }
        
        /// <summary>
        /// Роль.
        /// </summary>
        public IRole Role
        {
            // Role and Permission have getters only; they change only when SetValue stores them.
            get { return RequestData(Meta.PermissionItem.Role, ref this._role); }
        }
        
        /// <summary>
        /// Разрешение.
        /// </summary>
        public IPermission Permission
        {
            get { return RequestData(Meta.PermissionItem.Permission, ref this._permission); }
        }
        #endregion 
        #endregion

        #region ApiObject overrides

        protected override bool SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
                return true;

			if (Meta.PermissionItem.Value.Match(index))
            {
                this._value = (Boolean) value;
                return true;
            }

			if (Meta.PermissionItem.Role.Match(index))
            {
                // A null value stays null; an object that does not implement IRole throws
                // InvalidCastException.
                this._role = (IRole) value;
                return true;
            }

			if (Meta.PermissionItem.Permission.Match(index))
            {
                this._permission = (IPermission) value;
                return true;
            }
            
            return false;
        }

        protected override bool GetValue(Byte index, out Object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.PermissionItem.Value.Match(index))
            {
                value = this._value;
                return true;
            }

            // GetValue answers only for Value, so indices for Role and Permission return false
            // unless the base class handles them.
            return false;
        }
    
        #endregion
    }
}
