/*
 * Exposes a wrapped color property definition to API clients by turning numeric operation and
 * property indexes into calls on it. ExecuteOperation gives the base class the first chance, then
 * checks the index against each color-specific operation descriptor in turn. A matching branch
 * reads positional parameters from operationImpl and validates any object parameters that were
 * supplied. It then calls the wrapped definition and hands the result back through ObjectManager.
 * SetValue follows the same base-first order for the Name property, and a false return from either
 * method means the index was not handled here.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common;
using System.Drawing;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ColorPropertyDefinitionImpl : PropertyDefinitionImpl, IColorPropertyDefinitionImpl
    {
        /// <summary>
        /// The same wrapped object goes to the base as a general property definition and is kept
        /// below under its color-specific interface.
        /// </summary>
        internal ColorPropertyDefinitionImpl(ObjectManager objectManager, IColorPropertyDefinition fullMdmColorPropertyDefinition) : base(objectManager, Meta.ColorPropertyDefinition, fullMdmColorPropertyDefinition)
        {
            ColorPropertyDefinition = fullMdmColorPropertyDefinition;
        }

        public IColorPropertyDefinition ColorPropertyDefinition { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Inherited operations are resolved before the color-specific ones, so an index the
            // base accepts never reaches the checks below.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            #region AssignColorPropertyValueByOwnerAndContractAndValue

            if (Meta.ColorPropertyDefinition.AssignColorPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                // Owner and contract are optional: a null is passed on as null. Only a supplied
                // object is checked with EnsureValidOrNull, tagged with its parameter name.
                var paramImpl_owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                if (paramImpl_owner != null) paramImpl_owner.EnsureValidOrNull("owner");
                var paramImpl_contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (paramImpl_contract != null) paramImpl_contract.EnsureValidOrNull("contract");
                var param_value = operationImpl.GetParam<Color>(2);

                // Owner and contract arrive as API-side wrappers, so their underlying model
                // objects are unwrapped with ?. before the call.
                var result = ColorPropertyDefinition.AssignColorPropertyValue(paramImpl_owner?.PropertyValueOwner, paramImpl_contract?.Contract, param_value);
                // The created value is turned into ApiObjectData by ObjectManager so the client
                // receives an object reference instead of the wrapped model object.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            #endregion

            #region AssignColorPropertyValueByWideOperationAndOwnerAndContractAndValue

            // The wide-operation form occupies parameter 0, which shifts owner, contract and value
            // to positions 1, 2 and 3. It returns void instead of the assigned value.
            if (Meta.ColorPropertyDefinition.AssignColorPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                // The wide operation is read with GetParam rather than GetParamImpl and is passed
                // through without a validity check.
                var param_wideOperation = operationImpl.GetParam<IWideOperation>(0);
                var paramImpl_owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                if (paramImpl_owner != null) paramImpl_owner.EnsureValidOrNull("owner");
                var paramImpl_contract = operationImpl.GetParamImpl<IContractImpl>(2);
                if (paramImpl_contract != null) paramImpl_contract.EnsureValidOrNull("contract");
                var param_value = operationImpl.GetParam<Color>(3);

                ColorPropertyDefinition.AssignColorPropertyValue(param_wideOperation, paramImpl_owner?.PropertyValueOwner, paramImpl_contract?.Contract, param_value);
                return operationImpl.ReturnVoid();
            }
            #endregion

            #region AssignColorPropertyValueByOwnerAndContractAndData

            if (Meta.ColorPropertyDefinition.AssignColorPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var paramImpl_owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                if (paramImpl_owner != null) paramImpl_owner.EnsureValidOrNull("owner");
                var paramImpl_contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (paramImpl_contract != null) paramImpl_contract.EnsureValidOrNull("contract");
                // Here the third parameter is an existing value given as ApiObjectData rather than
                // a raw Color.
                var param_data = operationImpl.GetParam<ApiObjectData>(2);

                // ObjectManager resolves the data to its ColorPropertyValueImpl, and the wrapped
                // color value is taken from it. A null lookup yields a null data argument.
                var paramApiObjectImpl_data = ObjectManager.GetObjectImpl<ColorPropertyValueImpl>(param_data, true);
                IColorPropertyValueData param_data_ColorPropertyValue = paramApiObjectImpl_data?.ColorPropertyValue;
                // The validity check runs only when the data object also implements IApiObject;
                // otherwise it is passed on unchecked.
                if (param_data_ColorPropertyValue is IApiObject paramApiObject_data)
                    paramApiObject_data.EnsureValidOrNull("data");

                var result = ColorPropertyDefinition.AssignColorPropertyValue(paramImpl_owner?.PropertyValueOwner, paramImpl_contract?.Contract, param_data_ColorPropertyValue);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            #endregion

            #region CreateColorPropertyValueDataByValue

            if (Meta.ColorPropertyDefinition.CreateColorPropertyValueDataByValue.Match(index))
            {
                // Creating value data takes just a Color at position 0, with no owner or contract.
                var param_value = operationImpl.GetParam<Color>(0);

                var result = ColorPropertyDefinition.CreateColorPropertyValueData(param_value);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            #endregion

            // False tells the dispatcher that neither this class nor its base recognized the
            // index.
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            // Name belongs to a shared interface, so its descriptor is matched together with this
            // class's meta.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ColorPropertyDefinition, index))
            {
                var curValue = ((IAbleToHaveChangeableName)ColorPropertyDefinition).Name;
                // The cast throws InvalidCastException for any non-string value, while null is
                // accepted.
                var newValue = (string)value;
                // An equal value is not written back, yet the call still reports the index as
                // handled.
                if (curValue != newValue)
                    ((IAbleToHaveChangeableName)ColorPropertyDefinition).Name = newValue;
                return true;
            }

            return false;
        }
    }
}
