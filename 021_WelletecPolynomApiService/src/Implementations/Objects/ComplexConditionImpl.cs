/*
 * Exposes a wrapped complex condition through the API dispatch layer. Each override first lets the
 * base ConditionImpl handle the member index, and only when the base declines does it match the
 * index against ComplexCondition metadata. ExecuteOperation reads positional parameters from the
 * operation, checks any supplied object parameters, calls the wrapped condition and reports the
 * outcome through the operation. GetMemberCollection exposes the Conditions collection, and
 * GetValue and SetValue map IntersectionType to and from the API. IntersectionType change
 * notifications become queued property events, and every handler returns false for an index it
 * does not recognise.
 */
using System;

using Welletec.Polynom.Api;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ComplexConditionImpl : ConditionImpl, IComplexConditionImpl
    {
        /// <summary>
        /// Keeps the wrapper typed as IComplexCondition so the complex-condition members can be
        /// reached without casting, while the base receives the same object together with the
        /// ComplexCondition metadata.
        /// </summary>
        internal ComplexConditionImpl(ObjectManager objectManager, IComplexCondition fullMdmComplexCondition)
            : base(objectManager, Meta.ComplexCondition, fullMdmComplexCondition)
        {
            ComplexCondition = fullMdmComplexCondition;
        }

        public IComplexCondition ComplexCondition { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // The base is tried first, so an index matched by an inherited member never reaches
            // the checks below.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Parameter positions 0 to 7 follow the order of this overload. The contract,
            // definition, data and link end may each be absent and are then passed on as null.
            if (Meta.ComplexCondition.CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                // A null contract goes through as null; a non-null one is checked by
                // EnsureValidOrNull before it is used.
                if (contractImpl != null)
                    contractImpl.EnsureValidOrNull("contract");
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(1);
                if (definitionImpl != null)
                    definitionImpl.EnsureValidOrNull("definition");
                var operation = operationImpl.GetParam<int>(2);
                IPropertyValueData data = null;

                // Supplied value data becomes a proxy bound to the definition's wrapper property
                // definition, or to null when no definition was given, and then becomes FullMdm
                // value data. The flag is true only when ValueData is present, and the hash and
                // signature come from Hash.
                ApiPropValueData propValueData = operationImpl.GetParam<ApiPropValueData>(3);
                if (propValueData != null)
                {
                    var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, definitionImpl?.PropertyDefinition.WrapperPropertyDefinition, propValueData);
                    data = ObjectManager.FullMdmFactory.CreatePropertyValueData(propertyValueProxy, propValueData.ValueData != null, propValueData.Hash.Hash, propValueData.Hash.Signature);
                }
                // Yields null when parameter 4 is absent.
                ILinkDefinitionEnd linkDefinitionEnd = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(4)?.LinkDefinitionEnd;
                var options = operationImpl.GetParam<int>(5);
                Guid? id = operationImpl.GetParam<Guid?>(6);
                var storageType = operationImpl.GetParam<ObjectStorageType>(7);

                // The newly created simple condition is turned into API object data before it is
                // returned as the result.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ComplexCondition.CreateSimpleCondition(contractImpl?.Contract, definitionImpl?.PropertyDefinition, operation, data, linkDefinitionEnd, options, id, storageType)));
            }

            // Follows the same steps as the overload above, but one target qualifier replaces the
            // contract, definition and link end. As a result, operation moves to index 1, data to
            // 2, options to 3, id to 4 and storage type to 5.
            if (Meta.ComplexCondition.CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType.Match(index))
            {
                var searchConditionTargetQualifierImpl = operationImpl.GetParamImpl<ISearchConditionTargetQualifierImpl>(0);
                if (searchConditionTargetQualifierImpl != null)
                    searchConditionTargetQualifierImpl.EnsureValidOrNull("searchConditionTargetQualifier");
                var operation = operationImpl.GetParam<int>(1);
                IPropertyValueData data = null;

                ApiPropValueData propValueData = operationImpl.GetParam<ApiPropValueData>(2);
                if (propValueData != null)
                {
                    // The proxy's definition comes from the qualifier's single-property-value
                    // owner wrapper, and it is null when the qualifier or that wrapper is absent.
                    var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, searchConditionTargetQualifierImpl?.SearchConditionTargetQualifier.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ISinglePropertyValueOwner>()?.GetPropertyDefinition(), propValueData);
                    data = ObjectManager.FullMdmFactory.CreatePropertyValueData(propertyValueProxy, propValueData.ValueData != null, propValueData.Hash.Hash, propValueData.Hash.Signature);
                }
                var options = operationImpl.GetParam<int>(3);
                Guid? id = operationImpl.GetParam<Guid?>(4);
                var storageType = operationImpl.GetParam<ObjectStorageType>(5);

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ComplexCondition.CreateSimpleCondition(searchConditionTargetQualifierImpl?.SearchConditionTargetQualifier, operation, data, options, id, storageType)));
            }

            if (Meta.ComplexCondition.AddConditionByCondition.Match(index))
            {
                var conditionImpl = operationImpl.GetParamImpl<IConditionImpl>(0);
                if (conditionImpl != null)
                    conditionImpl.EnsureValidOrNull("condition");

                // AddCondition yields nothing to return, so the operation completes with
                // ReturnVoid.
                ComplexCondition.AddCondition(conditionImpl?.Condition);
                return operationImpl.ReturnVoid();
            }

            if (Meta.ComplexCondition.RemoveConditionByCondition.Match(index))
            {
                var conditionImpl = operationImpl.GetParamImpl<IConditionImpl>(0);
                if (conditionImpl != null)
                    conditionImpl.EnsureValidOrNull("condition");

                // Unlike the create overloads, the result of RemoveCondition is passed back as it
                // is, without converting it to API object data.
                return operationImpl.ReturnResult(ComplexCondition.RemoveCondition(conditionImpl?.Condition));
            }

            return false;
        }

        #region GetMemberCollection

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            // Wraps the wrapped condition's Conditions collection in a CollectionImpl under the
            // requested collectionId and reports whether that wrapper is alive.
            if (Meta.ComplexCondition.Conditions.Match(index))
                return new CollectionImpl(
                    ObjectManager, ObjectManager.PropertiesModelRegistry, this, ComplexCondition.Conditions, collectionId
                ).IsAlive();

            return false;
        }
        #endregion

        #region GetValue / SetValue
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.ComplexCondition.IntersectionType.Match(index))
            {
                // The enum is exposed to the API as a byte.
                value = (byte)ComplexCondition.IntersectionType;
                return true;
            }
            return false;
        }
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.ComplexCondition.IntersectionType.Match(index))
            {
                var prevValue = ComplexCondition.IntersectionType;
                // The value is unboxed as IntersectionType. The wrapped property is written only
                // when the value differs, but true is returned either way, so an equal value
                // counts as handled without any write.
                var newValue = (IntersectionType)value;
                if (prevValue != newValue)
                {
                    ComplexCondition.IntersectionType = newValue;
                }
                return true;
            }
            return false;
        }


        #endregion
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only IntersectionType adds an event here; every other property name is left to the
            // base.
            if (propertyName == nameof(ComplexCondition.IntersectionType))
                EnqueuePropertyEvent(Meta.ComplexCondition.IntersectionType);
        }
    }
}
