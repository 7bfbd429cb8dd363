/*
 * Logs changes and deletions of integer choice-list items in the same way as the boolean and
 * double loggers. A change is executed first and then recorded as a success, or recorded as an
 * error and rethrown.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
    public class EnumIntItemLogger : EnumWithDescriptionItemLogger
    {
        private readonly PropertyDefinitionLogger _propDefLogger;

        public EnumIntItemLogger(EventLogger logger, PropertyDefinitionLogger propDefLogger) : base(logger)
        {
            _propDefLogger = propDefLogger;
        }

        public void LogValueChanging(
            Action action, IEnumIntItem enumIntItem, IEnumIntPropertyDefinition propDef, int oldValue, int newValue)
        {
            var propDefName = propDef.Name;
            // Uses the current culture's default integer format, unlike the double logger's
            // invariant formatting.
            var oldValueStr = oldValue.ToString();
            var newValueStr = newValue.ToString();

            try
            {
                action.Invoke();
                _logger.AddEventRecord(EventKind.ChoiceListValueChanging,
                    new[] { propDefName, oldValueStr, newValueStr }, propDef.ObjectId, enumIntItem.TypeId, Guid.Empty);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ChoiceListValueChanging_Error,
                    new[] { propDefName, oldValueStr, newValueStr, ex.Message }, propDef.ObjectId, enumIntItem.TypeId, Guid.Empty);
                // Rethrowing with throw; keeps the original stack trace, so the caller still sees
                // the change's exception after it is logged.
                throw;
            }
        }

        public void LogDeleting(Action<IEnumIntPropertyDefinition, IEnumIntItem> action, IEnumIntItem enumIntItem, IEnumIntPropertyDefinition propDef)
        {
            // Only forwards, with the property definition placed before the item; the action is
            // not run here.
            _propDefLogger.LogRemovingEnumIntItem(action, propDef, enumIntItem);
        }
    }
}
