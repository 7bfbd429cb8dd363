/*
 * Abstract base for security objects: an external id, an editable code, a rich-text description
 * and the owning security manager. Plain members are read through RequestData into their fields,
 * and only Code has a setter, which goes through SendData. The description lives in one RtfString
 * wrapper created by the constructor. Its getter refreshes the wrapper's InnerValue through
 * RequestData and returns the same wrapper each time. SetValue fills all four members, while
 * GetValue answers only for Code and Description.
 */
using System;
using System.ComponentModel;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class SecurityElement : ApiObject, ISecurityElement
    {
        private Guid _externalId;
        private string _code;
        private RtfString _description;
        private ISecurityManager _securityManager;

        protected SecurityElement(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
            // Built in the constructor so Description, SetValue and GetValue can use
            // _description.InnerValue without a null check.
            _description = new RtfString(this, Meta.Meta.SecurityElement, Meta.Meta.IntfAbleToHaveDescription.Description);
        }

        public Guid ExternalId
        {
            get
            {
                return RequestData(Meta.Meta.SecurityElement, Meta.Meta.IntfAbleToHaveExternalId.ExternalId, ref _externalId);
            }
        }

        public string Code
        {
            get
            {
                return RequestData(Meta.Meta.SecurityElement, Meta.Meta.IntfCodeableApiObject.Code, ref _code);
            }
            set
            {
                SendData(Meta.Meta.SecurityElement, Meta.Meta.IntfCodeableApiObject.Code, ref _code, value);
            }
        }

        public IRtfString Description
        {
            get
            {
                // The request writes into the wrapper's InnerValue by reference, so a caller
                // holding an earlier Description sees the refreshed text too.
                RequestData(Meta.Meta.SecurityElement, Meta.Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        public ISecurityManager SecurityManager
        {
            get
            {
                return RequestData(Meta.Meta.SecurityElement.SecurityManager, ref _securityManager);
            }
        }

        /// <summary>
        /// Interface members are matched together with Meta.SecurityElement. SecurityManager is a
        /// member of the type itself, so it matches on the index alone.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.Meta.IntfAbleToHaveExternalId.ExternalId.Match(Meta.Meta.SecurityElement, index))
            {
                _externalId = (Guid) value;
                return true;
            }

            if (Meta.Meta.IntfCodeableApiObject.Code.Match(Meta.Meta.SecurityElement, index))
            {
                _code = (string) value;
                return true;
            }

            if (Meta.Meta.IntfAbleToHaveDescription.Description.Match(Meta.Meta.SecurityElement, index))
            {
                // The text goes into the existing wrapper; the wrapper object is not replaced.
                _description.InnerValue = (string) value;
                return true;
            }

            if (Meta.Meta.SecurityElement.SecurityManager.Match(index))
            {
                _securityManager = (ISecurityManager) value;
                return true;
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.Meta.IntfCodeableApiObject.Code.Match(Meta.Meta.SecurityElement, index))
            {
                value = _code;
                return true;
            }

            if (Meta.Meta.IntfAbleToHaveDescription.Description.Match(Meta.Meta.SecurityElement, index))
            {
                value = _description.InnerValue;
                return true;
            }

            return false;
        }
    }
}
