/*
 * Wraps operations on a file (creation, property edits, deletion, property value changes and
 * evaluation, formula and flag settings, contract realization and dynamic property addition) so
 * that each one is run and then recorded through an EventLogger. Each method calls the caller's
 * delegate inside a try block. On success it writes an event record with parameters describing the
 * change. On an exception it writes a record of the matching error kind that includes the
 * exception message, then rethrows. Most methods read the file name, ids and reference id before
 * the delegate runs. Property value changes are handed to PropertyOwnerLogger together with the
 * file-specific event kinds.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

public class FileLogger
{
    /// <summary>
    /// Receives every record this class writes, both success and error records.
    /// </summary>
    private readonly EventLogger _logger;
    /// <summary>
    /// Passed to PropertyOwnerLogger, which uses it to format the contract part of property names
    /// in the log text.
    /// </summary>
    private readonly Wrapper.Properties.Extensions.Model.Concepts.IConcept _ownConcept;

    public FileLogger(EventLogger logger, Wrapper.Properties.Extensions.Model.Concepts.IConcept ownConcept)
    {
        _logger = logger;
        _ownConcept = ownConcept;
    }

    /// <summary>
    /// Runs creatingFunc and logs the new file's name, object id and type id, and returns the
    /// created file to the caller. If creation fails there is no file to read, so the error record
    /// carries 0 for both ids. A null reference gives Guid.Empty as the reference id.
    /// </summary>
    public IFile LogCreating(Func<IFile> creatingFunc, IReference reference)
    {
        try
        {
            // The file has to be created first, because the success record is built from its name
            // and ids.
            var file = creatingFunc();
            _logger.AddEventRecord(EventKind.FileCreating,
                new[] { file.Name },
                file.ObjectId,
                file.TypeId,
                reference?.Id ?? Guid.Empty);

            return file;
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.FileCreatingError,
                new[] { e.Message },
                0,
                0,
                reference?.Id ?? Guid.Empty);

            // A bare throw rethrows the original exception with its stack trace, so logging never
            // swallows the failure.
            throw;
        }
    }

    /// <summary>
    /// Records the display name, the file name, and the old and new values as strings. A null value
    /// becomes a null entry in the parameter array.
    /// </summary>
    public void LogPropertyEditing<T>(Action<IFile, T, T> propertyEditingAction, IFile file, string displayPropertyName, T oldValue, T newValue)
    {
        // Name and reference id are read before the action runs. If the action renames the file,
        // the record still shows the name it had before the edit.
        var fileName = file.Name;
        var referenceId = GetReferenceId(file);
        try
        {
            propertyEditingAction(file, oldValue, newValue);
            _logger.AddEventRecord(EventKind.FilePropertyEditing,
                new[] { displayPropertyName, fileName, oldValue?.ToString(), newValue?.ToString() },
                file.ObjectId,
                file.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.FilePropertyEditingError,
                new[] { displayPropertyName, fileName, oldValue?.ToString(), newValue?.ToString(), e.Message },
                file.ObjectId,
                file.TypeId,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// Follows the same flow as LogPropertyEditing. Old and new values still reach the action, but
    /// only the property display name and the file name are written to the record.
    /// </summary>
    public void LogPropertyEditingWithoutValues<T>(Action<IFile, T, T> propertyEditingAction, IFile file, string displayPropertyName, T oldValue, T newValue)
    {
        var fileName = file.Name;
        var referenceId = GetReferenceId(file);
        try
        {
            propertyEditingAction(file, oldValue, newValue);
            _logger.AddEventRecord(EventKind.FilePropertyEditingWithoutValues,
                new[] { displayPropertyName, fileName },
                file.ObjectId,
                file.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.FilePropertyEditingWithoutValuesError,
                new[] { displayPropertyName, fileName, e.Message },
                file.ObjectId,
                file.TypeId,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// The file name and reference id are captured before deletingAction runs, so the record uses
    /// the values the file had before the delete.
    /// </summary>
    public void LogDeleting(Action deletingAction, IFile file)
    {
        var fileName = file.Name;
        var referenceId = GetReferenceId(file);
        try
        {
            deletingAction();
            _logger.AddEventRecord(EventKind.FileDeleting,
                new[] { fileName },
                file.ObjectId,
                file.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.FileDeletingError,
                new[] { fileName, e.Message },
                file.ObjectId,
                file.TypeId,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// Delegates to PropertyOwnerLogger, passing the file both as the property owner and as the
    /// logged object. The four event kinds are passed in this order: value changing, measure unit
    /// changing, then the matching error kinds.
    /// </summary>
    public void LogPropertyValueChanging(Action<IPropertyValueOwner, IPropertyQualifier, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy, IMeasureUnit> changingAction,
        IFile file, IPropertyQualifier propertyQualifier, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy oldValue, IMeasureUnit oldMeasureUnit, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy newValue, IMeasureUnit newMeasureUnit)
    {
        var fileName = file.Name;

        PropertyOwnerLogger.LogPropertyValueChanging(changingAction, file, propertyQualifier, oldValue, oldMeasureUnit, newValue, newMeasureUnit, GetReferenceId(file), fileName, file, new[] { EventKind.FilePropertyValueChanging, EventKind.FilePropertyMeasureUnitChanging, EventKind.FilePropertyValueChangingError, EventKind.FilePropertyMeasureUnitChangingError }, _logger, _ownConcept, true);
    }

    /// <summary>
    /// Reads the property value before and after evaluatingAction and writes a record only if the
    /// value changed. An evaluation that leaves the value as it was produces no record.
    /// </summary>
    public void LogPropertyValueEvaluating(Action evaluatingAction, IConceptualProperty property, IFile file)
    {
        var contractName = PropertyOwnerLogger.FormatContractPart(property.Qualifier, _ownConcept);
        var propertyLongDisplayName = PropertyOwnerLogger.FormatPropertyDisplayName(property.Qualifier);
        var referenceId = GetReferenceId(file);

        try
        {
            // A property with no value yields a null proxy here, and FormatValuePart receives that
            // null.
            var oldProperty = property.Value?.ToProxy();
            var oldMeasureUnit = property.MeasureUnit;
            var oldValuePartValue = PropertyOwnerLogger.FormatValuePart(oldProperty, oldMeasureUnit);

            evaluatingAction();

            var newProperty = property.Value?.ToProxy();
            // Both values are formatted with the unit read before evaluation, so the record shows
            // the old and new values in the same unit.
            var newValuePartValue = PropertyOwnerLogger.FormatValuePart(newProperty, oldMeasureUnit);
            var fileName = file.Name;

            // The static object.Equals treats two nulls as equal and otherwise uses the proxy's
            // own Equals. Example: null before and null after returns with no record.
            if (Equals(oldProperty, newProperty))
            {
                return;
            }

            EventKind kind;
            string[] parameters;

            // Whichever of the old and new proxies is non-null decides whether values may appear
            // in the record. Example: old null, new 5 means the check is made on the new proxy.
            if (PropertyOwnerLogger.CanLogPropertyValue(oldProperty ?? newProperty))
            {
                kind = EventKind.FilePropertyValueEvaluating;
                parameters = new[] { propertyLongDisplayName, contractName, fileName, oldValuePartValue, newValuePartValue };
            }
            else
            {
                kind = EventKind.FilePropertyValueWithoutValuesEvaluating;
                parameters = new[] { propertyLongDisplayName, contractName, fileName };
            }

            _logger.AddEventRecord(kind, parameters, file.ObjectId, file.TypeId, referenceId);

        }
        catch (Exception e)
        {
            // Any failure, whether in evaluation or in formatting, is logged under the
            // without-values error kind, with no old or new values.
            var fileName = file.Name;

            _logger.AddErrorRecord(EventKind.FilePropertyValueWithoutValuesEvaluatingError,
                new[] { propertyLongDisplayName, contractName, fileName, e.Message },
                file.ObjectId,
                file.TypeId,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// Only a file owned by an IDocument has a reference id, reached through the document's owner
    /// group, its parent catalog and that catalog's reference. Any other owner, or a null
    /// FilesOwner (the type pattern fails on null), gives Guid.Empty.
    /// </summary>
    private Guid GetReferenceId(IFile file)
    {
        if (file.FilesOwner is IDocument document)
        {
            return document.OwnerGroup.ParentCatalog.Reference.Id;
        }

        return Guid.Empty;
    }

    /// <summary>
    /// contractPropertySource must implement IFormulaTargetQualifier. The cast runs before the try,
    /// so a failing cast is not logged. oldFormula is used only for the log text; the action
    /// receives just newFormula.
    /// </summary>
    public void LogSettingFormulaToProperty(Action<IPropertyOwner, IContractPropertySource, IFormula> settingAction, IFile file, IContractPropertySource contractPropertySource, IFormula oldFormula, IFormula newFormula)
    {
        var fileName = file.Name;
        var propertyName = ((IFormulaTargetQualifier)contractPropertySource).DisplayName;
        var contractName = contractPropertySource.Contract.Name;
        // A missing formula is written as the literal "<Null>", so clearing a formula appears as
        // "<Null>" in the new-formula slot.
        var oldFormulaName = oldFormula?.Name ?? "<Null>";
        var newFomulaName = newFormula?.Name ?? "<Null>";
        var fileId = file.ObjectId;
        var typeOid = file.TypeId;
        var referenceId = GetReferenceId(file);
        try
        {
            settingAction(file, contractPropertySource, newFormula);
            _logger.AddEventRecord(EventKind.FileSettingFormulaToProperty,
                new[] { fileName, propertyName, contractName, oldFormulaName, newFomulaName },
                fileId,
                typeOid,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.FileSettingFormulaToPropertyError,
                new[] { fileName, propertyName, contractName, oldFormulaName, newFomulaName, e.Message },
                fileId,
                typeOid,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// The old and new flag values are logged through bool.ToString, as "True" or "False". Only the
    /// new value is passed to settingAction.
    /// </summary>
    public void LogSettingUsePropertyValueForEvaluationOfProperty(Action<IPropertyOwner, IContractPropertySource, bool> settingAction, IFile file, IContractPropertySource contractPropertySource, bool oldUsePropertyValue, bool newUsePropertyValue)
    {
        var fileName = file.Name;
        var propertyName = contractPropertySource.DisplayName;
        var contractName = contractPropertySource.Contract.Name;
        var oldStateStr = oldUsePropertyValue.ToString();
        var newStateStr = newUsePropertyValue.ToString();
        var fileId = file.ObjectId;
        var typeOid = file.TypeId;
        var referenceId = GetReferenceId(file);
        try
        {
            settingAction(file, contractPropertySource, newUsePropertyValue);
            _logger.AddEventRecord(EventKind.FileSettingUsePropertyValueForEvaluationOfProperty,
                new[] { fileName, propertyName, contractName, oldStateStr, newStateStr },
                fileId,
                typeOid,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.FileSettingUsePropertyValueForEvaluationOfPropertyError,
                new[] { fileName, propertyName, contractName, oldStateStr, newStateStr, e.Message },
                fileId,
                typeOid,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// If the contract is already realized, the existing realization is returned without calling
    /// realizingFunc and without logging. If realizingFunc returns null, null is returned and no
    /// record is written.
    /// </summary>
    public IContractRealization LogRealizingOwnContract(Func<IPropertyOwner, IContract, IContractRealization> realizingFunc, IFile file, IContract contract)
    {
        var fileName = file.Name;
        var contractName = contract.Name;
        var fileId = file.ObjectId;
        var typeOid = file.TypeId;
        var referenceId = GetReferenceId(file);
        try
        {
            // This check keeps a second realize call for the same contract from creating or
            // logging a duplicate realization.
            var contractRealization = file.GetContractRealization(contract);
            if (contractRealization != null)
            {
                return contractRealization;
            }

            contractRealization = realizingFunc(file, contract);
            if (contractRealization == null)
            {
                return null;
            }
            
            _logger.AddEventRecord(EventKind.FileRealizedOwnContract,
                new[] { fileName, contractName },
                fileId,
                typeOid,
                referenceId);

            return contractRealization;
        }
        catch (Exception e)
        {
            _logger.AddEventRecord(EventKind.FileRealizingOwnContractError,
                new[] { fileName, contractName, e.Message },
                fileId,
                typeOid,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// Writes a record only when derealizingFunc reports success. A false result is returned
    /// unchanged, with nothing logged.
    /// </summary>
    public bool LogDerealizingOwnContract(Func<IPropertyOwner, IContract, bool> derealizingFunc, IFile file, IContract contract)
    {
        var fileName = file.Name;
        var contractName = contract.Name;
        var fileId = file.ObjectId;
        var typeOid = file.TypeId;
        var referenceId = GetReferenceId(file);
        try
        {
            var derealized = derealizingFunc(file, contract);
            if (!derealized)
            {
                return false;
            }
            
            _logger.AddEventRecord(EventKind.FileDerealizedOwnContract,
                new[] { fileName, contractName },
                fileId,
                typeOid,
                referenceId);

            return true;
        }
        catch (Exception e)
        {
            _logger.AddEventRecord(EventKind.FileDerealizingOwnContractError,
                new[] { fileName, contractName, e.Message },
                fileId,
                typeOid,
                referenceId);

            throw;
        }
    }

    /// <summary>
    /// The same IFormulaTargetQualifier cast as in LogSettingFormulaToProperty runs before the try,
    /// so a source that does not implement that interface throws there without any record being
    /// written.
    /// </summary>
    public void LogAddDynamicProperty(Action<IPropertyOwner, IContractPropertySource> addDynamicPropertyAction, IFile file, IContractPropertySource contractPropertySource)
    {
        var fileName = file.Name;
        var propertyName = ((IFormulaTargetQualifier)contractPropertySource).DisplayName;
        var contractName = contractPropertySource.Contract.Name;
        var fileId = file.ObjectId;
        var typeOid = file.TypeId;
        var referenceId = GetReferenceId(file);
        try
        {
            addDynamicPropertyAction(file, contractPropertySource);
            _logger.AddEventRecord(EventKind.FileAddDynamicProperty,
                new[] { fileName, propertyName, contractName },
                fileId,
                typeOid,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddEventRecord(EventKind.FileAddDynamicPropertyError,
                new[] { fileName, propertyName, contractName, e.Message },
                fileId,
                typeOid,
                referenceId);

            throw;
        }
    }
}
