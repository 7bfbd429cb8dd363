/*
 * Wraps each change to a comparing condition definition, or to one of its ends, in event-log
 * records written through a shared EventLogger. Each method takes the change as a delegate and
 * reads the display names it needs first. It then invokes the delegate and writes a success
 * record. If the delegate throws, it writes an error record that adds the exception message, then
 * rethrows. Every record in this class passes Guid.Empty as its last identifier.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
    /// <summary>
    /// Логирует действия, совершаемые с условиями сравнения
    /// </summary>
    public class ComparingConditionDefinitionLogger
    {
        /// <summary>
        /// Shared sink for all success and error records this class writes; it is assigned once in
        /// the constructor.
        /// </summary>
        private readonly EventLogger _logger;

        /// <summary>
        /// Создает новый экземпляр объекта
        /// </summary>
        /// <param name="logger">Экземпляр EventLogger</param>
        public ComparingConditionDefinitionLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns the definition produced by creatingFunc, so callers get the created object back
        /// with logging added.
        /// </summary>
        public IComparingConditionDefinition LogCreating(Func<ILinkDefinition, IComparingConditionDefinition> creatingFunc,
            ILinkDefinition linkDefinition)
        {
            // Read before the delegate runs so the error record can still name the link when
            // creation fails.
            var linkName = linkDefinition.Name;

            try
            {
                var comparingConditionDefinition = creatingFunc.Invoke(linkDefinition);

                var comparingConditionName = comparingConditionDefinition.Name;

                // The record's identifiers come from the newly created definition, which exists
                // only after the delegate succeeds.
                _logger.AddEventRecord(EventKind.ComparingConditionDefinitionCreated, new[] { linkName, comparingConditionName },
                    comparingConditionDefinition.ObjectId, comparingConditionDefinition.TypeId, Guid.Empty);

                return comparingConditionDefinition;
            }
            catch (Exception e)
            {
                // No definition exists on failure, so the object and type identifiers are written
                // as 0.
                _logger.AddErrorRecord(EventKind.ComparingConditionDefinitionCreatingError, new[] { linkName, e.Message }, 0, 0, Guid.Empty);

                throw;
            }
        }

        /// <summary>
        /// The delegate receives both the old and the new value, and the same two values go into
        /// the log record.
        /// </summary>
        public void LogPropertyEditing<T>(Action<IComparingConditionDefinition, T?, T?> propertyEditingAction,
            IComparingConditionDefinition comparingConditionDefinition,
            string displayPropertyName, T? oldValue, T? newValue)
        {
            // Both names are captured before the edit so the record shows them as they were before
            // the change.
            var comparingConditionDefinitionName = comparingConditionDefinition.Name;
            var linkDefinitionName = comparingConditionDefinition.LinkDefinition.Name;

            try
            {
                propertyEditingAction.Invoke(comparingConditionDefinition, oldValue, newValue);

                // Null values appear as "<Null>" in the success record: for oldValue null and
                // newValue 5, the last two arguments are "<Null>" and "5".
                _logger.AddEventRecord(EventKind.ComparingConditionDefinitionPropertyChanged,
                    new string[] { displayPropertyName, comparingConditionDefinitionName, linkDefinitionName, oldValue?.ToString() ?? "<Null>", newValue?.ToString() ?? "<Null>" },
                    comparingConditionDefinition.ObjectId, comparingConditionDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.ComparingConditionDefinitionPropertyChangingError,
                    new string[] { displayPropertyName, comparingConditionDefinitionName, linkDefinitionName, oldValue?.ToString(), newValue?.ToString(), e.Message },
                    comparingConditionDefinition.ObjectId, comparingConditionDefinition.TypeId, Guid.Empty);

                throw;
            }
        }

        /// <summary>
        /// Returns the delegate's bool unchanged; a success record is written only when that result
        /// is true.
        /// </summary>
        public bool LogPropertyAdding(Func<IComparingConditionDefinitionEnd, bool> propertyAddingFunc,
            IComparingConditionDefinitionEnd comparingConditionDefinitionEnd,
            IPropertyQualifier propertyQualifier)
        {
            var linkDefinitionEndName = comparingConditionDefinitionEnd.LinkDefinitionEnd.Name;
            var comparingConditionDefinitionName = comparingConditionDefinitionEnd.ComparingConditionDefinition.Name;
            var definitionNameName = comparingConditionDefinitionEnd.LinkDefinitionEnd.Definition.Name;

            // The display strings are built before the delegate runs, so the record describes the
            // qualifier as passed in, even if the change alters the end.
            var contractDisplayString = PropertyOwnerLogger.FormatContractPart(propertyQualifier, null);

            var conceptPropertiesDisplayString = PropertyOwnerLogger.FormatPropertyDisplayName(propertyQualifier);

            try
            {
                var result = propertyAddingFunc.Invoke(comparingConditionDefinitionEnd);

                // A false result means nothing was added, so no event is recorded and false is
                // returned as is.
                if (result)
                    _logger.AddEventRecord(EventKind.LinkUsedInConditionDefinitionConditionAdded,
                        new string[] { linkDefinitionEndName, comparingConditionDefinitionName, definitionNameName, conceptPropertiesDisplayString, contractDisplayString },
                        comparingConditionDefinitionEnd.ObjectId, comparingConditionDefinitionEnd.TypeId, Guid.Empty);

                return result;
            }
            catch (Exception e)
            {
                // The error record reuses the five values of the success record and appends the
                // exception message, then the bare throw keeps the original stack trace.
                _logger.AddErrorRecord(EventKind.LinkUsedInConditionDefinitionConditionAddingError,
                     new string[] { linkDefinitionEndName, comparingConditionDefinitionName, definitionNameName, conceptPropertiesDisplayString, contractDisplayString, e.Message },
                    comparingConditionDefinitionEnd.ObjectId, comparingConditionDefinitionEnd.TypeId, Guid.Empty);

                throw;
            }
        }

        /// <summary>
        /// Mirrors LogPropertyAdding with removal event kinds: the record is written only when the
        /// delegate returns true.
        /// </summary>
        public bool LogPropertyRemoving(Func<IComparingConditionDefinitionEnd, bool> propertyRemovingFunc,
            IComparingConditionDefinitionEnd comparingConditionDefinitionEnd, IPropertyQualifier propertyQualifier)
        {
            var linkDefinitionEndName = comparingConditionDefinitionEnd.LinkDefinitionEnd.Name;
            var comparingConditionDefinitionName = comparingConditionDefinitionEnd.ComparingConditionDefinition.Name;
            var definitionName = comparingConditionDefinitionEnd.LinkDefinitionEnd.Definition.Name;

            var contractDisplayString = PropertyOwnerLogger.FormatContractPart(propertyQualifier, null);

            var conceptPropertiesDisplayString = PropertyOwnerLogger.FormatPropertyDisplayName(propertyQualifier);

            try
            {
                var result = propertyRemovingFunc.Invoke(comparingConditionDefinitionEnd);

                if (result)
                    _logger.AddEventRecord(EventKind.LinkUsedInConditionDefinitionConditionRemoved,
                        new string[] { linkDefinitionEndName, comparingConditionDefinitionName, definitionName, conceptPropertiesDisplayString, contractDisplayString },
                        comparingConditionDefinitionEnd.ObjectId, comparingConditionDefinitionEnd.TypeId, Guid.Empty);

                return result;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.LinkUsedInConditionDefinitionConditionRemovingError,
                    new string[] { linkDefinitionEndName, comparingConditionDefinitionName, definitionName, conceptPropertiesDisplayString, contractDisplayString, e.Message },
                  comparingConditionDefinitionEnd.ObjectId, comparingConditionDefinitionEnd.TypeId, Guid.Empty);

                throw;
            }
        }

        /// <summary>
        /// Logs deletion of a whole definition; the delegate takes no arguments, so the caller
        /// binds the target itself.
        /// </summary>
        public void LogDeleting(Action deletingAction, IComparingConditionDefinition comparingConditionDefinition)
        {
            // Names are read before deletion so both the success and error records can include
            // them after the delegate has run.
            var linkDefinitionName = comparingConditionDefinition.LinkDefinition.Name;
            var comparingConditionDefinitionName = comparingConditionDefinition.Name;

            try
            {
                // Any exception here skips the success record and leads to the error record and a
                // rethrow.
                deletingAction.Invoke();

                _logger.AddEventRecord(EventKind.ComparingConditionDefinitionDeleted,
                    new string[] { linkDefinitionName, comparingConditionDefinitionName },
                    comparingConditionDefinition.ObjectId, comparingConditionDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.ComparingConditionDefinitionDeletingError,
                    new string[] { linkDefinitionName, comparingConditionDefinitionName, e.Message },
                    comparingConditionDefinition.ObjectId, comparingConditionDefinition.TypeId, Guid.Empty);

                throw;
            }
        }
    }
}
