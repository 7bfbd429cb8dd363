/*
 * Client-side object for a permission. Each property getter hands its backing field by reference
 * to RequestData, together with metadata descriptors, and each setter goes through SendData, so
 * the private fields hold the values the object works with. The SetValue and GetValue overrides
 * let the base class write and read those same fields by a byte index. The index is matched
 * against the same descriptor pairs the properties use, and the base class always gets the first
 * chance to claim it. A false result from either override means the index belongs to none of the
 * fields listed here.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class Permission : ApiObject, IPermission
    {
        private string _name;
        private RtfString _description;
        private string _code;
        private ManagedApiCollection _permissionItems;
        /// <summary>
        /// Has only a getter; it can be filled through SetValue, but GetValue never hands it back.
        /// </summary>
        private bool _currentUserHasPermission;
        private Guid _id;
        
        public Permission(ApiObjectMeta apiObjectMeta, Int32 objectId) : 
            base(apiObjectMeta, objectId)
        {        
            // Built once, bound to this object and the description descriptor, so the Description
            // getter returns this same RtfString instance on every call.
            this._description = new RtfString(this, Meta.Permission, Meta.IntfAbleToHaveDescription.Description);
        }

        #region IPermission implementation

        #region Properties

        /// <summary>
        /// Имя.
        /// </summary>
        public String Name
        {
            // The name descriptor comes from the shared changeable-name interface and is qualified
            // by Meta.Permission, the same pair that SetValue and GetValue match on.
            get { return RequestData(Meta.Permission, Meta.IntfAbleToHaveChangeableName.Name, ref this._name); }
            set { SendData(Meta.Permission, Meta.IntfAbleToHaveChangeableName.Name, ref this._name, value); }
        }
        
        /// <summary>
        /// Описание.
        /// </summary>
        public IRtfString Description
        {
            get
            {
                // The return value of RequestData is discarded here: the reference to InnerValue
                // is what gets filled, and the wrapper object is returned instead.
                RequestData(Meta.Permission, Meta.IntfAbleToHaveDescription.Description, ref this._description.InnerValue);
                return this._description;
            }
        }
        
        /// <summary>
        /// Каталожный номер.
        /// </summary>
        public String Code
        {
            get { return RequestData(Meta.Permission, Meta.IntfCodeableApiObject.Code, ref this._code); }
            set { SendData(Meta.Permission, Meta.IntfCodeableApiObject.Code, ref this._code, value); }
        }
        
        /// <summary>
        /// Элементы разрешения.
        /// </summary>
        public IApiReadOnlyCollection<IPermissionItem> PermissionItems
        {
            // The collection field is passed by reference so the helper can read and set it;
            // SetValue and GetValue never touch this field.
            get { return EnsureManagedCollection<IPermissionItem>(Meta.Permission.PermissionItems, ref this._permissionItems); }
        }
        
        /// <summary>
        /// Признак того, что текущему пользователю назначено данное разрешение.
        /// </summary>
        public Boolean CurrentUserHasPermission
        {
            // Uses a single descriptor declared on Meta.Permission itself rather than an interface
            // descriptor paired with it; there is no setter.
            get { return RequestData(Meta.Permission.CurrentUserHasPermission, ref this._currentUserHasPermission); }
        }
        
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public Guid Id
        {
            get { return RequestData(Meta.Permission, Meta.IntfAbleToHaveId.Id, ref this._id); }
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
        #endregion 
        #endregion

        #region ApiObject overrides

        protected override bool SetValue(Byte index, Object value)
        {
            // If the base class claims the index, none of this class's fields are changed.
            if (base.SetValue(index, value))
                return true;
			
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Permission, index))
            {
                // Casting a null value gives a null name; a value of another type throws
                // InvalidCastException.
                this._name = (String) value;
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Permission, index))
            {
                this._description.InnerValue = (String) value;
                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.Permission, index))
            {
                this._code = (String) value;
                return true;
            }

			if (Meta.Permission.CurrentUserHasPermission.Match(index))
            {
                // Unboxing to Boolean throws when the value is null or is not a Boolean.
                this._currentUserHasPermission = (Boolean) value;
                return true;
            }

			if (Meta.IntfAbleToHaveId.Id.Match(Meta.Permission, index))
            {
                this._id = (Guid) value;
                return true;
            }
            
            // False tells the caller that no field here matches the index.
            return false;
        }

        protected override bool GetValue(Byte index, out Object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Permission, index))
            {
                value = this._name;
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Permission, index))
            {
                value = this._description.InnerValue;
                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.Permission, index))
            {
                value = this._code;
                return true;
            }

            // Only the name, description and code are answered here, so indices for
            // CurrentUserHasPermission and Id return false unless the base class handles them.
            return false;
        }
    
        #endregion
    }
}
