/*
 * Exposes a FullMdm formula parameter through the same byte-index dispatch as the other object
 * implementations: each override lets ModelObjectImpl handle the index first and falls back to the
 * parameter's own descriptors only when the base declines. Reads cover identity, text, ordering
 * and the owning formula, while writes are limited to name, body and position. Wrapped change
 * notifications become queued property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Every interface view property below returns the same wrapped parameter.
    /// </summary>
    internal class FormulaParameterImpl : ModelObjectImpl, IFormulaParameterImpl
    {
        #region .ctor
        /// <summary>
        /// The wrapped parameter is stored in a typed property so the members below reach
        /// IFormulaParameter without a cast.
        /// </summary>
        internal FormulaParameterImpl(ObjectManager objectManager, IFormulaParameter fullMdmFormulaParameter)
            : base(objectManager, Meta.FormulaParameter, fullMdmFormulaParameter, true)
        {
            this.FormulaParameter = fullMdmFormulaParameter;
        }
        #endregion

        #region Interface properties
        public IFormulaParameter FormulaParameter { get; }
        #endregion

        #region IAbleToHaveChangeableNameImpl Members
        public IAbleToHaveChangeableName AbleToHaveChangeableName { get { return this.FormulaParameter; } }
        #endregion

        #region IAbleToHaveIdImpl Members
        public IAbleToHaveId AbleToHaveId { get { return this.FormulaParameter; } }
        #endregion

        #region IAbleToHaveNameImpl Members
        public IAbleToHaveName AbleToHaveName { get { return this.FormulaParameter; } }
        #endregion

        #region IDeleteableApiObjectImpl Members
        public IDeleteableApiObject DeleteableApiObject { get { return this.FormulaParameter; } }
        #endregion

        #region Overrides
        /// <summary>
        /// Delete is the only operation handled at this level, so any other index the base does not
        /// take returns false.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // IntfDeleteableApiObject operations
            else if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                FormulaParameter.Delete();
                return operationImpl.ReturnVoid();
            }
            return false;
        }
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // IntfAbleToHaveChangeableName
            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.FormulaParameter, index))
            {
                value = FormulaParameter.Name;
                return true;
            }

            // FormulaParameter
            else if (Meta.FormulaParameter.Body.Match(index))
            {
                value = this.FormulaParameter.Body;
                return true;
            }
            else if (Meta.FormulaParameter.Position.Match(index))
            {
                value = this.FormulaParameter.Position;
                return true;
            }
            else if (Meta.FormulaParameter.Formula.Match(index))
            {
                // The owning formula is returned as object data from ObjectManager, and it has no
                // SetValue branch, so it can only be read here.
                value = this.ObjectManager.GetApiObjectData(this.FormulaParameter.Formula);
                return true;
            }

            // IntfAbleToHaveId
            else if (Meta.IntfAbleToHaveId.Id.Match(Meta.FormulaParameter, index))
            {
                value = FormulaParameter.Id;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Each write assigns only when the value differs. Formula and Id have no branch, so
        /// writing them returns false unless the base handles them.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.FormulaParameter, index))
            {
                var formulaParameterValue = FormulaParameter.Name;
                var participantValue = (string)value;
                // String != compares by value, so writing the current name again performs no
                // assignment.
                if (formulaParameterValue != participantValue) FormulaParameter.Name = participantValue;
                return true;
            }


            else if (Meta.FormulaParameter.Body.Match(index))
            {
                var formulaParameterValue = this.FormulaParameter.Body;
                var participantValue = (string)value;
                if (formulaParameterValue != participantValue) this.FormulaParameter.Body = participantValue;
                return true;
            }
            else if (Meta.FormulaParameter.Position.Match(index))
            {
                var formulaParameterValue = this.FormulaParameter.Position;
                // Position is unboxed as int, so a boxed value of another numeric type, such as a
                // long, throws InvalidCastException.
                var participantValue = (int)value;
                if (formulaParameterValue != participantValue) this.FormulaParameter.Position = participantValue;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Runs after the base. Formula and Id still raise events here, although neither can be
        /// written through SetValue.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // FormulaParameter
            switch (propertyName)
            {
                case "Name": this.EnqueuePropertyEvent(Meta.FormulaParameter, Meta.IntfAbleToHaveChangeableName.Name); break;
                case "Body": this.EnqueuePropertyEvent(Meta.FormulaParameter.Body); break;
                case "Position": this.EnqueuePropertyEvent(Meta.FormulaParameter.Position); break;
                case "Formula": this.EnqueuePropertyEvent(Meta.FormulaParameter.Formula); break;
                case "Id": this.EnqueuePropertyEvent(Meta.FormulaParameter, Meta.IntfAbleToHaveId.Id); break;
            }
        }
        #endregion
    }
}
