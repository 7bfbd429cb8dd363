/*
 * Exposes a comparing condition definition to API clients. Name, code, IsMandatory, Operation and
 * Options can be read and written. The link definition, source, destination and current type can
 * only be read. Delete is the only operation handled here, and metadata is served through the
 * manual getter. Writes compare the current value first and skip unchanged ones.
 * ProcessPropertyChangedEvent maps the wrapped object's change notices by property name to queued
 * events. The interface-view properties return the same wrapped object under each interface it
 * implements.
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

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ComparingConditionDefinitionImpl : ModelObjectImpl, IComparingConditionDefinitionImpl
    {
        /// <summary>
        /// Passes true as the base's fourth argument, as the definition end class does.
        /// </summary>
        internal ComparingConditionDefinitionImpl(ObjectManager objectManager, IComparingConditionDefinition fullMdmComparingConditionDefinition) : base(objectManager, Meta.ComparingConditionDefinition, fullMdmComparingConditionDefinition, true)
        {
            ComparingConditionDefinition = fullMdmComparingConditionDefinition;
        }

        public IComparingConditionDefinition ComparingConditionDefinition { get; }

        /// <summary>
        /// These four views are the wrapped definition itself, typed as the interfaces it
        /// implements.
        /// </summary>
        public IAbleToHaveChangeableName AbleToHaveChangeableName => ComparingConditionDefinition;

        public IAbleToHaveName AbleToHaveName => ComparingConditionDefinition;

        public ICodeableApiObject CodeableApiObject => ComparingConditionDefinition;

        public IDeleteableApiObject DeleteableApiObject => ComparingConditionDefinition;

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            #region Delete

            // Delete is matched by its interface descriptor alone, and the call returns nothing to
            // the client.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {

                ComparingConditionDefinition.Delete();
                return operationImpl.ReturnVoid();
            }
            #endregion

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            // Name and Code come from shared interfaces, so their descriptors are matched together
            // with this class's meta to tell them apart from other classes' members.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ComparingConditionDefinition, index))
            {
                value = ComparingConditionDefinition.Name;
                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.ComparingConditionDefinition, index))
            {
                value = ComparingConditionDefinition.Code;
                return true;
            }

            if (Meta.ComparingConditionDefinition.IsMandatory.Match(index))
            {
                value = ComparingConditionDefinition.IsMandatory;
                return true;
            }

            if (Meta.ComparingConditionDefinition.Operation.Match(index))
            {
                value = ComparingConditionDefinition.Operation;
                return true;
            }

            if (Meta.ComparingConditionDefinition.Options.Match(index))
            {
                value = ComparingConditionDefinition.Options;
                return true;
            }

            #region Link LinkDefinition: ILinkDefinitionImpl

            // The three link properties are converted to ApiObjectData and have no setter below,
            // so clients can only read them.
            if (Meta.ComparingConditionDefinition.LinkDefinition.Match(index))
            {
                value = ObjectManager.GetApiObjectData(ComparingConditionDefinition.LinkDefinition);
                return true;
            }
            #endregion

            #region Link Source: ILinkDefinitionEndImpl

            if (Meta.ComparingConditionDefinition.Source.Match(index))
            {
                value = ObjectManager.GetApiObjectData(ComparingConditionDefinition.Source);
                return true;
            }
            #endregion

            #region Link Destination: ILinkDefinitionEndImpl

            if (Meta.ComparingConditionDefinition.Destination.Match(index))
            {
                value = ObjectManager.GetApiObjectData(ComparingConditionDefinition.Destination);
                return true;
            }
            #endregion

            if (Meta.ComparingConditionDefinition.CurrentType.Match(index))
            {
                // CurrentType is converted to int before it is boxed, so the client receives a
                // plain integer. It has no setter.
                value = (int)ComparingConditionDefinition.CurrentType;
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ComparingConditionDefinition, index))
            {
                // Each setter reads the current value first and writes only on change, yet always
                // reports true for a matched index.
                var curValue = ComparingConditionDefinition.Name;
                // Name and Code accept a string or null; any other type throws
                // InvalidCastException.
                var newValue = (string)value;
                if (curValue != newValue)
                    ComparingConditionDefinition.Name = newValue;
                return true;
            }

            if (Meta.IntfCodeableApiObject.Code.Match(Meta.ComparingConditionDefinition, index))
            {
                var curValue = ComparingConditionDefinition.Code;
                var newValue = (string)value;
                if (curValue != newValue)
                    ComparingConditionDefinition.Code = newValue;
                return true;
            }

            if (Meta.ComparingConditionDefinition.IsMandatory.Match(index))
            {
                var curValue = ComparingConditionDefinition.IsMandatory;
                // Unboxing needs the exact type: a boxed bool works, but any other boxed type
                // throws InvalidCastException.
                var newValue = (bool)value;
                if (curValue != newValue)
                    ComparingConditionDefinition.IsMandatory = newValue;
                return true;
            }

            if (Meta.ComparingConditionDefinition.Operation.Match(index))
            {
                var curValue = ComparingConditionDefinition.Operation;
                // Operation needs a boxed int. A boxed long 5 throws InvalidCastException even
                // though its value fits.
                var newValue = (int)value;
                if (curValue != newValue)
                    ComparingConditionDefinition.Operation = newValue;
                return true;
            }

            if (Meta.ComparingConditionDefinition.Options.Match(index))
            {
                var curValue = ComparingConditionDefinition.Options;
                // Options follows the same rule as Operation: the value must be a boxed int.
                var newValue = (int)value;
                if (curValue != newValue)
                    ComparingConditionDefinition.Options = newValue;
                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base handles its own names first, then each match below queues one event and
            // returns.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            if (propertyName == "Name")
            {
                // Interface members are queued with the class meta plus the interface descriptor,
                // mirroring how GetValue matches them.
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition, Meta.IntfAbleToHaveChangeableName.Name);
                return;
            }

            if (propertyName == "Code")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition, Meta.IntfCodeableApiObject.Code);
                return;
            }

            if (propertyName == "IsMandatory")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.IsMandatory);
                return;
            }

            if (propertyName == "Operation")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.Operation);
                return;
            }

            if (propertyName == "Options")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.Options);
                return;
            }

            if (propertyName == "LinkDefinition")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.LinkDefinition);
                return;
            }

            if (propertyName == "Source")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.Source);
                return;
            }

            if (propertyName == "Destination")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.Destination);
                return;
            }

            // CurrentType changes are queued even though clients cannot write it, so readers still
            // receive updates.
            if (propertyName == "CurrentType")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.CurrentType);
                return;
            }
        }

        protected override bool GetValueManual(byte index, out object value)
        {
            // The manual getter runs its base first, then adds Metadata, which no generated branch
            // above covers.
            if (base.GetValueManual(index, out value)) return true;

            #region Getting Metadata

            if (Meta.ComparingConditionDefinition.Metadata.Match(index))
            {
                // Metadata is built by ObjectManager from the wrapped definition rather than read
                // from a property on it.
                value = ObjectManager.GetApiComparingConditionDefinitionMeta(ComparingConditionDefinition);
                return true;
            }
            #endregion

            return false;
        }

        protected override void ProcessPropertyChangedEventManual(IPublisher publisher, string propertyName)
        {
            #region Processing Metadata getting event

            // Only the "Metadata" name is handled here; any other name produces no event from this
            // method.
            if (propertyName == "Metadata")
            {
                EnqueuePropertyEvent(Meta.ComparingConditionDefinition.Metadata);
                return;
            }
            #endregion
        }
    }
}
