/*
 * Exposes the input-command settings of a finish event definition as read-only properties backed
 * by private fields. Each getter passes its field by reference to RequestData, together with the
 * type meta and the interface member meta. SetValue writes a value for a given member index into
 * those same fields, and the base class gets the first chance at every index.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class FinishEventDefinition : BusinessProcessItemDefinition, IFinishEventDefinition
    {
        /// <summary>
        /// Backing fields for the properties below. They are passed by reference to RequestData and
        /// assigned in SetValue, so their types must match the casts there.
        /// </summary>
        private TicketStatus _inputStatusValue;
        private string _inputCommandName;
        private int _inputCommandIconCode;
        private string _inputEventHeaderFoundation;
        private string _inputNotificationHeader;

        public FinishEventDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        #region Implementation of IBusinessProcessItemDefinitionWithInputCommand

        /// <summary>
        /// Interface members are identified by pairing the interface member meta with
        /// Meta.FinishEventDefinition. SetValue uses the same pair to match an index.
        /// </summary>
        public TicketStatus InputStatusValue => RequestData(Meta.FinishEventDefinition,
            Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue, ref _inputStatusValue);

        public string InputCommandName => RequestData(Meta.FinishEventDefinition,
            Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName, ref _inputCommandName);

        public int InputCommandIconCode => RequestData(Meta.FinishEventDefinition,
            Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode, ref _inputCommandIconCode);

        public string InputEventHeaderFoundation => RequestData(Meta.FinishEventDefinition,
            Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation, ref _inputEventHeaderFoundation);

        public string InputNotificationHeader => RequestData(Meta.FinishEventDefinition,
            Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader, ref _inputNotificationHeader);

        #endregion

        #region Overrides of GraphObject

        /// <summary>
        /// Returns true once some level has consumed the index. False tells the caller that neither
        /// this class nor the base knows it. The checks run in order and the first match wins.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue.Match(Meta.FinishEventDefinition, index))
            {
                // These are unboxing casts, so a value of a different type throws
                // InvalidCastException here instead of being ignored. A null value also throws for
                // the TicketStatus and int fields.
                _inputStatusValue = (TicketStatus)value;
                return true;
            }
            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName.Match(Meta.FinishEventDefinition, index))
            {
                _inputCommandName = (string)value;
                return true;
            }
            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode.Match(Meta.FinishEventDefinition, index))
            {
                _inputCommandIconCode = (int)value;
                return true;
            }
            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation.Match(Meta.FinishEventDefinition, index))
            {
                _inputEventHeaderFoundation = (string)value;
                return true;
            }
            if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader.Match(Meta.FinishEventDefinition, index))
            {
                _inputNotificationHeader = (string)value;
                return true;
            }
            return false;
        }

        #endregion
    }
}
