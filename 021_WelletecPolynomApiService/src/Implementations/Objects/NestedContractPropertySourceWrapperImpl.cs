/*
 * Exposes a wrapped nested contract property source to the API layer by turning metadata member
 * indexes into reads, formula operations and change events on the wrapped object.
 * ExecuteOperation, GetValue and SetValue each offer the index to the base class first and handle
 * it here only when the base returns false. A false result from this class means no member at this
 * level matched the index. Any wrapped object handed back to a caller is first converted with
 * ObjectManager.GetApiObjectData. Property-changed notifications from the wrapped object are
 * mapped by property name onto metadata members and queued with EnqueuePropertyEvent.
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
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Реализация <see cref="INestedContractPropertySourceWrapper"/>.
    /// </summary>
    internal class NestedContractPropertySourceWrapperImpl : ModelObjectImpl, INestedContractPropertySourceWrapperImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal NestedContractPropertySourceWrapperImpl(ObjectManager objectManager, INestedContractPropertySourceWrapper fullMdmNestedContractPropertySourceWrapper)
            : base(objectManager, Meta.NestedContractPropertySourceWrapper, fullMdmNestedContractPropertySourceWrapper, true)
        {
            // The same instance also goes to the base constructor. It is stored here under its
            // concrete interface so members and the two qualifier properties below can use it
            // without a cast.
            NestedContractPropertySourceWrapper = fullMdmNestedContractPropertySourceWrapper;
        }

        #endregion // Constructors

        #region Wrappers

        /// <inheritdoc cref="INestedContractPropertySourceWrapperImpl.NestedContractPropertySourceWrapper"/>
        public INestedContractPropertySourceWrapper NestedContractPropertySourceWrapper { get; }

        #endregion // Wrappers

        #region Properties

        /// <inheritdoc cref="INestedContractPropertySourceWrapper.FormulaTargetQualifier"/>
        public IFormulaTargetQualifier FormulaTargetQualifier => NestedContractPropertySourceWrapper;

        /// <inheritdoc cref="INestedContractPropertySourceWrapper.SearchConditionTargetQualifier"/>
        public ISearchConditionTargetQualifier SearchConditionTargetQualifier => NestedContractPropertySourceWrapper;

        #endregion // Properties

        #region Public methods

        /// <inheritdoc />
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // If the base claims the index, processing stops here, so no index is handled twice.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Both operations come from the formula target qualifier interface metadata and are
            // matched by index alone.
            if (Meta.IntfFormulaTargetQualifier.AddAppointedFormulaByFormulaAppointerAndFormula.Match(index))
            {
                // The appointer is optional. It is validated only when one was passed, and ?.
                // forwards a null appointer as null.
                var formulaAppointer = operationImpl.GetParamImpl<IFormulaAppointerImpl>(0);
                if (formulaAppointer != null)
                    formulaAppointer.EnsureValidOrNull(nameof(formulaAppointer));
                // The formula comes from parameter slot 1. Its wrapped Formula, or null, is passed
                // on after EnsureValidOrNull.
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
                // The wrapped object returns a model object, which is converted to API data before
                // ReturnResult sends it back. The value of ReturnResult becomes this method's
                // result.
                var result = NestedContractPropertySourceWrapper.AddAppointedFormula(formulaAppointer?.FormulaAppointer, formulaImpl?.Formula);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            else if (Meta.IntfFormulaTargetQualifier.GetAppointedFormulaByFormulaAppointer.Match(index))
            {
                var formulaAppointer = operationImpl.GetParamImpl<IFormulaAppointerImpl>(0);
                if (formulaAppointer != null)
                    formulaAppointer.EnsureValidOrNull(nameof(formulaAppointer));
                var result = NestedContractPropertySourceWrapper.GetAppointedFormula(formulaAppointer?.FormulaAppointer);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            // No base or local operation matched this index.
            return false;
        }

        #endregion // Public methods

        #region Protected methods

        /// <inheritdoc />
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

                        // ContainingItem and NestedItem are members of this type's own metadata,
                        // so the index alone identifies them.
                        if (Meta.NestedContractPropertySourceWrapper.ContainingItem.Match(index))
            {
                // Item references are returned as API object data, not as wrapped objects.
                value = ObjectManager.GetApiObjectData(NestedContractPropertySourceWrapper.ContainingItem);
                return true;
            }

            if (Meta.NestedContractPropertySourceWrapper.NestedItem.Match(index))
            {
                value = ObjectManager.GetApiObjectData(NestedContractPropertySourceWrapper.NestedItem);
                return true;
            }

            // Members inherited from the formula target qualifier interface are matched with
            // Meta.NestedContractPropertySourceWrapper, the same metadata given to the base
            // constructor.
            if (Meta.IntfFormulaTargetQualifier.IsLinked.Match(Meta.NestedContractPropertySourceWrapper, index))
            {
                // IsLinked and DisplayName are plain values and are returned unconverted.
                // Contract, just below, is an object and is converted.
                value = NestedContractPropertySourceWrapper.IsLinked;
                return true;
            }

            if (Meta.IntfFormulaTargetQualifier.DisplayName.Match(Meta.NestedContractPropertySourceWrapper, index))
            {
                value = NestedContractPropertySourceWrapper.DisplayName;
                return true;
            }

            if (Meta.IntfFormulaTargetQualifier.Contract.Match(Meta.NestedContractPropertySourceWrapper, index))
            {
                value = ObjectManager.GetApiObjectData(NestedContractPropertySourceWrapper.Contract);
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override bool SetValue(byte index, object value)
        {
            // No member is writable at this level, so only base setters can succeed.
            if (base.SetValue(index, value))
                return true;

                        return false;
        }

        /// <inheritdoc />
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base runs first, so its events are queued ahead of the ones added here.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // The case strings must match the property names raised by the wrapped object exactly.
            // Any other name queues nothing at this level.
            switch(propertyName)
            {
                                case "ContainingItem":
                    EnqueuePropertyEvent(Meta.NestedContractPropertySourceWrapper.ContainingItem);
                    break;
                                case "NestedItem":
                    EnqueuePropertyEvent(Meta.NestedContractPropertySourceWrapper.NestedItem);
                    break;
                                case "IsLinked":
                    // Interface members are queued with the concrete type metadata plus the
                    // interface member, the same pairing GetValue uses to match them.
                    EnqueuePropertyEvent(Meta.NestedContractPropertySourceWrapper, Meta.IntfFormulaTargetQualifier.IsLinked);
                    break;
                                case "DisplayName":
                    EnqueuePropertyEvent(Meta.NestedContractPropertySourceWrapper, Meta.IntfFormulaTargetQualifier.DisplayName);
                    break;
                                case "Contract":
                    EnqueuePropertyEvent(Meta.NestedContractPropertySourceWrapper, Meta.IntfFormulaTargetQualifier.Contract);
                    break;
                
            }
        }

        #endregion // Protected methods
    }
}
