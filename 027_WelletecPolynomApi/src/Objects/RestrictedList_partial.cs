/*
 * Client-side proxies for a restricted list and for the item that links a group property owner to
 * a restricted list. Both follow the same pattern: SetValue stores pushed values in private fields
 * by metadata index, GetValue returns some of them back, and properties read through RequestData
 * and write through SendData. Deletion and owner changes are sent to ProxyClient as remote calls,
 * and the role items and owners are exposed through EnsureManagedCollection.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Objects
{
    internal sealed class RestrictedList : ApiObject, IRestrictedList
    {
        #region Members

        private string _name;
        /// <summary>
        /// Created once in the constructor; Description refreshes its InnerValue and then always
        /// returns this same instance.
        /// </summary>
        private RtfString _description;
        private string _code;
        private bool _isMandatory;
        private IReadOnlyList<IStatisticItem> _statistic;
        private ManagedApiCollection _restrictedListRoleItems;
        private ManagedApiCollection _owners;
        #endregion

        #region Ctor

        public RestrictedList(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
            _description = new RtfString(this, Meta.RestrictedList, Meta.IntfAbleToHaveDescription.Description);
        }

        #endregion

        /// <summary>
        /// Name and description are interface entries matched with Meta.RestrictedList, and code is
        /// matched the same way through the codeable interface. IsMandatory is type-specific and
        /// matched by index alone. Unboxing a null value into _isMandatory throws.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
			if (base.SetValue(index, value))
				return true;

			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.RestrictedList, index)) 
	        { 
				_name = (String)value; 
				return true;
	        } 

			if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.RestrictedList, index)) 
	        { 
                _description.InnerValue = (String)value;
				return true;
	        } 

			if (Meta.IntfCodeableApiObject.Code.Match(Meta.RestrictedList, index)) 
	        { 
				_code = (String)value; 
				return true;
	        } 

			if (Meta.RestrictedList.IsMandatory.Match(index)) 
	        { 
				_isMandatory = (Boolean)value; 
				return true;
	        } 

            return false;
        }

        /// <summary>
        /// Serves the same four indexes that SetValue stores, checked in the same order; any other
        /// index returns false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
			if (base.GetValue(index, out value))
				return true;

			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.RestrictedList, index)) 
	        { 
				value = _name; 
				return true;
	        } 

			if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.RestrictedList, index)) 
	        { 
				value = _description.InnerValue; 
				return true;
	        } 

			if (Meta.IntfCodeableApiObject.Code.Match(Meta.RestrictedList, index)) 
	        { 
				value = _code; 
				return true;
	        } 

			if (Meta.RestrictedList.IsMandatory.Match(index)) 
	        { 
				value = _isMandatory; 
				return true;
	        } 

            return false;
        }

        #region Propeties

        public String Name
        {
            get { return RequestData(Meta.RestrictedList, Meta.IntfAbleToHaveChangeableName.Name, ref _name); }
            set { SendData(Meta.RestrictedList, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value); }
        }

        public IRtfString Description
        {
            get
            {
                // InnerValue is a field passed by ref, so RequestData can fill the wrapper's text
                // in place.
                RequestData(Meta.RestrictedList, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        public string Code
        {
            get { return RequestData(Meta.RestrictedList, Meta.IntfCodeableApiObject.Code, ref _code); }
            set { SendData(Meta.RestrictedList, Meta.IntfCodeableApiObject.Code, ref _code, value); }
        }

        public bool IsMandatory
        {
            get { return RequestData(Meta.RestrictedList.IsMandatory, ref _isMandatory); }
            set { SendData(Meta.RestrictedList.IsMandatory, ref _isMandatory, value); }
        }

        /// <summary>
        /// Statistic does not go through RequestData. Each read calls
        /// ProxyClient.GetReadOnlyCollection with this list and the Statistic entry.
        /// </summary>
        public IReadOnlyList<IStatisticItem> Statistic
        {
            get { return ProxyClient.GetReadOnlyCollection<IStatisticItem, IRestrictedList>(this, Meta.RestrictedList.Statistic); }
        }

        public IApiReadOnlyCollection<IRestrictedListRole> RestrictedListRoleItems
        {
            // Each managed collection field is handed over by reference so that
            // EnsureManagedCollection can assign it.
            get { return EnsureManagedCollection<IRestrictedListRole>(Meta.RestrictedList.RestrictedListRoleItems, ref _restrictedListRoleItems); }
        }

        public IApiReadOnlyCollection<IGroupPropertyOwner> Owners
        {
            get { return EnsureManagedCollection<IGroupPropertyOwner>(Meta.RestrictedList.Owners, ref _owners); }
        }

        #endregion

        #region Methods

        #region public

        #region IDeleteableApiObject implementation

        public void Delete()
        {
            DeleteThis();
        }

        #endregion

        /// <summary>
        /// AddOwner and RemoveOwner only issue the remote call; this class does not touch the
        /// Owners collection or its field here.
        /// </summary>
        public void AddOwner(IGroupPropertyOwner owner)
        {
            ProxyClient.Execute<IRestrictedList>(this, Meta.RestrictedList.AddOwnerByOwner, owner);
        }

        public void RemoveOwner(IGroupPropertyOwner owner)
        {
            ProxyClient.Execute<IRestrictedList>(this, Meta.RestrictedList.RemoveOwnerByOwner, owner);
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Links one group property owner to one restricted list through a boolean Value. The owner and
    /// the list are read-only here, and only Value can be sent back.
    /// </summary>
    internal sealed class RestrictedListGroupPropertyOwnerItem : ApiObject, IRestrictedListGroupPropertyOwnerItem
    {
        #region Members

        private bool _value;
        private IGroupPropertyOwner _groupPropertyOwner;
        private IRestrictedList _restrictedList;
        #endregion

        #region Ctor

        public RestrictedListGroupPropertyOwnerItem(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        { }

        #endregion

        /// <summary>
        /// Checks Value, then the owner, then the list. Unboxing null into _value throws.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
			if (base.SetValue(index, value))
				return true;

			if (Meta.RestrictedListGroupPropertyOwnerItem.Value.Match(index)) 
	        { 
				_value = (Boolean)value; 
				return true;
	        } 

			if (Meta.RestrictedListGroupPropertyOwnerItem.GroupPropertyOwner.Match(index)) 
	        { 
				_groupPropertyOwner = (IGroupPropertyOwner)value; 
				return true;
	        } 

			if (Meta.RestrictedListGroupPropertyOwnerItem.RestrictedList.Match(index)) 
	        { 
				_restrictedList = (IRestrictedList)value; 
				return true;
	        } 

            return false;
        }

        /// <summary>
        /// Only Value is served back; the owner and list indexes are not readable through GetValue
        /// and fall through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
			if (base.GetValue(index, out value))
				return true;

			if (Meta.RestrictedListGroupPropertyOwnerItem.Value.Match(index)) 
	        { 
				value = _value; 
				return true;
	        } 

            return false;
        }

        #region Propeties

        public Boolean Value
        {
            // Both accessors use the type-specific entry alone, without passing an owning type's
            // meta.
            get { return RequestData(Meta.RestrictedListGroupPropertyOwnerItem.Value, ref _value); }
            set { SendData(Meta.RestrictedListGroupPropertyOwnerItem.Value, ref _value, value); }
        }

        public IGroupPropertyOwner GroupPropertyOwner
        {
            get { return RequestData(Meta.RestrictedListGroupPropertyOwnerItem.GroupPropertyOwner, ref _groupPropertyOwner); }
        }

        public IRestrictedList RestrictedList
        {
            get { return RequestData(Meta.RestrictedListGroupPropertyOwnerItem.RestrictedList, ref _restrictedList); }
        }

        #endregion
    }
}
