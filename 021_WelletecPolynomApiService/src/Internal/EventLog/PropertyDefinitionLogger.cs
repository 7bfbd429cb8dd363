/*
 * Runs property-definition operations that the caller supplies as delegates: creation, property
 * edits, deletion, type change, moving, row items, enum items and measure-entity change. Each
 * operation is wrapped so that an event record or an error record goes to one injected
 * EventLogger. Each method reads the names and values it will log first, then runs the delegate.
 * It writes a success record only after the delegate returns. If anything in the try block throws,
 * it writes an error record with the exception message and rethrows the original exception, so
 * callers still see the failure. Every record passes Guid.Empty as its last argument.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
    /// <summary>
    /// Stateless apart from the logger, so one instance can serve any number of definitions. Each
    /// public method owns the ordering "capture, act, log, rethrow on failure" for one kind of
    /// change.
    /// </summary>
    public class PropertyDefinitionLogger
    {
        /// <summary>
        /// Shared sink for every success and error record this class writes. It is set once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly EventLogger _logger;

        public PropertyDefinitionLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Unlike the other methods, there is no definition to read before the call, so the success
        /// record takes its name and ids from the created result. The error record only has the
        /// requested type to describe the attempt.
        /// </summary>
        public IPropertyDefinition LogCreating(Func<PropertyDefinitionType, IPropertyDefinition> creatingFunc, PropertyDefinitionType type)
        {
            try
            {
                // The creation itself is delegated, so this class decides nothing about how a
                // definition of a given type is built.
                var result = creatingFunc(type);

                _logger.AddEventRecord(EventKind.PropertyDefinitionCreated,
                    new[] {result.Name, type.ToString()},
                    result.ObjectId, result.TypeId, Guid.Empty);

                return result;
            }
            catch (Exception e)
            {
                // Object id and type id are passed as 0 because creation failed and no definition
                // exists to supply them. The rethrow keeps the original stack trace.
                _logger.AddErrorRecord(EventKind.PropertyDefinitionCreatingError,
                    new[] { type.ToString(), e.Message }, 0, 0, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Logs the name of the changed property, the definition's name, and the old and new values
        /// as text. For example, displayPropertyName "Unit" with old "m" and new "ft" becomes the
        /// parameters {"Unit", name, "m", "ft"}. A null value becomes a null entry through the ?.
        /// operator instead of throwing.
        /// </summary>
        public void LogPropertyEditing<T>(Action<IPropertyDefinition, T, T> propertyEditingAction, IPropertyDefinition propertyDefinition, string displayPropertyName, T oldValue, T newValue)
        {
            // Read before the action runs, so if the edit renames the definition, both records
            // carry the name it had before the change.
            var name = propertyDefinition.Name;
            try
            {
                propertyEditingAction(propertyDefinition, oldValue, newValue);
                // This call sits inside the try block. If writing the success record throws, the
                // catch block also writes an error record and rethrows.
                _logger.AddEventRecord(EventKind.PropertyDefinitionPropertyChanged,
                    new[] { displayPropertyName, name, oldValue?.ToString(), newValue?.ToString() },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionPropertyChangingError,
                    new[] { displayPropertyName, name, oldValue?.ToString(), newValue?.ToString(), e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Same flow as LogPropertyEditing, but the records use the "WithoutValues" event kinds and
        /// carry only the property label and the definition name. oldValue and newValue reach the
        /// delegate but never appear in either record.
        /// </summary>
        public void LogPropertyEditingWithoutValues<T>(Action<IPropertyDefinition, T, T> propertyEditingAction, IPropertyDefinition propertyDefinition, string displayPropertyName, T oldValue, T newValue)
        {
            var name = propertyDefinition.Name;
            try
            {
                propertyEditingAction(propertyDefinition, oldValue, newValue);
                _logger.AddEventRecord(EventKind.PropertyDefinitionPropertyChangedWithoutValues,
                    new[] { displayPropertyName, name },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionPropertyChangingErrorWithoutValues,
                    new[] { displayPropertyName, name, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Deletes through the caller's delegate and records the definition's name. The name is
        /// captured before the delegate runs, while ObjectId and TypeId are read from the same
        /// object after it.
        /// </summary>
        public void LogDeleting(Action deletingAction, IPropertyDefinition propertyDefinition)
        {
            var name = propertyDefinition.Name;
            try
            {
                deletingAction();
                _logger.AddEventRecord(EventKind.PropertyDefinitionDeleted,
                    new[] { name },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionDeletingError,
                    new[] { name, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
        
        /// <summary>
        /// The old type is read from Meta before the delegate runs, because the delegate may return
        /// a different definition object. On success the ids come from the returned definition. On
        /// failure they come from the definition that was passed in.
        /// </summary>
        public IPropertyDefinition LogTypeChanging(Func<IPropertyDefinition, PropertyDefinitionType, IPropertyDefinition> typeChangingFunc, IPropertyDefinition propertyDefinition, PropertyDefinitionType newType)
        {
            var name = propertyDefinition.Name;
            var oldType = propertyDefinition.Meta.PropertyDefinitionType;
            try
            {
                // The result is returned to the caller unchanged, so callers must continue with
                // this object rather than the one they passed in.
                var result = typeChangingFunc(propertyDefinition, newType);

                _logger.AddEventRecord(EventKind.PropertyDefinitionTypeChanged,
                    new[] { name, oldType.ToString(), newType.ToString() },
                    result.ObjectId, result.TypeId, Guid.Empty);

                return result;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionTypeChangingError,
                    new[] { name, oldType.ToString(), newType.ToString(), e.Message }, 
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
        
        /// <summary>
        /// Both owner names are read before the move, so each record lists the source group and the
        /// target group even after ownership has changed. A null owner throws here, before the
        /// action runs and before anything is logged.
        /// </summary>
        public void LogMoving(Action<IPropertyDefinition, IPropDefGroup, IPropDefGroup> movingAction, IPropertyDefinition propertyDefinition, IPropDefGroup oldOwner, IPropDefGroup newOwner)
        {
            var name = propertyDefinition.Name;
            var oldOwnerName = oldOwner.Name;
            var newOwnerName = newOwner.Name;
            try
            {
                movingAction(propertyDefinition, oldOwner, newOwner);
                _logger.AddEventRecord(EventKind.PropertyDefinitionMoved,
                    new[] { name, oldOwnerName, newOwnerName },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionMovingError,
                    new[] { name, oldOwnerName, newOwnerName, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Adds a row item through the delegate and logs the definition name with the requested
        /// item name, not a value read from the returned item. The created item is passed back to
        /// the caller.
        /// </summary>
        public IRowPropertyDefinitionItem LogAddingRowItem(Func<ISimpleRowPropertyDefinition, string, IRowPropertyDefinitionItem> addingFunc, ISimpleRowPropertyDefinition propertyDefinition, string newItemName)
        {
            var name = propertyDefinition.Name;
            try
            {
                var result = addingFunc(propertyDefinition, newItemName);
                _logger.AddEventRecord(EventKind.PropertyDefinitionRowItemAdded,
                    new[] { name, newItemName },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                return result;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionAddingRowItemError,
                    new[] { name, newItemName, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The item's Value serves as its display name in the log. It is read before removal, so
        /// the records still name the item that was targeted.
        /// </summary>
        public void LogRemovingRowItem(Action<ISimpleRowPropertyDefinition, ISimpleRowPropertyDefinitionItem> removingAction, ISimpleRowPropertyDefinition propertyDefinition, ISimpleRowPropertyDefinitionItem itemToRemove)
        {
            var name = propertyDefinition.Name;
            var itemToRemoveName = itemToRemove.Value;
            try
            {
                removingAction(propertyDefinition, itemToRemove);
                _logger.AddEventRecord(EventKind.PropertyDefinitionRowItemRemoved,
                    new[] { name, itemToRemoveName },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionRemovingRowItemError,
                    new[] { name, itemToRemoveName, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
        
        /// <summary>
        /// The value is logged with bool.ToString, so the text is "True" or "False". All four
        /// enum-add methods share the same event kinds, and only the value text differs between
        /// them.
        /// </summary>
        public IEnumBoolItem LogAddingEnumBoolItem(Func<IEnumBoolPropertyDefinition, bool, string, IEnumBoolItem> addingFunc, IEnumBoolPropertyDefinition propertyDefinition, bool value, string description)
        {
            var name = propertyDefinition.Name;
            try
            {
                var result = addingFunc(propertyDefinition, value, description);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemAdded,
                    new[] { name, value.ToString(), description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                return result;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionAddingEnumRowItemError,
                    new[] { name, value.ToString(), description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Value and description are captured from the item before removal. They stay available for
        /// both records whether or not the removal succeeds.
        /// </summary>
        public void LogRemovingEnumBoolItem(Action<IEnumBoolPropertyDefinition, IEnumBoolItem> removingAction, IEnumBoolPropertyDefinition propertyDefinition, IEnumBoolItem itemToRemove)
        {
            var name = propertyDefinition.Name;
            var value = itemToRemove.Value;
            var description = itemToRemove.Description;
            try
            {
                removingAction(propertyDefinition, itemToRemove);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemRemoved,
                    new[] { name, value.ToString(), description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionRemovingEnumRowItemError,
                    new[] { name, value.ToString(), description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
        
        /// <summary>
        /// The double is formatted with the invariant culture, so 2.5 is always logged as "2.5" and
        /// never as "2,5", whatever the server's current culture is.
        /// </summary>
        public IEnumDoubleItem LogAddingEnumDoubleItem(Func<IEnumDoublePropertyDefinition, double, string, IEnumDoubleItem> addingFunc, IEnumDoublePropertyDefinition propertyDefinition, double value, string description)
        {
            var name = propertyDefinition.Name;
            try
            {
                var result = addingFunc(propertyDefinition, value, description);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemAdded,
                    new[] { name, value.ToString(System.Globalization.CultureInfo.InvariantCulture), description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                return result;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionAddingEnumRowItemError,
                    new[] { name, value.ToString(System.Globalization.CultureInfo.InvariantCulture), description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Uses the same invariant formatting as the add method, so added and removed values for
        /// the same item produce identical text in the log.
        /// </summary>
        public void LogRemovingEnumDoubleItem(Action<IEnumDoublePropertyDefinition, IEnumDoubleItem> removingAction, IEnumDoublePropertyDefinition propertyDefinition, IEnumDoubleItem itemToRemove)
        {
            var name = propertyDefinition.Name;
            var value = itemToRemove.Value;
            var description = itemToRemove.Description;
            try
            {
                removingAction(propertyDefinition, itemToRemove);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemRemoved,
                    new[] { name, value.ToString(System.Globalization.CultureInfo.InvariantCulture), description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionRemovingEnumRowItemError,
                    new[] { name, value.ToString(System.Globalization.CultureInfo.InvariantCulture), description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Integer counterpart of the enum-add methods. The value is converted with the
        /// parameterless ToString, unlike the double variants.
        /// </summary>
        public IEnumIntItem LogAddingEnumIntItem(Func<IEnumIntPropertyDefinition, int, string, IEnumIntItem> addingFunc, IEnumIntPropertyDefinition propertyDefinition, int value, string description)
        {
            var name = propertyDefinition.Name;
            try
            {
                var result = addingFunc(propertyDefinition, value, description);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemAdded,
                    new[] { name, value.ToString(), description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                return result;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionAddingEnumRowItemError,
                    new[] { name, value.ToString(), description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Integer counterpart of the enum-remove methods. It captures value and description before
        /// the delegate runs and logs them with the shared removed and removing-error kinds.
        /// </summary>
        public void LogRemovingEnumIntItem(Action<IEnumIntPropertyDefinition, IEnumIntItem> removingAction, IEnumIntPropertyDefinition propertyDefinition, IEnumIntItem itemToRemove)
        {
            var name = propertyDefinition.Name;
            var value = itemToRemove.Value;
            var description = itemToRemove.Description;
            try
            {
                removingAction(propertyDefinition, itemToRemove);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemRemoved,
                    new[] { name, value.ToString(), description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionRemovingEnumRowItemError,
                    new[] { name, value.ToString(), description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
        
        /// <summary>
        /// The string value goes into the record as it is, so a null value becomes a null entry in
        /// the parameter array.
        /// </summary>
        public IEnumStringItem LogAddingEnumStringItem(Func<IEnumStringPropertyDefinition, string, string, IEnumStringItem> addingFunc, IEnumStringPropertyDefinition propertyDefinition, string value, string description)
        {
            var name = propertyDefinition.Name;
            try
            {
                var result = addingFunc(propertyDefinition, value, description);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemAdded,
                    new[] { name, value, description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                return result;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionAddingEnumRowItemError,
                    new[] { name, value, description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// String counterpart of the enum-remove methods. Value and description are copied into
        /// locals before the item is removed.
        /// </summary>
        public void LogRemovingEnumStringItem(Action<IEnumStringPropertyDefinition, IEnumStringItem> removingAction, IEnumStringPropertyDefinition propertyDefinition, IEnumStringItem itemToRemove)
        {
            var name = propertyDefinition.Name;
            var value = itemToRemove.Value;
            var description = itemToRemove.Description;
            try
            {
                removingAction(propertyDefinition, itemToRemove);
                _logger.AddEventRecord(EventKind.PropertyDefinitionEnumRowItemRemoved,
                    new[] { name, value, description },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionRemovingEnumRowItemError,
                    new[] { name, value, description, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
        
        /// <summary>
        /// The item parameter is the item being renamed. Its Value is read before the action, so
        /// the record holds the old and new names in that order. For example, renaming "Low" to
        /// "Minimum" gives the parameters {name, "Low", "Minimum"}.
        /// </summary>
        public void LogRenamingRowItem(Action<ISimpleRowPropertyDefinition, ISimpleRowPropertyDefinitionItem, string> renamingAction, ISimpleRowPropertyDefinition propertyDefinition, ISimpleRowPropertyDefinitionItem itemToRemove, string newItemName)
        {
            var name = propertyDefinition.Name;
            var itemToRemoveName = itemToRemove.Value;
            try
            {
                renamingAction(propertyDefinition, itemToRemove, newItemName);
                _logger.AddEventRecord(EventKind.PropertyDefinitionRowItemRenamed,
                    new[] { name, itemToRemoveName, newItemName },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.PropertyDefinitionRenamingRowItemError,
                    new[] { name, itemToRemoveName, newItemName, e.Message },
                    propertyDefinition.ObjectId, propertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
        
        /// <summary>
        /// This is the only method that writes a record before the action: a "changing" record
        /// first, then a "changed" record on success. A failure therefore leaves a "changing"
        /// record followed by an error record. The parameter arrays list the new entity before the
        /// old one. oldMeasureEntity is used only for logging and is not passed to the action.
        /// </summary>
        public void LogChangingMeasureEntity(Action<Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties.IDoublePropertyDefinition, Wrapper.Measurements.Extensions.Model.IMeasureEntity, Wrapper.Measurements.Extensions.Model.IMeasureUnit> changingAction, Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties.IDoublePropertyDefinition doublePropertyDefinition, Wrapper.Measurements.Extensions.Model.IMeasureEntity measureEntity, Wrapper.Measurements.Extensions.Model.IMeasureEntity oldMeasureEntity, Wrapper.Measurements.Extensions.Model.IMeasureUnit measureUnit)
        {
            // Name is read through an explicit cast to IAbleToHaveChangeableName. If the
            // definition does not implement that interface, an InvalidCastException is thrown
            // before any record is written.
            var name = ((Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName)doublePropertyDefinition).Name;
            var newMeasureEntityName = measureEntity.Name;
            var oldMeasureEntityName = oldMeasureEntity.Name;
            var measureUnitName = measureUnit.Name;
            
            // This record is written outside the try block. If writing it throws, the action never
            // runs and no error record is added.
            _logger.AddEventRecord(EventKind.PropertyDefinitionMeasureEntityChanging,
                new[] { name, newMeasureEntityName, oldMeasureEntityName, measureUnitName },
                doublePropertyDefinition.ObjectId, doublePropertyDefinition.TypeId, Guid.Empty);
            
            try
            {
                // Only the new entity and unit reach the action. How the unit is applied is left
                // to the caller's delegate.
                changingAction(doublePropertyDefinition, measureEntity, measureUnit);
                
                _logger.AddEventRecord(EventKind.PropertyDefinitionMeasureEntityChanged,
                    new[] { name, newMeasureEntityName, oldMeasureEntityName, measureUnitName },
                    doublePropertyDefinition.ObjectId, doublePropertyDefinition.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                // The error record repeats the same four names plus the exception message, so it
                // can be matched to the earlier "changing" record for the same object id.
                _logger.AddErrorRecord(EventKind.PropertyDefinitionMeasureEntityChangingError,
                    new[] { name, newMeasureEntityName, oldMeasureEntityName, measureUnitName, e.Message },
                    doublePropertyDefinition.ObjectId, doublePropertyDefinition.TypeId, Guid.Empty);
                throw;
            }
        }
    }
}
