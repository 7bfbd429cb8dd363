/*
 * Wraps concept and contract mutations so that each one leaves an entry in the event log. Every
 * method takes the real operation as a delegate. It captures display strings such as names,
 * property source names and old and new values, then runs the operation. On success it writes an
 * event record, and on failure it writes an error record with the exception message and rethrows
 * with `throw;`, so callers still see the original exception. A few methods also write a
 * "changing" record before the operation. Default value changes are handed to the static
 * PropertyOwnerLogger together with this instance's EventLogger.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

/// <summary>
/// Each method tags its records with the affected concept's ObjectId and TypeId, except when
/// creation fails and there is no object yet.
/// </summary>
public class ConceptLogger
{
    private readonly EventLogger _logger;

    public ConceptLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Returns the concept produced by the delegate, so callers use this in place of calling the
    /// factory directly.
    /// </summary>
    public IConcept LogCreating(Func<IConcept> creatingFunc)
    {
        try
        {
            var concept = creatingFunc();
            // The record is written only after creation succeeds. If writing it throws, the catch
            // below also records a creation failure.
            _logger.AddEventRecord(
                EventKind.ConceptCreated,
                new[] { concept.Name },
                concept.ObjectId,
                concept.TypeId);
            return concept;
        }
        catch (Exception e)
        {
            // No object or type id is passed because the concept never came into existence.
            _logger.AddErrorRecord(EventKind.ConceptCreatingFailed, new[] { e.Message });
            throw;
        }
    }

    /// <summary>
    /// The record stores the old and new values through ToString. A null value becomes a null entry
    /// in the parameter array, not the text "null".
    /// </summary>
    public void LogPropertyEditing<T>(
        Action<IConcept, T?, T?> propertyEditingAction,
        IConcept concept,
        string displayPropertyName,
        T? oldValue,
        T? newValue)
    {
        // The name is read before the edit, so if the edited property is the name itself, the
        // record shows the name as it was before the change.
        var conceptName = concept.Name;
        try
        {
            propertyEditingAction(concept, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.ConceptPropertyChanged,
                new[]
                {
                    displayPropertyName,
                    conceptName,
                    oldValue?.ToString(),
                    newValue?.ToString()
                },
                concept.ObjectId,
                concept.TypeId);
        }
        catch (Exception e)
        {
            // The failure record repeats the success parameters and appends the exception message
            // as a fifth entry.
            _logger.AddErrorRecord(
                EventKind.ConceptPropertyChanginFailed,
                new[]
                {
                    displayPropertyName,
                    conceptName,
                    oldValue?.ToString(),
                    newValue?.ToString(),
                    e.Message
                },
                concept.ObjectId,
                concept.TypeId);
            throw;
        }
    }

    /// <summary>
    /// Same flow as LogPropertyEditing, but the records carry only the property and concept names.
    /// The values are accepted only to pass them to the editing action.
    /// </summary>
    public void LogPropertyEditingWithoutValues<T>(
        Action<IConcept, T?, T?> propertyEditingAction,
        IConcept concept,
        string displayPropertyName,
        T? oldValue,
        T? newValue)
    {
        var conceptName = concept.Name;
        try
        {
            propertyEditingAction(concept, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.ConceptPropertyChangedWithoutValues,
                new[] { displayPropertyName, conceptName },
                concept.ObjectId,
                concept.TypeId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(
                EventKind.ConceptPropertyChanginFailedWithoutValues,
                new[] { displayPropertyName, conceptName, e.Message },
                concept.ObjectId,
                concept.TypeId);
            throw;
        }
    }

    /// <summary>
    /// The name is captured before deleting, so both the success record and the failure record can
    /// still include it.
    /// </summary>
    public void LogDeleting(
        Action deletingAction,
        IConcept concept)
    {
        var conceptName = concept.Name;
        try
        {
            deletingAction();
            _logger.AddEventRecord(
                EventKind.ConceptDeleted,
                new[] { conceptName },
                concept.ObjectId,
                concept.TypeId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(
                EventKind.ConceptDeletingFailed,
                new[] { conceptName, e.Message },
                concept.ObjectId,
                concept.TypeId);
            throw;
        }
    }
    
    /// <summary>
    /// Adds a property source to a contract and returns it. The display name is resolved from the
    /// contract only after the source exists.
    /// </summary>
    public IPropertySource LogAddingPropertySource(Func<IContract, IPropertySource> addingPropertySourceFunc, IContract contract)
    {
        var conceptName = contract.Name;
        try
        {
            var propertySource = addingPropertySourceFunc(contract);
            // This lookup is inside the try block, so if it fails the attempt is logged as
            // ConceptPropertySourceAddingFailed even though the delegate has already returned.
            var displayName = contract.GetContractPropertySource(propertySource).DisplayName;
            _logger.AddEventRecord(
                EventKind.ConceptPropertySourceAdded,
                new[] { conceptName, displayName },
                contract.ObjectId,
                contract.TypeId);
            return propertySource;
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(
                EventKind.ConceptPropertySourceAddingFailed,
                new[] { conceptName, e.Message },
                contract.ObjectId,
                contract.TypeId);
            throw;
        }
    }
    
    /// <summary>
    /// The display name is resolved before the removal and outside the try block. A failure in that
    /// lookup therefore propagates without any error record.
    /// </summary>
    public void LogRemovingPropertySource(
        Action<IPropertySource> deletingFunc,
        IConcept concept,
        IPropertySource propertySource)
    {
        var conceptName = concept.Name;
        var displayName = concept.GetConceptPropertySource(propertySource).DisplayName;
        try
        {
            deletingFunc(propertySource);
            _logger.AddEventRecord(
                EventKind.ConceptPropertySourceDeleted,
                new[] { conceptName, displayName },
                concept.ObjectId,
                concept.TypeId);
        }
        catch (Exception e)
        {
            // The failure record lists the display name before the concept name, the reverse of
            // the success record's order.
            _logger.AddErrorRecord(
                EventKind.ConceptPropertySourceDeletingFailed,
                new[] { displayName, conceptName, e.Message },
                concept.ObjectId,
                concept.TypeId);
            throw;
        }
    }

    /// <summary>
    /// Logs an edit to a property of one of a concept's property sources.
    /// </summary>
    public void LogConceptPropertySourcePropertyEditing<T>(
        Action<IConceptPropertySource, T?, T?> propertyEditingAction,
        IConcept concept,
        IConceptPropertySource conceptPropertySource,
        string displayPropertyName,
        T? oldValue,
        T? newValue)
    {
        var conceptName = concept.Name;
        var displayName = conceptPropertySource.DisplayName;
        // Values that implement IAbleToHaveName are shown by their Name, and all others by
        // ToString. For example, an old value whose Name is "A" is logged as "A", while a null old
        // value gives a null entry.
        var oldDisplayValue = oldValue is IAbleToHaveName oldValueName ? oldValueName.Name : oldValue?.ToString();
        var newDisplayValue = newValue is IAbleToHaveName newValueName ? newValueName.Name : newValue?.ToString();
        try
        {
            propertyEditingAction(conceptPropertySource, oldValue, newValue);
            _logger.AddEventRecord(
                EventKind.ConceptPropertySourcePropertyChanged,
                new[]
                {
                    displayPropertyName,
                    displayName,
                    conceptName,
                    oldDisplayValue,
                    newDisplayValue
                },
                concept.ObjectId,
                concept.TypeId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(
                EventKind.ConceptPropertySourcePropertyChanginFailed,
                new[]
                {
                    displayPropertyName,
                    displayName,
                    conceptName,
                    oldDisplayValue,
                    newDisplayValue,
                    e.Message
                },
                concept.ObjectId,
                concept.TypeId);
            throw;
        }
    }

    /// <summary>
    /// Logs a change to a concept property source's default value and measure unit by delegating
    /// all recording to PropertyOwnerLogger.
    /// </summary>
    public void LogConceptPropertySourceDefaultValueChanging(
        Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy?, IMeasureUnit?> changingAction,
        IConceptPropertySource ownerConceptPropertySource,
        IPropertyQualifier propertyQualifier,
        IPropertyValueProxy? oldValue,
        IMeasureUnit? oldMeasureUnit,
        IPropertyValueProxy? newValue,
        IMeasureUnit? newMeasureUnit)
    {
        var displayName = ownerConceptPropertySource.DisplayName;
        var concept = ownerConceptPropertySource.Concept;
        
        // The event kind array supplies, in order, the changing, changed, failed and
        // multiple-change kinds used by the shared helper. The concept is passed twice, and
        // Guid.Empty and false fill the helper's remaining arguments.
        PropertyOwnerLogger.LogPropertyValueChanging(
            changingAction,
            ownerConceptPropertySource,
            propertyQualifier,
            oldValue,
            oldMeasureUnit,
            newValue,
            newMeasureUnit,
            Guid.Empty,
            displayName,
            concept,
            new EventKind[] 
            {
                EventKind.ConceptPropertyDefaultValueChanging,
                EventKind.ConceptPropertyDefaultValueChanged,
                EventKind.ConceptPropertyDefaultValueChangingFailed,
                EventKind.ConceptMultiplePropertyDefaultValueChanging
            },
            _logger, concept, false);
    }
    
    /// <summary>
    /// Runs synchronously. Three records are possible: a changing record before the action, a
    /// changed record after it, or an error record if either the action or a record write throws.
    /// </summary>
    public void LogSetIsUniqueAsync(
        Action action,
        IContract contract, 
        IContractPropertySource contractPropertySource, 
        bool oldValue, 
        bool newValue)
    {
        var contractName = contract.Name;
        var contractPropertyName = contractPropertySource.DisplayName;
        try
        {
            // Written before the action, so a failing action leaves both this changing record and
            // the error record in the log.
            _logger.AddEventRecord(
                EventKind.ContractPropertyIsUniqueChanging,
                new[]
                {
                    contractPropertyName,
                    contractName,
                    oldValue.ToString(),
                    newValue.ToString()
                },
                contract.ObjectId,
                contract.TypeId);
            // Bool values appear in the records as "True" or "False".
            action();
            _logger.AddEventRecord(
                EventKind.ContractPropertyIsUniqueChanged,
                new[]
                {
                    contractPropertyName,
                    contractName,
                    oldValue.ToString(),
                    newValue.ToString()
                },
                contract.ObjectId,
                contract.TypeId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(
                EventKind.ContractPropertyIsUniqueChangingFailed,
                new[]
                {
                    contractPropertyName,
                    contractName,
                    oldValue.ToString(),
                    newValue.ToString(),
                    e.Message
                },
                contract.ObjectId,
                contract.TypeId);
            throw;
        }

    }

    /// <summary>
    /// Logs applying the property source's default measure unit to all of its values, using the
    /// Contract… event kinds but the concept's ids.
    /// </summary>
    public void LogConceptPropertySourceSettingDefaultMeasureUnitForAllValues(
        Action<IContractPropertySource> action,
        IConceptPropertySource conceptPropertySource)
    {
        var concept = conceptPropertySource.Concept;
        // The unit name is read once, before the action, and reused in all three records. A
        // missing default unit is shown as "<Null>".
        var defaultMeasureUnitName = conceptPropertySource.DefaultMeasureUnit?.Name ?? "<Null>";
        var conceptName = concept.Name;
        var conceptPropertyName = conceptPropertySource.DisplayName;
        try
        {
            _logger.AddEventRecord(
                EventKind.ContractPropertyAllMeasureUnitsSettingDefaultChanging,
                new[] { defaultMeasureUnitName, conceptPropertyName, conceptName },
                concept.ObjectId,
                concept.TypeId);
            // The concept property source is passed where the delegate expects an
            // IContractPropertySource, so this call compiles only because the concept source
            // converts to that type.
            action(conceptPropertySource);
            _logger.AddEventRecord(
                EventKind.ContractPropertyAllMeasureUnitsSettingDefaultChanged,
                new[] { defaultMeasureUnitName, conceptPropertyName, conceptName },
                concept.ObjectId,
                concept.TypeId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(
                EventKind.ContractPropertyAllMeasureUnitsSettingDefaultChangingFailed,
                new[] { defaultMeasureUnitName, conceptPropertyName, conceptName, e.Message },
                concept.ObjectId,
                concept.TypeId);
            throw;
        }
    }
}
