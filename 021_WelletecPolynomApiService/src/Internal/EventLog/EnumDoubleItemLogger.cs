/*
 * Follows the same flow as the other enum item loggers, but for double-valued choice-list items.
 * The change action runs inside a try, and a success or error event is written with the property
 * definition's ObjectId and the item's TypeId. Deletion logging goes through the
 * PropertyDefinitionLogger.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using System.Globalization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
    public class EnumDoubleItemLogger : EnumWithDescriptionItemLogger
    {
        private readonly PropertyDefinitionLogger _propDefLogger;

        public EnumDoubleItemLogger(EventLogger logger, PropertyDefinitionLogger propDefLogger) : base(logger)
        {
            _propDefLogger = propDefLogger;
        }

        public void LogValueChanging(
            Action action, IEnumDoubleItem enumDoubleItem, IEnumDoublePropertyDefinition propDef, double oldValue, double newValue)
        {
            var propDefName = propDef.Name;
            // Invariant culture keeps the logged text the same on every machine, so 1.5 is written
            // as 1.5 and never as 1,5 under a comma-decimal culture.
            var oldValueStr = oldValue.ToString(CultureInfo.InvariantCulture);
            var newValueStr = newValue.ToString(CultureInfo.InvariantCulture);

            try
            {
                action.Invoke();
                // This line is reached only if the change returned; a failure while writing this
                // record also ends up in the catch below.
                _logger.AddEventRecord(EventKind.ChoiceListValueChanging,
                    new[] { propDefName, oldValueStr, newValueStr }, propDef.ObjectId, enumDoubleItem.TypeId, Guid.Empty);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ChoiceListValueChanging_Error,
                    new[] { propDefName, oldValueStr, newValueStr, ex.Message }, propDef.ObjectId, enumDoubleItem.TypeId, Guid.Empty);
                throw;
            }
        }

        public void LogDeleting(Action<IEnumDoublePropertyDefinition, IEnumDoubleItem> action, IEnumDoubleItem enumDoubleItem, IEnumDoublePropertyDefinition propDef)
        {
            _propDefLogger.LogRemovingEnumDoubleItem(action, propDef, enumDoubleItem);
        }
    }
}
