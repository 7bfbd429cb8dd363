/*
 * Base for security-model objects in the API layer, built on the model-object base around a
 * wrapped security element. It reads ExternalId, Code, Description and the SecurityManager
 * reference, and it writes Code and Description back to the wrapper. Wrapper change notifications
 * for all four properties become queued property events. Each override defers to the base first,
 * so a derived class such as the access-subject layer sees an index only after this layer and its
 * base have declined it.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal abstract class SecurityElementImpl : ModelObjectImpl, ISecurityElementImpl
    {
        internal SecurityElementImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ISecurityElement fullMdmSecurityElement) : base(objectManager, apiObjectMeta, fullMdmSecurityElement, true)
        {
            SecurityElement = fullMdmSecurityElement;
        }
        public ISecurityElement SecurityElement { get; }
        /// <summary>
        /// These three properties return the same wrapper under the interface views whose members
        /// it implements.
        /// </summary>
        public IAbleToHaveDescription AbleToHaveDescription => SecurityElement;
        public IAbleToHaveExternalId AbleToHaveExternalId => SecurityElement;
        public ICodeableApiObject CodeableApiObject => SecurityElement;
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }
            return false;
        }
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            // Members declared on interfaces are matched using this type's meta as well as the
            // index. SecurityManager is declared on the type itself and matches on the index
            // alone.
            if (Meta.IntfAbleToHaveExternalId.ExternalId.Match(Meta.SecurityElement, index))
            {
                value = SecurityElement.ExternalId;
                return true;
            }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.SecurityElement, index))
            {
                value = SecurityElement.Code;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.SecurityElement, index))
            {
                value = SecurityElement.Description;
                return true;
            }
            if (Meta.SecurityElement.SecurityManager.Match(index))
            {
                // SecurityManager is an object reference, so it is returned as API object data
                // built by the object manager.
                value = ObjectManager.GetApiObjectData(SecurityElement.SecurityManager);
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
            // The value is cast directly to string: null passes through, while any other type
            // throws InvalidCastException. The wrapper is written only when the value differs, but
            // the index counts as handled either way. So setting Code to its current value returns
            // true without a write.
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.SecurityElement, index))
            {
                string code = (string)value;
                if (SecurityElement.Code != code)
                {
                    SecurityElement.Code = code;
                }
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.SecurityElement, index))
            {
                string description = (string)value;
                // Description follows the same rule as Code: it is written only on change and
                // always reported as handled.
                if (SecurityElement.Description != description)
                {
                    SecurityElement.Description = description;
                }
                return true;
            }
            // ExternalId and SecurityManager are readable but have no branch here, so writing them
            // reports false unless the base handles them.
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // Each recognised name enqueues exactly one event. Names that match none of the four
            // are handled by the base call alone.
            if (propertyName == nameof(ISecurityElement.ExternalId))
            {
                EnqueuePropertyEvent(Meta.SecurityElement, Meta.IntfAbleToHaveExternalId.ExternalId);
            }
            else if (propertyName == nameof(ISecurityElement.Code))
            {
                EnqueuePropertyEvent(Meta.SecurityElement, Meta.IntfCodeableApiObject.Code);
            }
            else if (propertyName == nameof(ISecurityElement.Description))
            {
                EnqueuePropertyEvent(Meta.SecurityElement, Meta.IntfAbleToHaveDescription.Description);
            }
            else if (propertyName == nameof(ISecurityElement.SecurityManager))
            {
                EnqueuePropertyEvent(Meta.SecurityElement.SecurityManager);
            }
        }
    }
}
