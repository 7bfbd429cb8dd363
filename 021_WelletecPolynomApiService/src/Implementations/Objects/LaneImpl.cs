/*
 * Exposes a lane from the wrapped model to API clients. Each request names a member by a byte
 * index, which is matched against the lane's metadata entries. Each override asks the base class
 * first and handles lane members only when the base returns false, and a false result from here
 * means no member matched. Reads, writes, the user-adding operation and collection requests all go
 * through the wrapped Lane, and property-change notifications from the lane are turned into queued
 * metadata events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

using FullMdmWrapper = Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class LaneImpl : ModelObjectImpl, ILaneImpl
    {
        #region .ctor
        internal LaneImpl(Internal.ObjectManager objectManager, FullMdmWrapper.ILane fullMdmLane)
            : base(objectManager, Metadata.Meta.Meta.Lane, fullMdmLane)
        {
            Lane = fullMdmLane;
        }
        #endregion

        #region ILane
        public FullMdmWrapper.ILane Lane { get; }
        #endregion

        #region override

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base members are tried before lane members, so an index the base already handles
            // never reaches the checks below.
            if (base.ExecuteOperation(operationImpl, index)) return true;

            #region ILane
            if (Meta.Meta.Lane.AddAvailableUserByUser.Match(index))
            {
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);

                // Исключение в случае если один из переданных параметров некорректен.
                userImpl.EnsureValidOrNull(nameof(userImpl));

                // A null userImpl passes null to AddAvailableUser, and what the lane does with it
                // is decided there.
                Lane.AddAvailableUser(userImpl?.User);

                return operationImpl.ReturnVoid();
            }
            #endregion ILane

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;

            #region ILane
            if (Meta.Meta.Lane.BusinessProcessItems.Match(index))
            {
                // Both collections are built the same way, with this lane as owner and the
                // caller's collectionId, and the method returns whatever IsAlive reports on the
                // new collection.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Lane.BusinessProcessItems, collectionId).IsAlive();
            }
            if (Meta.Meta.Lane.AvailableUsers.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Lane.AvailableUsers, collectionId).IsAlive();
            }
            #endregion ILane

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            #region ILane
            if (Meta.Meta.Lane.Definition.Match(index))
            {
                // Definition and User are returned through ObjectManager.GetApiObjectData rather
                // than as wrapped objects.
                value = ObjectManager.GetApiObjectData(Lane.Definition);
                return true;
            }
            if (Meta.Meta.Lane.User.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Lane.User);
                return true;
            }
            #endregion ILane

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            #region ILane
            if (Meta.Meta.Lane.User.Match(index))
            {
                var currentValue = Lane.User;
                // The incoming value must be an ApiObjectData or the cast throws. If no IUserImpl
                // is found for it, ?.User yields null and the lane's user is cleared.
                var newValue = ObjectManager.GetObjectImpl<IUserImpl>((ApiObjectData)value)?.User;
                // The setter runs only on a real change, so writing the same user again leaves the
                // lane untouched. True is returned either way because the index was recognised.
                if (currentValue != newValue)
                {
                    Lane.User = newValue;
                }
                return true;
            }
            #endregion ILane

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names are compared with nameof, so the cases follow the wrapped property names. Any
            // other name is ignored here after the base has seen it.
            switch (propertyName)
            {
                #region ILane
                case nameof(Lane.Definition):
                    EnqueuePropertyEvent(Meta.Meta.Lane.Definition);
                    break;
                case nameof(Lane.User):
                    EnqueuePropertyEvent(Meta.Meta.Lane.User);
                    break;
                #endregion
                default:
                    break;
            }
        }
        #endregion override
    }
}
