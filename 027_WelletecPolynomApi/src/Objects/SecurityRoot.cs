/*
 * Base for security objects with a code and a rich-text description. Getters pull values through
 * RequestData and the Code setter pushes through SendData. GetValue and SetValue map property
 * indices to the cached fields after the base class declines them. The security manager comes from
 * the client session.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class SecurityRoot : ApiObject, ISecurityRoot
    {
        protected SecurityRoot(ApiObjectMeta apiObjectMeta)
            : base(apiObjectMeta)
        {
            // Each constructor wraps the description in an RtfString bound to this object and the
            // Description property. The getter fills the wrapper's InnerValue in place.
            _description = new RtfString(this, Meta.IntfAbleToHaveDescription.Description);
        }

        protected SecurityRoot(Guid? id, ObjectStorageType? storageType, ApiObjectMeta apiObjectMeta)
            : base(id, storageType, apiObjectMeta)
        {
            _description = new RtfString(this, Meta.IntfAbleToHaveDescription.Description);
        }

        #region Implementation of ICodeableApiObject

        private string _code;
        public string Code
        {
            get { return RequestData(Meta.IntfCodeable.Code, ref _code); }
            set { SendData(Meta.IntfCodeable.Code, ref _code, value); } 
        }

        #endregion

        private readonly RtfString _description;
        public IRtfString Description
        {
            get
            {
                // Requests with the classifier's DefaultMask and writes the result straight into
                // the wrapper's InnerValue, so callers always get the same RtfString instance.
                RequestData(((ClassifierMeta)Meta.SecurityRoot).DefaultMask, ref _description.InnerValue);
                return _description;
            }
        }

        public ISecurityManager SecurityManager
        {
            get { return ProxyClient.Session.SecurityManager; }
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            // Returns false when the index matches neither Code nor Description, so the caller
            // knows the value was not found.
            if (Meta.IntfCodeable.Code.Match(index))
            {
                value = _code;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(index))
            {
                value = _description.InnerValue;
                return true;
            }
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            if (Meta.IntfCodeable.Code.Match(index))
            {
                // Casts to string; a value of another type throws InvalidCastException.
                _code = (string)value;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(index))
            {
                _description.InnerValue = (string)value;
                return true;
            }
            return false;
        }
    }
}
