/*
 * Extends the property definition wrapper with operations on optic property values. There are
 * three ways to assign a value to an owner under a contract: from six double components, from the
 * same components inside a wide operation that returns nothing, or from an existing value object.
 * A further operation only creates value data from six components. SetValue adds writing of the
 * definition's name. Each override lets PropertyDefinitionImpl claim the index first, and
 * parameters are read by fixed slot positions that differ between the variants.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api;
using System;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Реализация <see cref="IOpticPropertyDefinition"/>.
    /// </summary>
    internal class OpticPropertyDefinitionImpl : PropertyDefinitionImpl, IOpticPropertyDefinitionImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal OpticPropertyDefinitionImpl(ObjectManager objectManager, IOpticPropertyDefinition fullMdmOpticPropertyDefinition)
            : base(objectManager, Meta.OpticPropertyDefinition, fullMdmOpticPropertyDefinition)
        {
            // Stored under its concrete interface so the optic-specific operations can be called
            // without casting.
            OpticPropertyDefinition = fullMdmOpticPropertyDefinition;
        }

        #endregion // Constructors

        #region Wrappers

        /// <inheritdoc cref="IOpticPropertyDefinitionImpl.OpticPropertyDefinition"/>
        public IOpticPropertyDefinition OpticPropertyDefinition { get; }

        #endregion // Wrappers

        #region Protected methods

        /// <inheritdoc />
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Indexes shared with other property definitions are handled by the base and never
            // reach the branches below.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Slot layout: owner 0, contract 1, then ambient, diffuse, emission, shininess,
            // specularity and transparency in slots 2 to 7.
            if (Meta.OpticPropertyDefinition.AssignOpticPropertyValueByOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency.Match(index))
            {
                // Owner and contract are optional. Each is validated only when present and is
                // forwarded as null otherwise.
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                if (owner != null)
                    owner.EnsureValidOrNull(nameof(owner));
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null)
                    contract.EnsureValidOrNull(nameof(contract));
                // The six components are read as doubles in a fixed order. Swapping slots would
                // silently assign, for example, diffuse as ambient.
                var ambient = operationImpl.GetParam<System.Double>(2);
                var diffuse = operationImpl.GetParam<System.Double>(3);
                var emission = operationImpl.GetParam<System.Double>(4);
                var shininess = operationImpl.GetParam<System.Double>(5);
                var specularity = operationImpl.GetParam<System.Double>(6);
                var transparency = operationImpl.GetParam<System.Double>(7);
                var result = OpticPropertyDefinition.AssignOpticPropertyValue(owner?.PropertyValueOwner, contract?.Contract, ambient, diffuse, emission, shininess, specularity, transparency);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            else if (Meta.OpticPropertyDefinition.AssignOpticPropertyValueByWideOperationAndOwnerAndContractAndAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency.Match(index))
            {
                // The wide operation occupies slot 0, which shifts every other parameter by one:
                // owner 1, contract 2, components 3 to 8. It is passed on without validation.
                var wideOperation = operationImpl.GetParam<Welletec.Polynom.Api.IWideOperation>(0);
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                if (owner != null)
                    owner.EnsureValidOrNull(nameof(owner));
                var contract = operationImpl.GetParamImpl<IContractImpl>(2);
                if (contract != null)
                    contract.EnsureValidOrNull(nameof(contract));
                var ambient = operationImpl.GetParam<System.Double>(3);
                var diffuse = operationImpl.GetParam<System.Double>(4);
                var emission = operationImpl.GetParam<System.Double>(5);
                var shininess = operationImpl.GetParam<System.Double>(6);
                var specularity = operationImpl.GetParam<System.Double>(7);
                var transparency = operationImpl.GetParam<System.Double>(8);
                // This overload yields no value, so ReturnVoid completes the operation.
                OpticPropertyDefinition.AssignOpticPropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, ambient, diffuse, emission, shininess, specularity, transparency);
                return operationImpl.ReturnVoid();
            }
            else if (Meta.OpticPropertyDefinition.AssignOpticPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                if (owner != null)
                    owner.EnsureValidOrNull(nameof(owner));
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null)
                    contract.EnsureValidOrNull(nameof(contract));
                // The value arrives as API object data and is resolved back to its implementation
                // through ObjectManager.
                var data = operationImpl.GetParam<ApiObjectData>(2);
                var dataImpl = ObjectManager.GetObjectImpl<OpticPropertyValueImpl>(data, true);
                // If no implementation was resolved, ?. leaves dataFullMdm null, and null is
                // passed to the wrapped call.
                var dataFullMdm = dataImpl?.OpticPropertyValue;
                // Validation runs only when the wrapped value is an IApiObject. A null value fails
                // the is test and skips validation.
                if (dataFullMdm is Welletec.Polynom.Api.IApiObject)
                    dataFullMdm.EnsureValidOrNull(nameof(data));
                var result = OpticPropertyDefinition.AssignOpticPropertyValue(owner?.PropertyValueOwner, contract?.Contract, dataFullMdm);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            else if (Meta.OpticPropertyDefinition.CreateOpticPropertyValueDataByAmbientAndDiffuseAndEmissionAndShininessAndSpecularityAndTransparency.Match(index))
            {
                // Components start at slot 0 here because no owner or contract is involved.
                var ambient = operationImpl.GetParam<System.Double>(0);
                var diffuse = operationImpl.GetParam<System.Double>(1);
                var emission = operationImpl.GetParam<System.Double>(2);
                var shininess = operationImpl.GetParam<System.Double>(3);
                var specularity = operationImpl.GetParam<System.Double>(4);
                var transparency = operationImpl.GetParam<System.Double>(5);
                // Only the value data is created; nothing is assigned to an owner.
                var result = OpticPropertyDefinition.CreateOpticPropertyValueData(ambient, diffuse, emission, shininess, specularity, transparency);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            return false;
        }

        /// <inheritdoc />
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // Name belongs to the changeable-name interface and is matched with this type's
            // metadata, as the other classes do for interface members.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.OpticPropertyDefinition, index))
            {
                var current = OpticPropertyDefinition.Name;
                var newValue = (System.String)value;
                // An unchanged name does not reach the wrapped setter. A null value casts without
                // error and compares unequal to any non-null name.
                if (current != newValue)
                    OpticPropertyDefinition.Name = newValue;

                return true;
            }

            return false;
        }

        #endregion // Protected methods
    }
}
