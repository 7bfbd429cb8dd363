/*
 * Exposes a wrapped measure entity through the index-based hooks of ModelObjectImpl. Indexes
 * resolve to its own descriptors and to those of the shared name, code, description, id and delete
 * interfaces. Each override defers to the base first, then tries the descriptors in order.
 * Object-valued members and results go through ObjectManager in both directions: outgoing objects
 * become ApiObjectData, and incoming ApiObjectData becomes an implementation wrapper. Changes the
 * wrapped entity reports are re-emitted as queued events keyed by the matching descriptor.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class MeasureEntityImpl : ModelObjectImpl,
        IMeasureEntityImpl
    {


        #region Конструктор

        /// <summary>
        /// The base receives the MeasureEntity descriptor, the wrapped entity and the flag true.
        /// The typed reference stored below is the single object that all the interface views
        /// return.
        /// </summary>
        internal MeasureEntityImpl(ObjectManager objectManager,
             IMeasureEntity fullMdmMeasureEntity)
            : base(objectManager, Meta.MeasureEntity, fullMdmMeasureEntity, true) 
        {
            MeasureEntity = fullMdmMeasureEntity;
        }

        #endregion


        #region Реализация IMeasureEntityImpl

        public IMeasureEntity MeasureEntity { get; }

        #endregion

        #region Реализации IAbleToHaveChangeableNameImpl
        /// <summary>
        /// This view and the five that follow return the same wrapped instance, each typed as one
        /// capability interface.
        /// </summary>
        public IAbleToHaveChangeableName AbleToHaveChangeableName => MeasureEntity;
        #endregion

        #region Реализации IAbleToHaveDescriptionImpl
        public IAbleToHaveDescription AbleToHaveDescription => MeasureEntity;
        #endregion

        #region Реализации IAbleToHaveIdImpl
        public IAbleToHaveId AbleToHaveId => MeasureEntity;
        #endregion

        #region Реализации IAbleToHaveNameImpl
        public IAbleToHaveName AbleToHaveName => MeasureEntity;
        #endregion

        #region Реализации ICodeableApiObjectImpl
        public ICodeableApiObject CodeableApiObject => MeasureEntity;
        #endregion

        #region Реализации IDeleteableApiObjectImpl
        public IDeleteableApiObject DeleteableApiObject => MeasureEntity;
        #endregion

        #region Переопределения

        /// <summary>
        /// Returns true once an operation has been matched and its result or void recorded. It
        /// returns false if nothing matches.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.MeasureEntity.CreateMeasureUnitByNameAndFromBasicFactorAndFromBasicOffsetAndDesignationAndCodeAndIdAndStorageType.Match(index)) 
            {
                // Parameters are read by position, 0 through 6, so their order must match the
                // operation's declared parameter list.
                var name = operationImpl.GetParam<string>(0);
                var fromBasicFactor = operationImpl.GetParam<double>(1);
                var fromBasicOffset = operationImpl.GetParam<double>(2);
                var designation = operationImpl.GetParam<string>(3);
                var code = operationImpl.GetParam<string>(4);
                var id = operationImpl.GetParam<Guid?>(5);
                // The storage type arrives as a byte and is cast to ObjectStorageType without a
                // range check. The id is nullable, so it may be absent.
                var storageType = operationImpl.GetParam<byte>(6);
                // The created unit goes back to the caller as ApiObjectData, not as the wrapped
                // object.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MeasureEntity.CreateMeasureUnit(name, fromBasicFactor, fromBasicOffset, designation, code, id, (Welletec.Polynom.Api.ObjectStorageType)storageType)));
            }

            // The descriptor comes from the deletable-object interface and is matched on the index
            // alone, without the MeasureEntity context used in GetValue.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index)) 
            {
                MeasureEntity.Delete();
                return operationImpl.ReturnVoid();
            }

            if (Meta.MeasureEntity.ConvertBySrcUnitAndDstUnitAndValue.Match(index)) 
            {
                var srcUnitImpl = operationImpl.GetParamImpl<MeasureUnitImpl>(0);
                // EnsureValidOrNull is given a null or an implementation. The null-conditional on
                // the next line then passes a missing unit on to Convert as null rather than
                // throwing here.
                srcUnitImpl.EnsureValidOrNull("srcUnitImpl");
                var srcUnit = srcUnitImpl?.MeasureUnit;
                var dstUnitImpl = operationImpl.GetParamImpl<MeasureUnitImpl>(1);
                dstUnitImpl.EnsureValidOrNull("dstUnitImpl");
                var dstUnit = dstUnitImpl?.MeasureUnit;
                var value = operationImpl.GetParam<double>(2);
                return operationImpl.ReturnResult(MeasureEntity.Convert(srcUnit, dstUnit, value));
            }

            return false;
        }

        /// <summary>
        /// Builds a collection over the wrapped Units for the requested collection id. Success is
        /// reported as whatever IsAlive returns for that new collection.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.MeasureEntity.Units.Match(index))
            {
                var collectionView = new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MeasureEntity.Units, collectionId);
                return collectionView.IsAlive();
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Inherited interface members are matched together with the MeasureEntity descriptor.
            // Own members such as BasicUnit are matched by index alone.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureEntity, index))
            {
                value = MeasureEntity.Name;
                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureEntity, index))
            {
                value = MeasureEntity.Code;
                return true;
            }

            if (Meta.MeasureEntity.BasicUnit.Match(index))
            {
                // The basic unit goes out as ApiObjectData, the same form SetValue expects for it.
                value = ObjectManager.GetApiObjectData(MeasureEntity.BasicUnit);
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureEntity, index))
            {
                value = MeasureEntity.Description;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.MeasureEntity, index))
            {
                value = MeasureEntity.Id;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Id has no branch here. A write to it is not handled by this class, and the call returns
        /// the base result or false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MeasureEntity, index))
            {
                if (MeasureEntity.Name != (string)value)
                {
                    MeasureEntity.Name = (string)value;
                }
                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.MeasureEntity, index))
            {
                if (MeasureEntity.Code != (string)value)
                {
                    MeasureEntity.Code = (string)value;
                }
                return true;
            }

            if (Meta.MeasureEntity.BasicUnit.Match(index))
            {
                var oldValue = MeasureEntity.BasicUnit;
                // The incoming ApiObjectData is turned back into a unit implementation, passing
                // true to GetObjectImpl. A null implementation yields a null unit, which is then
                // assigned if the current unit is not null.
                var newValue = ObjectManager.GetObjectImpl<IMeasureUnitImpl>((ApiObjectData)value, true)?.MeasureUnit;
                // Both sides are interface references, so this compares identity. Assignment
                // happens only when a different unit object is supplied.
                if (oldValue != newValue)
                {
                    MeasureEntity.BasicUnit = newValue;
                }
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.MeasureEntity, index))
            {
                if (MeasureEntity.Description != (string)value)
                {
                    MeasureEntity.Description = (string)value;
                }
                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names not listed here produce no event. Id is included, so a change reported by the
            // wrapped entity is still forwarded even though it cannot be set through SetValue.
            switch (propertyName)
            {
                case nameof(MeasureEntity.Name):
                     // Interface-inherited members are enqueued with the MeasureEntity descriptor
                     // as context, the same pairing GetValue uses to match them.
                     EnqueuePropertyEvent(Meta.MeasureEntity, Meta.IntfAbleToHaveChangeableName.Name);
                    break;
                case nameof(MeasureEntity.Code):
                     EnqueuePropertyEvent(Meta.MeasureEntity, Meta.IntfCodeableApiObject.Code);
                    break;
                case nameof(MeasureEntity.BasicUnit):
                     EnqueuePropertyEvent(Meta.MeasureEntity.BasicUnit);
                    break;
                case nameof(MeasureEntity.Description):
                     EnqueuePropertyEvent(Meta.MeasureEntity, Meta.IntfAbleToHaveDescription.Description);
                    break;
                case nameof(MeasureEntity.Id):
                     EnqueuePropertyEvent(Meta.MeasureEntity, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }

        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperationManualRealization(operationImpl, index))
            {
                return true;
            }

            if (Meta.MeasureEntity.Statistic.Match(index)) 
            {
                // Each statistic item is converted to ApiObjectData, and the whole set is returned
                // as an array.
                var result = MeasureEntity.Statistic;
                return operationImpl.ReturnResult(result.Select(t => ObjectManager.GetApiObjectData(t)).ToArray());
            }

            return false;
        }

        #endregion

    }
}
