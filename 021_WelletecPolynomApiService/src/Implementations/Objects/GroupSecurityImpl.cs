/*
 * Adapts a group security object to index-based access. Its only addition beyond the base class is
 * the Rights member collection. Operations, reads, writes and change events all pass to the base
 * class unchanged.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class GroupSecurityImpl : StructureSecurityImpl, IGroupSecurityImpl
    {
        internal GroupSecurityImpl(ObjectManager objectManager, Welletec.Polynom.Api.IGroupSecurity fullMdmGroupSecurity)
            : base(objectManager, Meta.GroupSecurity, fullMdmGroupSecurity)
        {
            GroupSecurity = fullMdmGroupSecurity;
        }
        public Welletec.Polynom.Api.IGroupSecurity GroupSecurity { get; }
        /// <summary>
        /// No operation belongs to this type, so the result is always the base result.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// The base is asked first. For the Rights index, a CollectionImpl is built over
        /// GroupSecurity.Rights under the caller's collectionId, and true is returned only if that
        /// collection reports IsAlive. Otherwise the method returns false, as it does for an
        /// unknown index.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.GroupSecurity.Rights.Match(index) && new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, GroupSecurity.Rights, collectionId).IsAlive())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// GetValue and SetValue return exactly what the base returns, because no member of this
        /// type is readable or writable by index.
        /// </summary>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            return false;
        }
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string? propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }
    }
}
