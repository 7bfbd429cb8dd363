/*
 * Adapts one wrapped finish event definition model object to the API object layer. Property reads
 * by metadata index go to the base class chain first and then fall through to five input-command
 * properties, which are read from the same wrapped object viewed as
 * IBusinessProcessItemDefinitionWithInputCommand. Writes are only passed to the base, so those
 * five properties have no write path here. Property-change notifications from the wrapped object
 * are handled by the base first, then mapped by property name to queued property events keyed on
 * the finish event definition metadata.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Metadata.Meta;
    using Polynom.Common.Subscriptions;
    using Welletec.Polynom.Api;
    using Wrapper.FullMdm.Interfaces;
    using Internal;
    using Interfaces;
    using Collections;
    using Operations;
    using Metadata.Base;
    using Wrapper.FullMdm.Settings;
    using Wrapper.FullMdm.Model;

    /// <summary>
    /// Each instance wraps the one model object passed at construction, and the base receives that
    /// same object with the FinishEventDefinition metadata, so lookups in the base and here refer
    /// to a single model object.
    /// </summary>
    internal class FinishEventDefinitionImpl : BusinessProcessItemDefinitionImpl, IFinishEventDefinitionImpl
    {
        internal FinishEventDefinitionImpl(ObjectManager objectManager, IFinishEventDefinition fullMdmFinishEventDefinition) : base(objectManager, Meta.FinishEventDefinition, fullMdmFinishEventDefinition)
        {
            this.FinishEventDefinition = fullMdmFinishEventDefinition;
        }

        /// <summary>
        /// The typed model object; every property read in GetValue goes through it, directly or
        /// through the interface view below.
        /// </summary>
        public IFinishEventDefinition FinishEventDefinition { get; }

        /// <summary>
        /// Returns the same object as FinishEventDefinition, typed by the input-command interface
        /// so that the property reads and the nameof case labels use that interface's members.
        /// </summary>
        public IBusinessProcessItemDefinitionWithInputCommand BusinessProcessItemDefinitionWithInputCommand
        {
            get
            {
                return this.FinishEventDefinition;
            }
        }

        /// <summary>
        /// Returns true when some class in the chain matched the index and set value, and false
        /// when none did. The base is asked first, so an index it matches never reaches the checks
        /// below.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Match is given the FinishEventDefinition metadata as well as the index, because
            // these members belong to the interface metadata and must be resolved for this class.
            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue.Match(Meta.FinishEventDefinition, index))
            {
                // The status is cast to byte, so callers receive its numeric code rather than a
                // value of its own type.
                value = (byte)this.BusinessProcessItemDefinitionWithInputCommand.InputStatusValue;
                return true;
            }

            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName.Match(Meta.FinishEventDefinition, index))
            {
                value = this.BusinessProcessItemDefinitionWithInputCommand.InputCommandName;
                return true;
            }

            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode.Match(Meta.FinishEventDefinition, index))
            {
                value = this.BusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode;
                return true;
            }

            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation.Match(Meta.FinishEventDefinition, index))
            {
                value = this.BusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation;
                return true;
            }

            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader.Match(Meta.FinishEventDefinition, index))
            {
                value = this.BusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds no writable properties: every write is either handled by the base or reported as
        /// unhandled by returning false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base handles the notification first, so events for properties it knows are raised
        /// before the name lookup here.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names not listed fall through and raise no event. The labels use nameof on the
            // interface members so that they match the property names the model raises.
            switch (propertyName)
            {
                case nameof(IBusinessProcessItemDefinitionWithInputCommand.InputStatusValue):
                    this.EnqueuePropertyEvent(Meta.FinishEventDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue);
                    break;
                case nameof(IBusinessProcessItemDefinitionWithInputCommand.InputCommandName):
                    this.EnqueuePropertyEvent(Meta.FinishEventDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName);
                    break;
                case nameof(IBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode):
                    this.EnqueuePropertyEvent(Meta.FinishEventDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode);
                    break;
                case nameof(IBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation):
                    this.EnqueuePropertyEvent(Meta.FinishEventDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation);
                    break;
                case nameof(IBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader):
                    this.EnqueuePropertyEvent(Meta.FinishEventDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader);
                    break;
            }
        }
    }
}
