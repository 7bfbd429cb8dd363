/*
 * Holds the EventLogger that the bool, double, int and string item loggers each pass up, and logs
 * description changes for all of them. It runs the change first and then writes a
 * description-changing event or its error variant.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;
    public abstract class EnumWithDescriptionItemLogger
    {
        /// <summary>
        /// Protected so that subclasses write their value-changing records through the same logger.
        /// </summary>
        protected readonly EventLogger _logger;

        protected EnumWithDescriptionItemLogger(EventLogger logger)
        {
            _logger = logger;
        }

        public void LogDescriptionChanging(
            Action action, IEnumWithDescriptionItem enumWithDescriptionItem, IEnumWithDescriptionPropertyDefinition propDef, string oldValue, string newValue)
        {
            var propDefName = propDef.Name;

            try
            {
                action.Invoke();
                _logger.AddEventRecord(EventKind.ChoiceListValueDescriptionChanging,
                    new[] { propDefName, oldValue, newValue }, propDef.ObjectId, enumWithDescriptionItem.TypeId, Guid.Empty);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ChoiceListValueDescriptionChanging_Error,
                    new[] { propDefName, oldValue, newValue, ex.Message }, propDef.ObjectId, enumWithDescriptionItem.TypeId, Guid.Empty);
                // The error is rethrown after logging, so a failed description change still fails
                // for the caller.
                throw;
            }
        }
    }
}
