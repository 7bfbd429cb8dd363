/*
 * Wraps property changes on property owners (value changes, evaluation, formula settings, contract
 * realization and dynamic properties) so that they are recorded in the event log. Each instance
 * method tests the owner's runtime type in a fixed order and hands the caller's action, with its
 * arguments, to the matching per-type logger taken from the shared EventLoggersSource. If no type
 * matches, the action runs directly and nothing is logged. The static LogPropertyValueChanging
 * runs a value change and writes a success or error record. The static Format and CanLog helpers
 * build the text of those records.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Holds no state of its own beyond the logger source, so one instance can serve every owner kind;
/// every decision is made per call from the runtime type of the owner.
/// </summary>
public class PropertyOwnerLogger
{
    /// <summary>
    /// Supplies the per-type loggers (element, document, viewpoint, file, group, link instance,
    /// concept, link definition) that all dispatch methods forward to.
    /// </summary>
    private readonly EventLoggersSource _loggersSource;

    public PropertyOwnerLogger(EventLoggersSource loggersSource)
    {
        _loggersSource = loggersSource;
    }

    /// <summary>
    /// Checks for a match in order, and the first interface the owner implements wins. An object
    /// that is both an IElement and an IDocument therefore goes to the element logger. Two owner
    /// kinds beyond the shared six are handled here: concept property sources go to a default-value
    /// method on the concept logger, and simple conditions go to a link-definition method. When
    /// nothing matches, the change is applied with the new value and unit, and the old ones are
    /// dropped unlogged.
    /// </summary>
    public void LogPropertyValueChanging(
        Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy, IMeasureUnit> changingAction,
        IPropertyValueOwner valueOwner, IPropertyQualifier propertyQualifier,
        IPropertyValueProxy oldValue, IMeasureUnit oldMeasureUnit,
        IPropertyValueProxy newValue, IMeasureUnit newMeasureUnit)
    {
        if (valueOwner is IElement element)
        {
            _loggersSource.ElementLogger.LogPropertyValueChanging(changingAction,
                element, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else if (valueOwner is IDocument document)
        {
            _loggersSource.DocumentLogger.LogPropertyValueChanging(changingAction,
                document, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else if (valueOwner is IViewpoint viewpoint)
        {
            _loggersSource.ViewpointLogger.LogPropertyValueChanging(changingAction,
                viewpoint, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else if (valueOwner is IFile file)
        {
            _loggersSource.FileLogger.LogPropertyValueChanging(changingAction,
                file, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else if (valueOwner is IGroup group)
        {
            _loggersSource.GroupLogger.LogPropertyValueChanging(changingAction,
                group, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else if (valueOwner is ILinkInstance linkInstance)
        {
            _loggersSource.LinkInstanceLogger.LogPropertyValueChanging(changingAction,
                linkInstance, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else if (valueOwner is IConceptPropertySource conceptPropertySource)
        {
            _loggersSource.ConceptLogger.LogConceptPropertySourceDefaultValueChanging(changingAction,
                conceptPropertySource, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else if (valueOwner is ISimpleCondition simpleCondition)
        {
            _loggersSource.LinkDefinitionLogger.LogLinkDefinitionEndScopeChangingPropertyValue(changingAction,
                simpleCondition, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit);
        }
        else
        {
            changingAction(valueOwner, propertyQualifier, newValue, newMeasureUnit);
        }
    }

    /// <summary>
    /// Covers only the six common owner kinds; any other owner, including concept property sources,
    /// runs evaluatingAction unlogged. Here IGroup is tested before ILinkInstance, the reverse of
    /// the setting and contract methods below, which matters only for an object implementing both.
    /// </summary>
    public void LogPropertyValueEvaluating(Action evaluatingAction,
        IConceptualProperty property, IPropertyValueOwner valueOwner)
    {
        if (valueOwner is IElement element)
        {
            _loggersSource.ElementLogger.LogPropertyValueEvaluating(evaluatingAction, property, element);
        }
        else if (valueOwner is IDocument document)
        {
            _loggersSource.DocumentLogger.LogPropertyValueEvaluating(evaluatingAction, property, document);
        }
        else if (valueOwner is IViewpoint viewpoint)
        {
            _loggersSource.ViewpointLogger.LogPropertyValueEvaluating(evaluatingAction, property, viewpoint);
        }
        else if (valueOwner is IFile file)
        {
            _loggersSource.FileLogger.LogPropertyValueEvaluating(evaluatingAction, property, file);
        }
        else if (valueOwner is IGroup group)
        {
            _loggersSource.GroupLogger.LogPropertyValueEvaluating(evaluatingAction, property, group);
        }
        else if (valueOwner is ILinkInstance linkInstance)
        {
            _loggersSource.LinkInstanceLogger.LogPropertyValueEvaluating(evaluatingAction, property, linkInstance);
        }
        else
        {
            evaluatingAction();
        }
    }

    /// <summary>
    /// Dispatches a formula assignment. The fallback passes only newFormula to settingAction, so
    /// oldFormula is used solely by the typed loggers.
    /// </summary>
    public void LogSettingFormulaToProperty(
        Action<IPropertyOwner, IContractPropertySource, IFormula> settingAction,
        IPropertyOwner propertyOwner, IContractPropertySource contractPropertySource,
        IFormula oldFormula, IFormula newFormula)
    {
        if (propertyOwner is IElement element)
        {
            _loggersSource.ElementLogger.LogSettingFormulaToProperty(settingAction,
                element, contractPropertySource,
                oldFormula, newFormula);
        }
        else if (propertyOwner is IDocument document)
        {
            _loggersSource.DocumentLogger.LogSettingFormulaToProperty(settingAction,
                document, contractPropertySource,
                oldFormula, newFormula);
        }
        else if (propertyOwner is IViewpoint viewpoint)
        {
            _loggersSource.ViewpointLogger.LogSettingFormulaToProperty(settingAction,
                viewpoint, contractPropertySource,
                oldFormula, newFormula);
        }
        else if (propertyOwner is IFile file)
        {
            _loggersSource.FileLogger.LogSettingFormulaToProperty(settingAction,
                file, contractPropertySource,
                oldFormula, newFormula);
        }
        else if (propertyOwner is ILinkInstance linkInstance)
        {
            _loggersSource.LinkInstanceLogger.LogSettingFormulaToProperty(settingAction,
                linkInstance, contractPropertySource,
                oldFormula, newFormula);
        }
        else if (propertyOwner is IGroup group)
        {
            _loggersSource.GroupLogger.LogSettingFormulaToProperty(settingAction,
                group, contractPropertySource,
                oldFormula, newFormula);
        }
        else
        {
            settingAction(propertyOwner, contractPropertySource, newFormula);
        }
    }

    /// <summary>
    /// Same dispatch as the formula method, for the flag that selects whether the stored value is
    /// used when the property is evaluated. The fallback applies the new flag and ignores the old
    /// one.
    /// </summary>
    public void LogSettingUsePropertyValueForEvaluationOfProperty(
        Action<IPropertyOwner, IContractPropertySource, bool> settingAction,
        IPropertyOwner propertyOwner, IContractPropertySource contractPropertySource,
        bool oldUsePropertyValue, bool newUsePropertyValue)
    {
        if (propertyOwner is IElement element)
        {
            _loggersSource.ElementLogger.LogSettingUsePropertyValueForEvaluationOfProperty(settingAction, element,
                contractPropertySource, oldUsePropertyValue, newUsePropertyValue);
        }
        else if (propertyOwner is IDocument document)
        {
            _loggersSource.DocumentLogger.LogSettingUsePropertyValueForEvaluationOfProperty(settingAction, document,
                contractPropertySource, oldUsePropertyValue, newUsePropertyValue);
        }
        else if (propertyOwner is IViewpoint viewpoint)
        {
            _loggersSource.ViewpointLogger.LogSettingUsePropertyValueForEvaluationOfProperty(settingAction, viewpoint,
                contractPropertySource, oldUsePropertyValue, newUsePropertyValue);
        }
        else if (propertyOwner is IFile file)
        {
            _loggersSource.FileLogger.LogSettingUsePropertyValueForEvaluationOfProperty(settingAction, file,
                contractPropertySource, oldUsePropertyValue, newUsePropertyValue);
        }
        else if (propertyOwner is ILinkInstance linkInstance)
        {
            _loggersSource.LinkInstanceLogger.LogSettingUsePropertyValueForEvaluationOfProperty(settingAction,
                linkInstance, contractPropertySource, oldUsePropertyValue, newUsePropertyValue);
        }
        else if (propertyOwner is IGroup group)
        {
            _loggersSource.GroupLogger.LogSettingUsePropertyValueForEvaluationOfProperty(settingAction, group,
                contractPropertySource, oldUsePropertyValue, newUsePropertyValue);
        }
        else
        {
            settingAction(propertyOwner, contractPropertySource, newUsePropertyValue);
        }
    }

    /// <summary>
    /// Returns whatever the chosen logger returns, which is expected to be the realization produced
    /// by realizingFunc. Early returns replace else-if here, but the matching order is the same as
    /// in the setting methods.
    /// </summary>
    public IContractRealization LogRealizingOwnContract(
        Func<IPropertyOwner, IContract, IContractRealization> realizingFunc,
        IPropertyOwner propertyOwner, IContract contract)
    {
        if (propertyOwner is IElement element)
        {
            return _loggersSource.ElementLogger.LogRealizingOwnContract(realizingFunc, element, contract);
        }

        if (propertyOwner is IDocument document)
        {
            return _loggersSource.DocumentLogger.LogRealizingOwnContract(realizingFunc, document, contract);
        }

        if (propertyOwner is IViewpoint viewpoint)
        {
            return _loggersSource.ViewpointLogger.LogRealizingOwnContract(realizingFunc, viewpoint, contract);
        }

        if (propertyOwner is IFile file)
        {
            return _loggersSource.FileLogger.LogRealizingOwnContract(realizingFunc, file, contract);
        }

        if (propertyOwner is ILinkInstance linkInstance)
        {
            return _loggersSource.LinkInstanceLogger.LogRealizingOwnContract(realizingFunc, linkInstance, contract);
        }

        if (propertyOwner is IGroup group)
        {
            return _loggersSource.GroupLogger.LogRealizingOwnContract(realizingFunc, group, contract);
        }

        // ecли не один из известных IPropertyOwner
        return realizingFunc(propertyOwner, contract);
    }

    /// <summary>
    /// Mirrors LogRealizingOwnContract but passes back the boolean result of derealizingAction from
    /// the typed logger or from the direct call.
    /// </summary>
    public bool LogDerealizingOwnContract(
        Func<IPropertyOwner, IContract, bool> derealizingAction,
        IPropertyOwner propertyOwner, IContract contract)
    {
        if (propertyOwner is IElement element)
        {
            return _loggersSource.ElementLogger.LogDerealizingOwnContract(derealizingAction, element, contract);
        }

        if (propertyOwner is IDocument document)
        {
            return _loggersSource.DocumentLogger.LogDerealizingOwnContract(derealizingAction, document, contract);
        }

        if (propertyOwner is IViewpoint viewpoint)
        {
            return _loggersSource.ViewpointLogger.LogDerealizingOwnContract(derealizingAction, viewpoint, contract);
        }

        if (propertyOwner is IFile file)
        {
            return _loggersSource.FileLogger.LogDerealizingOwnContract(derealizingAction, file, contract);
        }

        if (propertyOwner is ILinkInstance linkInstance)
        {
            return _loggersSource.LinkInstanceLogger.LogDerealizingOwnContract(derealizingAction, linkInstance, contract);
        }

        if (propertyOwner is IGroup group)
        {
            return _loggersSource.GroupLogger.LogDerealizingOwnContract(derealizingAction, group, contract);
        }

        // ecли не один из известных IPropertyOwner
        return derealizingAction(propertyOwner, contract);
    }

    /// <summary>
    /// Dispatches adding a dynamic property. There are no old or new values, so the typed loggers
    /// receive only the owner and the contract property source.
    /// </summary>
    public void LogAddDynamicProperty(
        Action<IPropertyOwner, IContractPropertySource> addDynamicPropertyAction, IPropertyOwner propertyOwner,
        IContractPropertySource contractPropertySource)
    {
        if (propertyOwner is IElement element)
        {
            _loggersSource.ElementLogger.LogAddDynamicProperty(
                addDynamicPropertyAction, element, contractPropertySource);
        }
        else if (propertyOwner is IDocument document)
        {
            _loggersSource.DocumentLogger.LogAddDynamicProperty(
                addDynamicPropertyAction, document, contractPropertySource);
        }
        else if (propertyOwner is IViewpoint viewpoint)
        {
            _loggersSource.ViewpointLogger.LogAddDynamicProperty(
                addDynamicPropertyAction, viewpoint, contractPropertySource);
        }
        else if (propertyOwner is IFile file)
        {
            _loggersSource.FileLogger.LogAddDynamicProperty(addDynamicPropertyAction, file, contractPropertySource);
        }
        else if (propertyOwner is ILinkInstance linkInstance)
        {
            _loggersSource.LinkInstanceLogger.LogAddDynamicProperty(
                addDynamicPropertyAction, linkInstance, contractPropertySource);
        }
        else if (propertyOwner is IGroup group)
        {
            _loggersSource.GroupLogger.LogAddDynamicProperty(addDynamicPropertyAction, group, contractPropertySource);
        }
        else
        {
            addDynamicPropertyAction(propertyOwner, contractPropertySource);
        }
    }

    /// <summary>
    /// Shared worker for value-change logging. The formatted parts are built before the change is
    /// applied, so they reflect the inputs, not the owner's state after the change. typedEventKinds
    /// must hold at least four entries: [0] and [1] are the success and error kinds when values are
    /// shown, and [2] and [3] are used when they are hidden. A shorter array throws
    /// IndexOutOfRangeException before the change is applied.
    /// </summary>
    public static void LogPropertyValueChanging(
        Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy, IMeasureUnit> changingAction,
        IPropertyValueOwner valueOwner, IPropertyQualifier propertyQualifier,
        IPropertyValueProxy? oldValue, IMeasureUnit? oldMeasureUnit,
        IPropertyValueProxy? newValue, IMeasureUnit? newMeasureUnit,
        Guid referenceId, string valueOwnerName, IIdentificable loggedObject, EventKind[] typedEventKinds,
        EventLogger logger, IConcept ownConcept, bool needPropertyDisplayNamePart)
    {
        string contractPart = FormatContractPart(propertyQualifier, ownConcept);
        string propertyDisplayName = FormatPropertyDisplayName(propertyQualifier);
        string oldValuePart = FormatValuePart(oldValue, oldMeasureUnit);
        string newValuePart = FormatValuePart(newValue, newMeasureUnit);

        // Loggability is judged from oldValue, or from newValue when oldValue is null. If both are
        // null the result is false, so the change still runs and is logged without values.
        var logCanLogPropertyValue = CanLogPropertyValue(oldValue ?? newValue);

        // When values are loggable and their text matches, for example old 5 with unit "m" and new
        // 5 with unit "m" both giving "5 m", the method returns without calling changingAction at
        // all. The change is therefore skipped, not just left unlogged.
        if (logCanLogPropertyValue && oldValuePart == newValuePart)
        {
            return;
        }

        EventKind eventKind;
        EventKind errorEventKind;
        List<string> arguments;
        List<string> errorArguments;

        if (logCanLogPropertyValue)
        {
            eventKind = typedEventKinds[0]!;
            errorEventKind = typedEventKinds[1]!;
            // The success and error argument lists start with identical contents but are separate
            // objects, because the error list later gets the exception message appended.
            arguments = new List<string> { contractPart, valueOwnerName, oldValuePart, newValuePart };
            errorArguments = new List<string> { contractPart, valueOwnerName, oldValuePart, newValuePart };
        }
        else
        {
            eventKind = typedEventKinds[2]!;
            errorEventKind = typedEventKinds[3]!;
            // For hidden value types (enum, money, text), only the contract part and owner name
            // are logged, and the event kinds switch to the value-free pair.
            arguments = new List<string> { contractPart, valueOwnerName };
            errorArguments = new List<string> { contractPart, valueOwnerName };
        }

        // Putting the display name at index 0 shifts every other argument by one, so the chosen
        // event kinds must expect that layout. For example, the arguments become name, contract,
        // owner, old, new.
        if (needPropertyDisplayNamePart)
        {
            arguments.Insert(0, propertyDisplayName);
            errorArguments.Insert(0, propertyDisplayName);
        }

        try
        {
            // newValue and newMeasureUnit may be null here. The null-forgiving operator only
            // silences the compiler and passes null through to changingAction.
            changingAction(valueOwner, propertyQualifier, newValue!, newMeasureUnit!);

            // The success record is written only after changingAction returns, so a failed change
            // never produces a success record.
            logger.AddEventRecord(eventKind, arguments.ToArray(), loggedObject.ObjectId, loggedObject.TypeId,
                referenceId);
        }
        catch (Exception exc)
        {
            // The exception message becomes the last argument of the error record. The original
            // exception is then rethrown with throw;, which keeps its stack trace for the caller.
            errorArguments.Add(exc.Message);

            logger.AddErrorRecord(errorEventKind, errorArguments.ToArray(), loggedObject.ObjectId,
                loggedObject.TypeId, referenceId);

            throw;
        }
    }

    /// <summary>
    /// Uses the qualifier's own Contract when it is an IContractPropertySource with a non-null
    /// contract. Otherwise it falls back to ownConcept, which may also be null.
    /// </summary>
    public static string FormatContractPart(IPropertyQualifier propertyQualifier, IConcept? ownConcept)
    {
        var contract = (propertyQualifier as IContractPropertySource)?.Contract ?? ownConcept;
        return FormatContractPart(contract);
    }

    /// <summary>
    /// Only concepts produce text. A null contract, or one that is not an IConcept, gives an empty
    /// string, so the contract part simply vanishes from the message.
    /// </summary>
    public static string FormatContractPart(IContract? contract)
    {
        if (contract is not IConcept concept)
        {
            return string.Empty;
        }

        // The fragment begins with a space so that it can be appended directly after preceding
        // text in the event message template.
        return $" понятия \"{concept.Name}\"";
    }

    /// <summary>
    /// Anything that is not an IContractPropertySource is cast to IPropertyDefinition. A qualifier
    /// of another kind throws InvalidCastException, and because this runs before the change in
    /// LogPropertyValueChanging, the change is never applied.
    /// </summary>
    public static string FormatPropertyDisplayName(IPropertyQualifier propertyQualifier)
    {
        if (propertyQualifier is IContractPropertySource contractPropertySource)
        {
            return contractPropertySource.DisplayName;
        }

        return ((IPropertyDefinition)propertyQualifier).Name;
    }

    public static string FormatValuePart(IPropertyValueProxy? value, IMeasureUnit? measureUnit)
    {
        // The unit suffix is a space plus the designation. It is empty when the unit is null or
        // has no designation, so, for example, a unit "mm" adds " mm".
        var measureUnitDesignationPart = measureUnit != null
            ? (!string.IsNullOrEmpty(measureUnit.Designation) ? $" {measureUnit.Designation}" : string.Empty)
            : string.Empty;

        string valuePart;

        if (value != null)
        {
            // Only double values with a known unit are rebuilt for display. Every other type, or a
            // double without a unit, is shown through its own AsString.
            if (value.PropertyDefinitionType == PropertyDefinitionType.Double && measureUnit != null)
            {
                var propertyValue = (DoublePropertyValueProxy)value;

                var converedPropertyValue = propertyValue.Value;
                var convertedPropertyMinValue = propertyValue.MinValue;
                var convertedPropertyMaxValue = propertyValue.MaxValue;

                // When the proxy's unit id differs from the target unit, the value, minimum and
                // maximum go through ConvertFromBasicUnit, which treats the stored numbers as
                // being in the basic unit. When the ids match, the numbers are shown unchanged.
                if (!propertyValue.MeasureUnitId.Equals(measureUnit.Identifier))
                {
                    converedPropertyValue = measureUnit.ConvertFromBasicUnit(converedPropertyValue);
                    convertedPropertyMinValue = measureUnit.ConvertFromBasicUnit(convertedPropertyMinValue);
                    convertedPropertyMaxValue = measureUnit.ConvertFromBasicUnit(convertedPropertyMaxValue);
                }

                // A fresh proxy is built only to format the converted numbers. Tolerances and the
                // format type are copied without conversion, and the last constructor argument is
                // passed as null.
                valuePart = new DoublePropertyValueProxy(
                        propertyValue.FormatType, converedPropertyValue,
                        convertedPropertyMinValue, convertedPropertyMaxValue,
                        propertyValue.LowerTolerance, propertyValue.UpperTolerance, null!)
                    .AsString() + measureUnitDesignationPart;
            }
            else
            {
                valuePart = value.AsString() + measureUnitDesignationPart;
            }
        }
        else
        {
            // A null value is shown as the literal "<Null>". A unit suffix is never added to it,
            // even when a unit was supplied.
            valuePart = "<Null>";
        }

        return valuePart;
    }

    /// <summary>
    /// Decides whether values may appear in the log text. Null, enum, both money kinds and text
    /// return false, and every other definition type returns true.
    /// </summary>
    public static bool CanLogPropertyValue(IPropertyValueProxy? value)
    {
        if (value == null)
        {
            return false;
        }

        switch (value.PropertyDefinitionType)
        {
            case PropertyDefinitionType.Enum:
            case PropertyDefinitionType.Money:
            case PropertyDefinitionType.Text:
            case PropertyDefinitionType.Money2:
                return false;
            default:
                return true;
        }
    }
}
