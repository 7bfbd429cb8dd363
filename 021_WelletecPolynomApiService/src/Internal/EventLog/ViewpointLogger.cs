/*
 * Wraps viewpoint operations, which callers pass in as delegates, so that each outcome is written
 * to the event log through one EventLogger. Each public method first reads the names, ids and
 * catalog reference id it needs. It then runs the delegate and writes a success record. If the
 * delegate throws, the method writes an error record and rethrows the same exception with its
 * stack intact. Property value changes are handed to PropertyOwnerLogger, whose formatting helpers
 * are also used to build the evaluation messages. The delegates do the real work, and this class
 * only observes and records.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Keeps only the logger and the concept as state, so each call stands on its own and needs no
/// set-up or ordering between calls.
/// </summary>
public class ViewpointLogger
{
    /// <summary>
    /// Receives every success and error record written by this class.
    /// </summary>
    private readonly EventLogger _logger;
    /// <summary>
    /// Handed to PropertyOwnerLogger so that contract parts in value-change and evaluation messages
    /// are formatted relative to this concept.
    /// </summary>
    private readonly IConcept _ownConcept;

    public ViewpointLogger(EventLogger logger, IConcept ownConcept)
    {
        _logger = logger;
        _ownConcept = ownConcept;
    }

    /// <summary>
    /// Takes the reference id from the reference argument, because no viewpoint exists yet to walk
    /// up from. The success record carries the new viewpoint's name and ids.
    /// </summary>
    public IViewpoint LogCreating(
        Func<IViewpoint> creatingFunc,
        IReference reference)
    {
        // Read before the try so the catch block can still tag the error record with it.
        var referenceId = reference.Id;

        try
        {
            var createdViewpoint = creatingFunc.Invoke();
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointCreated,
                parameters: new[]
                {
                    createdViewpoint.Name
                },
                objectId: createdViewpoint.ObjectId,
                typeId: createdViewpoint.TypeId,
                referenceId: referenceId);

            return createdViewpoint;
        }
        catch (Exception exception)
        {
            // Object and type ids are 0 because creation failed and there is no viewpoint to take
            // them from.
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointCreatingError,
                parameters: new[]
                {
                    exception.Message
                },
                objectId: 0,
                typeId: 0,
                referenceId: referenceId);
            // A bare throw keeps the original stack trace, so callers still see the failure after
            // it has been logged.
            throw;
        }
    }

    /// <summary>
    /// Logs an edit of one viewpoint property. The old and new values are handed to the delegate
    /// and turned into text for the record. A null value becomes a null parameter through ?. rather
    /// than throwing.
    /// </summary>
    public void LogPropertyEditing<T>(
        Action<IViewpoint, T, T> propertyEditingAction,
        IViewpoint viewpoint,
        string displayPropertyName,
        T? oldValue,
        T? newValue)
    {
        // Name and reference id are read before the delegate runs, so the record shows the name
        // the viewpoint had when the edit began, even if the edit renames it.
        var viewpointName = viewpoint.Name;
        var referenceId = GetReferenceId(viewpoint);
        try
        {
            propertyEditingAction.Invoke(viewpoint, oldValue, newValue);
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointPropertyEdited,
                parameters: new[]
                {
                    displayPropertyName,
                    viewpointName,
                    oldValue?.ToString(),
                    newValue?.ToString()
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            // The error record repeats the success parameters and appends the exception message as
            // the last one.
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointPropertyEditingError,
                parameters: new[]
                {
                    displayPropertyName,
                    viewpointName,
                    oldValue?.ToString(),
                    newValue?.ToString(),
                    exception.Message
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Name and reference id are captured before the delegate runs, so the record does not read
    /// them back after the deletion.
    /// </summary>
    public void LogDeleting(Action deletingAction, IViewpoint viewpoint)
    {
        var viewpointName = viewpoint.Name;
        var referenceId = GetReferenceId(viewpoint);

        try
        {
            deletingAction.Invoke();
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointDeleted,
                parameters: new[]
                {
                    viewpointName
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointDeletingError,
                parameters: new[]
                {
                    viewpointName,
                    exception.Message
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Parent names come from the caller, not from the viewpoint, so the record shows whatever
    /// names the caller captured. The reference id is read before the move, so the record carries
    /// the catalog reference from before the move.
    /// </summary>
    public void LogMoving(Action movingAction, IViewpoint viewpoint, string oldParentName, string newParentName)
    {
        var viewpointName = viewpoint.Name;
        var referenceId = GetReferenceId(viewpoint);

        try
        {
            movingAction.Invoke();
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointMoved,
                parameters: new[]
                {
                    viewpointName,
                    oldParentName,
                    newParentName
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointMovingError,
                parameters: new[]
                {
                    viewpointName,
                    oldParentName,
                    newParentName,
                    exception.Message
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// The delegate receives the source viewpoint. The success record names both source and copy
    /// and uses the copy's object and type ids. On failure there is no copy, so the error record
    /// uses the source's ids. The reference id always comes from the source.
    /// </summary>
    public IViewpoint LogCopying(Func<IViewpoint, IViewpoint> copyingFunc, IViewpoint viewpoint)
    {
        var viewpointName = viewpoint.Name;
        var referenceId = GetReferenceId(viewpoint);

        try
        {
            var copiedViewpoint = copyingFunc.Invoke(viewpoint);

            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointCopied,
                parameters: new[]
                {
                    viewpointName,
                    copiedViewpoint.Name
                },
                objectId: copiedViewpoint.ObjectId,
                typeId: copiedViewpoint.TypeId,
                referenceId: referenceId);

            return copiedViewpoint;
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointCopyingError,
                parameters: new[]
                {
                    viewpointName,
                    exception.Message
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Forwards everything to PropertyOwnerLogger.LogPropertyValueChanging, with the viewpoint
    /// filling both the owner slot and a later slot. The four viewpoint-specific event kinds are
    /// passed by position: value changed, unit changed, value changing error, unit changing error.
    /// Keep that order when editing the array.
    /// </summary>
    public void LogPropertyValueChanging(
        Action<
                IPropertyValueOwner,
                IPropertyQualifier,
                IPropertyValueProxy?,
                IMeasureUnit?>
            changingAction,
        IViewpoint viewpoint,
        IPropertyQualifier propertyQualifier,
        IPropertyValueProxy? oldValue,
        IMeasureUnit? oldMeasureUnit,
        IPropertyValueProxy? newValue,
        IMeasureUnit? newMeasureUnit)
    {
        // Read before the call and passed along as its own parameter.
        var viewpointName = viewpoint.Name;
        PropertyOwnerLogger.LogPropertyValueChanging(
            changingAction,
            viewpoint,
            propertyQualifier,
            oldValue,
            oldMeasureUnit,
            newValue,
            newMeasureUnit,
            GetReferenceId(viewpoint),
            viewpointName,
            viewpoint,
            new[]
            {
                EventKind.ViewpointPropertyValueChanged,
                EventKind.ViewpointPropertyValueMeasureUnitChanged,
                EventKind.ViewpointPropertyValueChangingError,
                EventKind.ViewpointPropertyValueMeasureUnitChangingError
            },
            _logger,
            _ownConcept,
            true);
    }

    /// <summary>
    /// Logs a formula re-evaluation of a viewpoint property by taking value snapshots before and
    /// after the delegate. Nothing is logged when the snapshots are equal. The old and new value
    /// parts are dropped from the message when PropertyOwnerLogger.CanLogPropertyValue rejects the
    /// value, which selects the LargeValue event kind.
    /// </summary>
    public void LogPropertyValueEvaluating(
        Action evaluatingAction,
        IConceptualProperty property,
        IViewpoint viewpoint)
    {
        // Formatted before the try so the catch block can name the property and contract as well.
        var ownerFormulaContractPart =
            PropertyOwnerLogger.FormatContractPart(property.Qualifier, _ownConcept);
        var ownerFormulaPropertyDisplayName =
            PropertyOwnerLogger.FormatPropertyDisplayName(property.Qualifier);

        var referenceId = GetReferenceId(viewpoint);

        try
        {
            // The value is snapshotted through ToProxy before evaluation, and these proxies are
            // what get compared and formatted.
            var previousPropertyValue = property.Value?.ToProxy();
            var previousPropertyMeasureUnit = property.MeasureUnit;
            var previousValuePart =
                PropertyOwnerLogger.FormatValuePart(
                    previousPropertyValue,
                    previousPropertyMeasureUnit);

            evaluatingAction.Invoke();

            var newPropertyValue = property.Value?.ToProxy();
            // Both value parts use the measure unit read before evaluation, so old and new appear
            // in the same unit.
            var newValuePart =
                PropertyOwnerLogger.FormatValuePart(newPropertyValue, previousPropertyMeasureUnit);

            var viewpointName = viewpoint.Name;

            // This is the static object.Equals: two nulls count as equal and produce no record,
            // while null against a value counts as a change.
            if (Equals(previousPropertyValue, newPropertyValue))
                return;

            // The size check looks at the old value, or the new one when the old is null. For
            // example, null before and 5 after checks 5.
            var (eventKind, parameters) =
                PropertyOwnerLogger.CanLogPropertyValue(previousPropertyValue ?? newPropertyValue)
                    ? (EventKind.ViewpointPropertyValueEvaluated, new[]
                    {
                        ownerFormulaPropertyDisplayName,
                        ownerFormulaContractPart,
                        viewpointName,
                        previousValuePart,
                        newValuePart
                    })
                    : (EventKind.ViewpointPropertyValueEvaluatedLargeValue, new[]
                    {
                        ownerFormulaPropertyDisplayName,
                        ownerFormulaContractPart,
                        viewpointName
                    });

            _logger.AddEventRecord(
                eventKind: eventKind,
                parameters: parameters,
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            // Read again here because the try block's local is out of scope in the catch.
            var viewpointName = viewpoint.Name;
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointPropertyValueEvaluatingError,
                parameters: new[]
                {
                    ownerFormulaPropertyDisplayName,
                    ownerFormulaContractPart,
                    viewpointName,
                    exception.Message
                },
                objectId: viewpoint.ObjectId,
                typeId: viewpoint.TypeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Walks from the owner group to the parent catalog to the reference. Every caller runs this
    /// outside its try block, so an exception here propagates without an error record.
    /// </summary>
    private Guid GetReferenceId(IViewpoint viewpoint)
    {
        return viewpoint.OwnerGroup.ParentCatalog.Reference.Id;
    }

    /// <summary>
    /// The delegate receives only the new formula; the old one is used just for the record. A
    /// missing formula appears as "&lt;Null&gt;" in both success and error records.
    /// </summary>
    public void LogSettingFormulaToProperty(
        Action<IPropertyOwner, IContractPropertySource, IFormula?> settingAction,
        IViewpoint viewpoint,
        IContractPropertySource contractPropertySource,
        IFormula? oldFormula,
        IFormula? newFormula)
    {
        var viewpointName = viewpoint.Name;

        var formulaPropertyDisplayName = contractPropertySource.DisplayName;
        var formulaContractDisplayName = contractPropertySource.Contract.Name;
        var oldFormulaDisplayName = oldFormula?.Name ?? "<Null>";
        var newFormulaDisplayName = newFormula?.Name ?? "<Null>";

        // Ids and reference id are read once up front and reused by both records.
        var objectId = viewpoint.ObjectId;
        var typeId = viewpoint.TypeId;
        var referenceId = GetReferenceId(viewpoint);
        try
        {
            settingAction.Invoke(viewpoint, contractPropertySource, newFormula);

            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointPropertyFormulaChanged,
                parameters: new[]
                {
                    viewpointName,
                    formulaPropertyDisplayName,
                    formulaContractDisplayName,
                    oldFormulaDisplayName,
                    newFormulaDisplayName
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointPropertyFormulaChangingError,
                parameters: new[]
                {
                    viewpointName,
                    formulaPropertyDisplayName,
                    formulaContractDisplayName,
                    oldFormulaDisplayName,
                    newFormulaDisplayName,
                    exception.Message
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Follows the same shape as the formula setter but for a bool flag. The delegate gets the new
    /// flag, and both flags are written via bool.ToString as "True" or "False".
    /// </summary>
    public void LogSettingUsePropertyValueForEvaluationOfProperty(
        Action<IPropertyOwner, IContractPropertySource, bool> settingAction,
        IViewpoint viewpoint,
        IContractPropertySource contractPropertySource,
        bool oldUsePropertyValue,
        bool newUseFormulaValue)
    {
        var viewpointName = viewpoint.Name;

        var formulaPropertyDisplayName = contractPropertySource.DisplayName;
        var formulaContractDisplayName = contractPropertySource.Contract.Name;
        var oldUsePropertyValueDisplayText = oldUsePropertyValue.ToString();
        var newUseFormulaValueDisplayText = newUseFormulaValue.ToString();

        var objectId = viewpoint.ObjectId;
        var typeId = viewpoint.TypeId;
        var referenceId = GetReferenceId(viewpoint);
        try
        {
            settingAction.Invoke(viewpoint, contractPropertySource, newUseFormulaValue);

            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointPropertyUsingPropertyValueChanged,
                parameters: new[]
                {
                    viewpointName,
                    formulaPropertyDisplayName,
                    formulaContractDisplayName,
                    oldUsePropertyValueDisplayText,
                    newUseFormulaValueDisplayText
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointPropertyUsingPropertyValueChangingError,
                parameters: new[]
                {
                    viewpointName,
                    formulaPropertyDisplayName,
                    formulaContractDisplayName,
                    oldUsePropertyValueDisplayText,
                    newUseFormulaValueDisplayText,
                    exception.Message
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Returns an existing realization without calling the delegate or writing a record. Only a
    /// newly created, non-null realization is logged. For example, if the contract is already
    /// realized the existing object comes back with no log entry; if the delegate returns null,
    /// null comes back and nothing is logged.
    /// </summary>
    public IContractRealization? LogRealizingOwnContract(
        Func<IPropertyOwner, IContract, IContractRealization?> realizingFunc,
        IViewpoint viewpoint,
        IContract contract)
    {
        var viewpointName = viewpoint.Name;
        var contractDisplayName = contract.Name;

        var objectId = viewpoint.ObjectId;
        var typeId = viewpoint.TypeId;
        var referenceId = GetReferenceId(viewpoint);
        try
        {
            // The lookup sits inside the try, so an exception from it is also recorded as a
            // realizing error.
            var existedContractRealization = viewpoint.GetContractRealization(contract);

            if (existedContractRealization != null) return existedContractRealization;

            var createdContractRealization = realizingFunc(viewpoint, contract);
            if (createdContractRealization == null) return null;

            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointContractRealized,
                parameters: new[]
                {
                    viewpointName,
                    contractDisplayName
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);

            return createdContractRealization;
        }
        catch (Exception exception)
        {
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointContractRealizingError,
                parameters: new[]
                {
                    viewpointName,
                    contractDisplayName,
                    exception.Message
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Only a true result from the delegate is logged. False is passed back with no record.
    /// </summary>
    public bool LogDerealizingOwnContract(
        Func<IPropertyOwner, IContract, bool> derealizingFunc,
        IViewpoint viewpoint,
        IContract contract)
    {
        var viewpointName = viewpoint.Name;
        var contractDisplayName = contract.Name;

        var objectId = viewpoint.ObjectId;
        var typeId = viewpoint.TypeId;
        var referenceId = GetReferenceId(viewpoint);
        try
        {
            var derealized = derealizingFunc(viewpoint, contract);
            if (!derealized) return false;

            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointContractDerealized,
                parameters: new[]
                {
                    viewpointName,
                    contractDisplayName
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);

            return true;
        }
        catch (Exception exception)
        {
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointContractDerealizingError,
                parameters: new[]
                {
                    viewpointName,
                    contractDisplayName,
                    exception.Message
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Records the viewpoint name together with the property source's display name and its
    /// contract's name. On failure the exception message is added after them.
    /// </summary>
    public void LogAddDynamicProperty(
        Action<IPropertyOwner, IContractPropertySource> addDynamicPropertyAction,
        IViewpoint viewpoint,
        IContractPropertySource contractPropertySource)
    {
        var viewpointName = viewpoint.Name;

        var formulaPropertyDisplayName = contractPropertySource.DisplayName;
        var formulaContractDisplayName = contractPropertySource.Contract.Name;

        var objectId = viewpoint.ObjectId;
        var typeId = viewpoint.TypeId;
        var referenceId = GetReferenceId(viewpoint);
        try
        {
            addDynamicPropertyAction.Invoke(viewpoint, contractPropertySource);

            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointDynamicPropertyAdded,
                parameters: new[]
                {
                    viewpointName,
                    formulaPropertyDisplayName,
                    formulaContractDisplayName
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointDynamicPropertyAddingError,
                parameters: new[]
                {
                    viewpointName,
                    formulaPropertyDisplayName,
                    formulaContractDisplayName,
                    exception.Message
                },
                objectId: objectId,
                typeId: typeId,
                referenceId: referenceId);
            throw;
        }
    }
}
