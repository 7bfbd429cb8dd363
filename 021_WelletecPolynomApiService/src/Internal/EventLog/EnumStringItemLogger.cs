/*
 * Logs value changes and deletions of string choice-list items, running the change before anything
 * is recorded. The event or error record carries the property name, old value and new value, plus
 * the exception message on failure.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
    public class EnumStringItemLogger : EnumWithDescriptionItemLogger
    {
        private readonly PropertyDefinitionLogger _propDefLogger;

        public EnumStringItemLogger(EventLogger logger, PropertyDefinitionLogger propDefLogger) : base(logger)
        {
            _propDefLogger = propDefLogger;
        }

        public void LogValueChanging(
            Action action, IEnumStringItem enumStringItem, IEnumStringPropertyDefinition propDef, string oldValue, string newValue)
        {
            var propDefName = propDef.Name;
            // Strings need no formatting, so the values go into the record exactly as given.
            var oldValueStr = oldValue;
            var newValueStr = newValue;

            try
            {
                action.Invoke();
                _logger.AddEventRecord(EventKind.ChoiceListValueChanging,
                    new[] { propDefName, oldValueStr, newValueStr }, propDef.ObjectId, enumStringItem.TypeId, Guid.Empty);
            }
            catch (Exception ex)
            {
                // The error record adds ex.Message as a fourth element after the three used on
                // success.
                _logger.AddErrorRecord(EventKind.ChoiceListValueChanging_Error,
                    new[] { propDefName, oldValueStr, newValueStr, ex.Message }, propDef.ObjectId, enumStringItem.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogDeleting(Action<IEnumStringPropertyDefinition, IEnumStringItem> action, IEnumStringItem enumStringItem, IEnumStringPropertyDefinition propDef)
        {
            // Deletion logging is handled for all four item types through
            // PropertyDefinitionLogger.
            _propDefLogger.LogRemovingEnumStringItem(action, propDef, enumStringItem);
        }
    }
}
