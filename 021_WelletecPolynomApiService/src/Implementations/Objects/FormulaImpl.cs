/*
 * Exposes a FullMdm formula to the API through byte-index dispatch. Each override first offers the
 * request to ModelObjectImpl and handles it itself only when the base returns false, matching the
 * index against Meta.Formula and shared interface descriptors. Operations read positional
 * parameters from the operation object and call the wrapped IFormula. They hand back either object
 * data built by ObjectManager or a void result, while property reads and writes go through
 * GetValue and SetValue and member collections are built as CollectionImpl instances.
 * Property-change notifications from the wrapped formula are translated by name into queued
 * property events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Exceptions;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Every interface view property below returns the same wrapped formula, so this one object
    /// backs all of those interfaces at once.
    /// </summary>
    internal class FormulaImpl : ModelObjectImpl, IFormulaImpl
    {
        #region .ctor
        /// <summary>
        /// The wrapped formula is kept in a typed property as well as being handed to the base, so
        /// the members below reach IFormula without a cast.
        /// </summary>
        internal FormulaImpl(ObjectManager objectManager, IFormula fullMdmFormula)
            : base(objectManager, Meta.Formula, fullMdmFormula, true)
        {
            this.Formula = fullMdmFormula;
        }
        #endregion

        #region Interface properties
        public IFormula Formula { get; }
        #endregion

        #region IAbleToHaveChangeableNameImpl Members
        public IAbleToHaveChangeableName AbleToHaveChangeableName { get { return this.Formula; } }
        #endregion

        #region IAbleToHaveDescriptionImpl Members
        public IAbleToHaveDescription AbleToHaveDescription { get { return this.Formula; } }
        #endregion

        #region IAbleToHaveIdImpl Members
        public IAbleToHaveId AbleToHaveId { get { return this.Formula; } }
        #endregion

        #region IAbleToHaveNameImpl Members
        public IAbleToHaveName AbleToHaveName { get { return this.Formula; } }
        #endregion

        #region IBaseGroupMemberImpl Members
        public IBaseGroupMember BaseGroupMember { get { return this.Formula; } }
        #endregion

        #region ICodeableApiObjectImpl Members
        public ICodeableApiObject CodeableApiObject { get { return this.Formula; } }
        #endregion

        #region IDeleteableApiObjectImpl Members
        public IDeleteableApiObject DeleteableApiObject { get { return this.Formula; } }
        #endregion

        #region Overrides
        /// <summary>
        /// Returns whatever ReturnResult or ReturnVoid yields for the branch that matched, or false
        /// when the index names none of the formula's operations.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // Formula operations
            if (Meta.Formula.CreateParameterByNameAndBodyAndIdAndStorageType.Match(index))
            {
                // Arguments are read by position: 0 is the name, 1 the body, 2 an optional id and
                // 3 the storage type as a raw byte.
                var name = operationImpl.GetParam<string>(0);
                var body = operationImpl.GetParam<string>(1);
                var id = operationImpl.GetParam<Guid?>(2);
                var storageType = operationImpl.GetParam<byte>(3);
                // The byte is cast straight to ObjectStorageType, and this path creates the
                // parameter without first looking for an existing one of the same name, which
                // ExecuteOperationManualRealization does.
                var parameter = this.Formula.CreateParameter(name, body, id, (Welletec.Polynom.Api.ObjectStorageType)storageType);
                // The caller receives object data from ObjectManager rather than the wrapper
                // object itself.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(parameter));
            }
            else if (Meta.Formula.EvaluateAsync.Match(index))
            {
                // The task is not awaited here; it is passed as is to ObjectManager.GetData, which
                // builds the returned data from it.
                var task = this.Formula.EvaluateAsync();
                return operationImpl.ReturnResult(this.ObjectManager.GetData(task));
            }
            else if (Meta.Formula.EvaluateByProperty.Match(index))
            {
                // The property argument arrives as a PropertyImpl, and its wrapped Property is
                // what gets evaluated.
                var propertyImpl = operationImpl.GetParamImpl<PropertyImpl>(0);
                propertyImpl.EnsureValidOrNull(nameof(propertyImpl));
                var property = propertyImpl?.Property;
                // Both the formula and the property are switched to their properties-extension
                // wrapper types through GetWrapper before Evaluate is called.
                var formulaResult = this.Formula.GetWrapper<Wrapper.Properties.Extensions.Model.Formulas.IFormula>()!.Evaluate(property.GetWrapper<Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IContractProperty>()!);
                // The property's Definition is passed along with the raw result, so the conversion
                // to API data can depend on that property.
                var apiData = this.ObjectManager.GetApiPropValueData(formulaResult, property.Definition);
                return operationImpl.ReturnResult(apiData);
            }
            else if (Meta.Formula.MoveToByDestinationGroup.Match(index))
            {
                // Because of the ?. access, a null group argument stays null and is passed
                // unchanged to MoveTo.
                var destinationGroupImpl = operationImpl.GetParamImpl<FormulaGroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                var destinationGroup = destinationGroupImpl?.FormulaGroup;
                this.Formula.MoveTo(destinationGroup);
                return operationImpl.ReturnVoid();
            }

            // IntfDeleteableApiObject operations
            else if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Delete is matched through the shared IntfDeleteableApiObject descriptor rather
                // than Meta.Formula, against the same index.
                Formula.Delete();
                return operationImpl.ReturnVoid();
            }

            else if (Meta.Formula.CanMoveToByDestinationGroup.Match(index))
            {
                // Arguments are handled as in the move branch, but only the Boolean from CanMoveTo
                // is returned and nothing is moved.
                var destinationGroupImpl = operationImpl.GetParamImpl<FormulaGroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                var destinationGroup = destinationGroupImpl?.FormulaGroup;
                return operationImpl.ReturnResult(this.Formula.CanMoveTo(destinationGroup));
            }
            else if (Meta.Formula.CopyToByFormulaGroupAndNameOfCopy.Match(index))
            {
                var formulaGroupImpl = operationImpl.GetParamImpl<FormulaGroupImpl>(0);
                formulaGroupImpl.EnsureValidOrNull(nameof(formulaGroupImpl));
                var formulaGroup = formulaGroupImpl?.FormulaGroup;
                var nameOfCopy = operationImpl.GetParam<string>(1);
                // The copy is created in the given group under nameOfCopy and returned as object
                // data, not as the wrapper.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.Formula.CopyTo(formulaGroup, nameOfCopy)));
            }
            return false;
        }
        /// <summary>
        /// For a matching index, this builds a CollectionImpl over the wrapped collection, with
        /// this object as owner and the caller's collectionId. It returns the collection's IsAlive
        /// result, not the collection itself.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            // Formula collections
            if (Meta.Formula.Parameters.Match(index))
            {
                // Both formula collections use ObjectManager.PropertiesModelRegistry as their
                // registry.
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.Formula.Parameters, collectionId).IsAlive();
            }
            else if (Meta.Formula.AllAppointers.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.Formula.AllAppointers, collectionId).IsAlive();
            }

            return false;
        }
        /// <summary>
        /// Descriptors shared across types, such as Name, Code, Description, OwnerBaseGroup and Id,
        /// are matched with Meta.Formula as the owning type. Body and OwnerGroup are formula
        /// descriptors and are matched on the index alone.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // IntfAbleToHaveChangeableName
            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Formula, index))
            {
                value = Formula.Name;
                return true;
            }

            // IntfCodeableApiObject
            else if (Meta.IntfCodeableApiObject.Code.Match(Meta.Formula, index))
            {
                value = Formula.Code;
                return true;
            }

            // IntfAbleToHaveDescription
            else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Formula, index))
            {
                value = Formula.Description;
                return true;
            }

            // Formula
            else if (Meta.Formula.Body.Match(index))
            {
                value = this.Formula.Body;
                return true;
            }

            // IntfBaseGroupMember
            else if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Formula, index))
            {
                // Group references are returned as object data from ObjectManager, not as wrapper
                // objects.
                value = this.ObjectManager.GetApiObjectData(Formula.OwnerBaseGroup);
                return true;
            }

            //Formula
            else if (Meta.Formula.OwnerGroup.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.Formula.OwnerGroup);
                return true;
            }

            // IntfAbleToHaveId
            else if (Meta.IntfAbleToHaveId.Id.Match(Meta.Formula, index))
            {
                value = Formula.Id;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Each branch reads the current value and assigns only when the new one differs, so
        /// writing an unchanged value leaves the wrapped formula untouched. The incoming object is
        /// cast directly, so a value of the wrong type throws InvalidCastException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Formula, index))
            {
                var formulaValue = Formula.Name;
                var participantValue = (string)value;
                // Strings compare by value here, so setting Name from "A" to "A" performs no
                // assignment.
                if (formulaValue != participantValue) Formula.Name = participantValue;
                return true;
            }


            else if (Meta.IntfCodeableApiObject.Code.Match(Meta.Formula, index))
            {
                var formulaValue = Formula.Code;
                var participantValue = (string)value;
                if (formulaValue != participantValue) Formula.Code = participantValue;
                return true;
            }


            else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Formula, index))
            {
                var formulaValue = Formula.Description;
                var participantValue = (string)value;
                if (formulaValue != participantValue) Formula.Description = participantValue;
                return true;
            }


            else if (Meta.Formula.Body.Match(index))
            {
                var formulaValue = this.Formula.Body;
                var participantValue = (string)value;
                if (formulaValue != participantValue) this.Formula.Body = participantValue;
                return true;
            }


            else if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Formula, index))
            {
                var formulaValue = Formula.OwnerBaseGroup;
                // The incoming object data is resolved to an IBaseGroupImpl through ObjectManager,
                // and a null result yields a null group.
                var participantValue = this.ObjectManager.GetObjectImpl<IBaseGroupImpl>((ApiObjectData)value, true)?.BaseGroup;
                // Groups are compared by reference, so only a different instance triggers the
                // assignment.
                if (!ReferenceEquals(formulaValue, participantValue)) Formula.OwnerBaseGroup = participantValue;
                return true;
            }
            else if (Meta.Formula.OwnerGroup.Match(index))
            {
                var formulaValue = this.Formula.OwnerGroup;
                // Same resolution as above, but to an IFormulaGroupImpl and its FormulaGroup.
                var participantValue = this.ObjectManager.GetObjectImpl<IFormulaGroupImpl>((ApiObjectData)value, true)?.FormulaGroup;
                if (!ReferenceEquals(formulaValue, participantValue)) this.Formula.OwnerGroup = participantValue;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Runs after the base has processed the same notification. Names not listed in the switch
        /// enqueue nothing at this level.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Formula
            switch (propertyName)
            {
                // Interface-level properties are enqueued with Meta.Formula as the owning type,
                // while Body and OwnerGroup pass only their formula descriptor.
                case "Name": this.EnqueuePropertyEvent(Meta.Formula, Meta.IntfAbleToHaveChangeableName.Name); break;
                case "Code": this.EnqueuePropertyEvent(Meta.Formula, Meta.IntfCodeableApiObject.Code); break;
                case "Description": this.EnqueuePropertyEvent(Meta.Formula, Meta.IntfAbleToHaveDescription.Description); break;
                case "Body": this.EnqueuePropertyEvent(Meta.Formula.Body); break;
                case "OwnerBaseGroup": this.EnqueuePropertyEvent(Meta.Formula, Meta.IntfBaseGroupMember.OwnerBaseGroup); break;
                case "OwnerGroup": this.EnqueuePropertyEvent(Meta.Formula.OwnerGroup); break;
                case "Id": this.EnqueuePropertyEvent(Meta.Formula, Meta.IntfAbleToHaveId.Id); break;
            }
        }

        /// <summary>
        /// Offers a second handler for parameter creation that validates the name before creating
        /// anything. It follows the same base-first pattern and returns false for every other
        /// index.
        /// </summary>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperationManualRealization(operationImpl, index))
            {
                return true;
            }

            // Formula operations
            if (Meta.Formula.CreateParameterByNameAndBodyAndIdAndStorageType.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);
                // The name test uses string ==, which is ordinal and case-sensitive, so an
                // existing parameter "x" blocks "x" but not "X".
                if (this.Formula.Parameters.Any(t => t.Name == name))
                {
                    // The message is the FormulaParameterAlreadyExists resource in ObjectManager's
                    // current culture, with the rejected name as its single format argument.
                    throw new InvalidParameterException(
                        string.Format(
                            ErrorStrings.ResourceManager.GetString("FormulaParameterAlreadyExists", this.ObjectManager.CurrentCultureInfo),
                            name));
                }
                // The remaining arguments are read only after the name has passed, using the same
                // positions and byte cast as ExecuteOperation.
                var body = operationImpl.GetParam<string>(1);
                var id = operationImpl.GetParam<Guid?>(2);
                var storageType = operationImpl.GetParam<byte>(3);
                var parameter = this.Formula.CreateParameter(name, body, id, (Welletec.Polynom.Api.ObjectStorageType)storageType);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(parameter));
            }

            return false;
        }
        #endregion
    }
}
