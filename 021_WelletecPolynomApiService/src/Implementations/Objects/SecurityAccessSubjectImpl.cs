/*
 * Adds the Id property to security elements that act as access subjects. The class is abstract:
 * the concrete subclass supplies the meta, which is passed on to the security-element base. Reads,
 * writes, operations and change events each go to the base first and only then consider Id. Id is
 * readable and reported on change but is not writable here.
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
    internal abstract class SecurityAccessSubjectImpl : SecurityElementImpl, ISecurityAccessSubjectImpl
    {
        internal SecurityAccessSubjectImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ISecurityAccessSubject fullMdmSecurityAccessSubject) : base(objectManager, apiObjectMeta, fullMdmSecurityAccessSubject)
        {
            SecurityAccessSubject = fullMdmSecurityAccessSubject;
        }
        public ISecurityAccessSubject SecurityAccessSubject { get; }
        /// <summary>
        /// Returns the same wrapper under its IAbleToHaveId view.
        /// </summary>
        public IAbleToHaveId AbleToHaveId => SecurityAccessSubject;
        /// <summary>
        /// This class adds no operations of its own, so any index the base chain does not execute
        /// returns false.
        /// </summary>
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
            // Id is declared on an interface, so the index is matched together with this type's
            // meta rather than on the member alone.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.SecurityAccessSubject, index))
            {
                value = SecurityAccessSubject.Id;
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
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            if (propertyName == nameof(ISecurityAccessSubject.Id))
            {
                // The event is keyed by this type's meta plus the interface member, the same pair
                // GetValue uses to match Id.
                EnqueuePropertyEvent(Meta.SecurityAccessSubject, Meta.IntfAbleToHaveId.Id);
            }
        }
    }
}
