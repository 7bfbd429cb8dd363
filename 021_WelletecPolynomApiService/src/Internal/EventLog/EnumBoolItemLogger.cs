/*
 * Logs value changes and deletions of boolean choice-list items. LogValueChanging runs the
 * supplied change and then records ChoiceListValueChanging with the property name and the old and
 * new values; if anything in the try throws, it records the error variant with the exception
 * message and rethrows. LogDeleting passes removal to the PropertyDefinitionLogger, and
 * description changes come from the base class.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
    public class EnumBoolItemLogger : EnumWithDescriptionItemLogger
    {
        private readonly PropertyDefinitionLogger _propDefLogger;

        public EnumBoolItemLogger(EventLogger logger, PropertyDefinitionLogger propDefLogger) : base(logger)
        {
            _propDefLogger = propDefLogger;
        }

        public void LogValueChanging(
            Action action, IEnumBoolItem enumBoolItem, IEnumBoolPropertyDefinition propDef, bool oldValue, bool newValue)
        {
            var propDefName = propDef.Name;
            // bool formats as True or False, and both strings are built before the change runs, so
            // the record shows the values as they were passed in.
            var oldValueStr = oldValue.ToString();
            var newValueStr = newValue.ToString();

            try
            {
                action.Invoke();
                _logger.AddEventRecord(EventKind.ChoiceListValueChanging,
                    new[] { propDefName, oldValueStr, newValueStr }, propDef.ObjectId, enumBoolItem.TypeId, Guid.Empty);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ChoiceListValueChanging_Error,
                    new[] { propDefName, oldValueStr, newValueStr, ex.Message }, propDef.ObjectId, enumBoolItem.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogDeleting(Action<IEnumBoolPropertyDefinition, IEnumBoolItem> action, IEnumBoolItem enumBoolItem, IEnumBoolPropertyDefinition propDef)
        {
            // Puts the property definition before the item in the argument order and passes the
            // action on without running it here.
            _propDefLogger.LogRemovingEnumBoolItem(action, propDef, enumBoolItem);
        }
    }
}
