/*
 * Wraps each catalog-group operation, such as editing, deleting, moving, creating, copying,
 * formula and contract changes, so that its outcome is written to the event log. Every method
 * follows the same pattern. It reads names and identifiers, runs the caller's delegate, and then
 * writes a success record to the shared EventLogger. If the delegate or the success logging
 * throws, it writes an error record carrying the exception message and rethrows. Success and error
 * kinds come in pairs, and most error argument arrays are the success arrays with the message
 * appended. Property-value work is handed to PropertyOwnerLogger, which also receives the logger
 * and the concept held here.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

/// <summary>
/// Превентивный логировщик. 
/// </summary>
public class GroupLogger : BaseGroupLogger
{
    /// <summary>
    /// Sink for every record this class writes, shared by all methods and passed on to
    /// PropertyOwnerLogger.
    /// </summary>
    private readonly EventLogger _logger;
    /// <summary>
    /// Concept used only when formatting property contract parts and when delegating property-value
    /// changes to PropertyOwnerLogger.
    /// </summary>
    private readonly IConcept _concept;

    /// <summary>
    /// Both dependencies are stored as given, with no null checks, so a null logger fails on the
    /// first record written.
    /// </summary>
    public GroupLogger(EventLogger logger, IConcept concept)
    {
        _logger = logger;
        _concept = concept;
    }

    /// <summary>
    /// Runs the edit and logs the property name, group name and both values as text. An
    /// interpolated null renders as an empty string, so a null old value is logged as "".
    /// </summary>
    public override void LogPropertyEditing<TValue, TCatalogNode>(
        Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName,
        TValue? oldValue, TValue? newValue) where TValue : default
    {
        // Name and reference id are read before the try block. A failure here, such as the cast
        // inside GetReferenceId, propagates without an error record.
        var groupName = catalogNode.Name;
        var refId = GetReferenceId(catalogNode);

        try
        {
            // The delegate receives the node and both values exactly as the caller passed them.
            // This method only observes the change.
            propertyEditingAction(catalogNode, oldValue, newValue);

            // Argument order is property, group, old value, new value. The message template bound
            // to EventKind.PropertySetting depends on this order.
            _logger.AddEventRecord(EventKind.PropertySetting, new[] { displayPropertyName, groupName, $"{oldValue}", $"{newValue}" }, catalogNode.ObjectId,
                catalogNode.TypeId, refId);
        }
        catch (Exception ex)
        {
            // The error record repeats the success arguments and appends the exception message as
            // the fifth element.
            _logger.AddErrorRecord(EventKind.PropertySettingError, new[] { displayPropertyName, groupName, $"{oldValue}", $"{newValue}", ex.Message }, catalogNode.ObjectId,
                catalogNode.TypeId, refId);

            // A bare throw keeps the original stack trace, so callers see the same exception they
            // would get without logging.
            throw;
        }
    }

    /// <summary>
    /// Same flow as LogPropertyEditing, but the values are still passed to the delegate while only
    /// the property and group names reach the log.
    /// </summary>
    public override void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode,
        string displayPropertyName, TValue? oldValue, TValue? newValue) where TValue : default
    {
        var groupName = catalogNode.Name;
        var refId = GetReferenceId(catalogNode);

        try
        {
            propertyEditingAction(catalogNode, oldValue, newValue);

            // Only two arguments are logged. The old and new values never enter the record for
            // this kind.
            _logger.AddEventRecord(EventKind.PropertySettingWithoutValues, new[] { displayPropertyName, groupName }, catalogNode.ObjectId,
                catalogNode.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.PropertySettingWithoutValuesError, new[] { displayPropertyName, groupName, ex.Message }, catalogNode.ObjectId,
                catalogNode.TypeId, refId);

            throw;
        }
    }

    /// <summary>
    /// The name and reference id are captured before the delete runs, so the record can still be
    /// written after the group is gone.
    /// </summary>
    public override void LogDeleting(Action deletingAction, IBaseGroup baseGroup)
    {
        var groupName = baseGroup.Name;
        var refId = GetReferenceId(baseGroup);

        try
        {
            deletingAction();

            // Success logging uses the identifiers read before deletion, since the group object
            // may no longer be usable afterwards.
            _logger.AddEventRecord(EventKind.GroupDeletion, new[] { groupName }, baseGroup.ObjectId, baseGroup.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.GroupDeletionError, new[] { groupName, ex.Message }, baseGroup.ObjectId, baseGroup.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// Parent names are supplied by the caller rather than read from the node, so they must
    /// describe the move being performed.
    /// </summary>
    public override void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName, string newParentName)
    {
        var groupName = catalogNode.Name;
        var refId = GetReferenceId(catalogNode);

        try
        {
            action(catalogNode);


            // Argument order is group name, old parent name, new parent name.
            _logger.AddEventRecord(EventKind.GroupMoving, new[] { groupName, oldParentName, newParentName },
                catalogNode.ObjectId, catalogNode.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.GroupMovingError, new[] { groupName, oldParentName, newParentName, ex.Message }, catalogNode.ObjectId,
                catalogNode.TypeId, refId);

            throw;
        }
    }

    /// <summary>
    /// No node exists before the factory runs, so the name and identifiers are read from its
    /// result, and the reference id comes from the passed reference.
    /// </summary>
    public override TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, IReference reference) 
    {
        try
        {
            var catalogNode = creatingFunc();

            // Success is logged against the freshly created node's ObjectId and TypeId under the
            // given reference.
            _logger.AddEventRecord(EventKind.GroupCreation, new[] { catalogNode.Name }, catalogNode.ObjectId, catalogNode.TypeId,
                reference.Id);

            return catalogNode;
        }
        catch (Exception ex)
        {
            // A failed creation has no node, so the record uses 0 for both object and type ids and
            // carries only the exception message.
            _logger.AddErrorRecord(EventKind.GroupCreationError, new[] { ex.Message }, 0, 0, reference.Id);

            throw;
        }
    }

    /// <summary>
    /// The source group supplies the reference id for both outcomes, so the copy is assumed to stay
    /// in the same reference.
    /// </summary>
    public override IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup) 
    {
        var refId = GetReferenceId(baseGroup);

        try
        {
            var newBaseGroup = copyingFunc(baseGroup);

            // The success record is attached to the new copy's identifiers and names both the
            // source and the copy.
            _logger.AddEventRecord(EventKind.CopyEntity, new[] { baseGroup.Name, newBaseGroup.Name }, newBaseGroup.ObjectId,
                newBaseGroup.TypeId, refId);

            return newBaseGroup;
        }
        catch (Exception ex)
        {
            // On failure no copy exists, so the error is attached to the source group's
            // identifiers.
            _logger.AddErrorRecord(EventKind.CopyEntityError, new[] { baseGroup.Name, ex.Message }, baseGroup.ObjectId,
                baseGroup.TypeId, refId);

            throw;
        }
    }

    /// <summary>
    /// Delegates the entire wrap to PropertyOwnerLogger, supplying this group as both owner and
    /// display target.
    /// </summary>
    public void LogPropertyValueChanging(
        Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy?, IMeasureUnit?> changingAction,
        IGroup group, IPropertyQualifier propertyQualifier, IPropertyValueProxy? oldValue, IMeasureUnit? oldMeasureUnit, IPropertyValueProxy? newValue,
        IMeasureUnit? newMeasureUnit)
    {
        var groupName = group.Name;

        // The four kinds are passed in a fixed order: with values, without values, error, and
        // without-values error. The helper selects from this array by position, so the order must
        // not change.
        PropertyOwnerLogger.LogPropertyValueChanging(changingAction, group, propertyQualifier, oldValue, oldMeasureUnit, newValue, newMeasureUnit, GetReferenceId(@group),
            groupName, group, new[]
            {
                EventKind.HierarchicalPropertyValueChanging, EventKind.HierarchicalPropertyValueChangingWithoutValues, EventKind.HierarchicalPropertyValueChangingError,
                EventKind.HierarchicalPropertyValueChangingWithoutValuesError
            }, _logger, _concept, true);
    }

    /// <summary>
    /// The owner's identifiers are logged, not the multigroup's. The reference id still comes from
    /// the multigroup's catalog.
    /// </summary>
    public override IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> func, IMultiGroup multiGroup,
        IGroupPropertyOwner groupPropertyOwner)
    {
        var multiGroupName = multiGroup.Name;
        var groupPropertyOwnerName = groupPropertyOwner.Name;
        var refId = GetReferenceId(multiGroup);

        IMultiCatalogedItem multiCatalogedItem;

        try
        {
            multiCatalogedItem = func();

            // Logged only after func returns, so the record appears only once the item has been
            // added.
            _logger.AddEventRecord(EventKind.AddingMulticlassificationElement, new[] { multiGroupName, groupPropertyOwnerName }, groupPropertyOwner.ObjectId,
                groupPropertyOwner.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.AddingMulticlassificationElementError, new[] { multiGroupName, groupPropertyOwnerName, ex.Message },
                groupPropertyOwner.ObjectId,
                groupPropertyOwner.TypeId, refId);

            throw;
        }

        return multiCatalogedItem;
    }

    /// <summary>
    /// Mirrors the adding method. The record uses the owner's ids and the multigroup's reference
    /// id.
    /// </summary>
    public override void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup, IGroupPropertyOwner groupPropertyOwner)
    {
        var multiGroupName = multiGroup.Name;
        var groupPropertyOwnerName = groupPropertyOwner.Name;
        var refId = GetReferenceId(multiGroup);

        try
        {
            action();
            
            _logger.AddEventRecord(EventKind.RemovingMulticlassificationElement, new[] { multiGroupName, groupPropertyOwnerName }, 
                groupPropertyOwner.ObjectId,
                groupPropertyOwner.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RemovingMulticlassificationElementError, new[] { multiGroupName, groupPropertyOwnerName, ex.Message }, groupPropertyOwner.ObjectId,
                groupPropertyOwner.TypeId, refId);

            throw;
        }
    }

    /// <summary>
    /// Resolves the reference through the group's BaseCatalog, cast to ICatalog. Any other catalog
    /// type makes the cast throw InvalidCastException before the caller's try block starts.
    /// </summary>
    private static Guid GetReferenceId(IBaseGroup baseGroup) =>
        ((ICatalog)baseGroup.BaseCatalog).Reference.Id;

    /// <summary>
    /// Логирует добавление сопоставленного концепта.
    /// </summary>
    /// <param name="action">Агрегируемое действие.</param>
    /// <param name="group">Группа.</param>
    /// <param name="concept">Сопоставленный концепт.</param>
    public void LogAddAppointedConcept(Action action, IGroup group, IConcept concept)
    {
        var groupName = group.Name;
        var conceptName = concept.Name;
        // Unlike GetReferenceId, the reference is taken from ParentCatalog directly, with no cast.
        var refId = group.ParentCatalog.Reference.Id;

        try
        {
            action();

            _logger.AddEventRecord(EventKind.AddAppointedConcept, new[] { groupName, conceptName }, group.ObjectId, group.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.AddAppointedConceptError, new[] { groupName, conceptName, ex.Message }, group.ObjectId, group.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// Логирует удаление сопоставленного концепта.
    /// </summary>
    /// <param name="func">Агрегируемое действие.</param>
    /// <param name="group">Группа.</param>
    /// <param name="concept">Сопоставленный концепт.</param>
    public bool LogRemoveAppointedConcept(Func<bool> func, IGroup group, IConcept concept)
    {
        var groupName = group.Name;
        var conceptName = concept.Name;
        var refId = group.ParentCatalog.Reference.Id;

        try
        {
            // The delegate reports whether anything was removed. A false result returns without
            // writing any record.
            var removed = func();

            if (removed)
            {
                _logger.AddEventRecord(EventKind.RemoveAppointedConcept, new[] { groupName, conceptName }, group.ObjectId, group.TypeId, refId);
            }

            return removed;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RemoveAppointedConceptError, new[] { groupName, conceptName, ex.Message }, group.ObjectId, group.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// Логирует изменение свойства сопоставленного концепта.
    /// </summary>
    /// <param name="action">Агрегируемое действие.</param>
    /// <param name="group">Группа.</param>
    /// <param name="concept">Сопоставленный концепт.</param>
    /// <param name="propertyName">Имя изменичего свойства.</param>
    /// <param name="oldValue">Старое значение свойства.</param>
    /// <param name="newValue">Новое значение свойства.</param>
    public void LogAppointedConceptPropertyChanging(Action action, IGroup group, IConcept concept, string propertyName, object? oldValue,
        object? newValue)
    {
        var groupName = group.Name;
        var conceptName = concept.Name;
        var refId = group.ParentCatalog.Reference.Id;

        try
        {
            action();

            // Argument order here is concept before group, unlike the adding and removing methods.
            // A null value becomes a null array element rather than an empty string.
            _logger.AddEventRecord(EventKind.AppointedConceptPropertyChanging, new[] { conceptName, groupName, propertyName, oldValue?.ToString(), newValue?.ToString() },
                group.ObjectId, group.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.AppointedConceptPropertyChangingError,
                new[] { conceptName, groupName, propertyName, oldValue?.ToString(), newValue?.ToString(), ex.Message }, group.ObjectId, group.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// Links a document to a group and logs both names against the group's identifiers and
    /// parent-catalog reference.
    /// </summary>
    public void LogDocumentLinking(Action action, IGroup group, IDocument document)
    {
        var groupName = group.Name;
        var documentName = document.Name;
        var refId = @group.ParentCatalog.Reference.Id;

        try
        {
            action();

            _logger.AddEventRecord(EventKind.DocumentLinking, new[] { groupName, documentName}, group.ObjectId, group.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.DocumentLinkingError, new[] { groupName, documentName, ex.Message }, group.ObjectId, group.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// Counterpart of LogDocumentLinking, using the unlinking event kinds with the same arguments.
    /// </summary>
    public void LogDocumentUnlinking(Action action, IGroup group, IDocument document)
    {
        var groupName = group.Name;
        var documentName = document.Name;
        var refId = @group.ParentCatalog.Reference.Id;

        try
        {
            action();

            _logger.AddEventRecord(EventKind.DocumentUnlinking, new[] { groupName, documentName}, group.ObjectId, group.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.DocumentUnlinkingError, new[] { groupName, documentName, ex.Message }, group.ObjectId, group.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// Логирует вычисление значения свойства.
    /// </summary>
    /// <param name="evaluatingAction">Вычисляющее действие.</param>
    /// <param name="property">Свойство.</param>
    /// <param name="group">Группа.</param>
    public void LogPropertyValueEvaluating(Action evaluatingAction, IConceptualProperty property, IGroup group)
    {
        // Contract part, display name and reference id are computed outside the try block, so a
        // failure there produces no error record.
        var contractPart = PropertyOwnerLogger.FormatContractPart(property.Qualifier, _concept);
        var displayName = PropertyOwnerLogger.FormatPropertyDisplayName(property.Qualifier);
        var refId = GetReferenceId(@group);

        try
        {
            // The old value is captured as a proxy before the action, and the measure unit read
            // now is used to format both the old and the new value.
            var oldValue = property.Value?.ToProxy();
            var measureUnit = property.MeasureUnit;
            var oldValueForLog = PropertyOwnerLogger.FormatValuePart(oldValue, measureUnit);

            evaluatingAction();

            // The value is read again after evaluation so the two snapshots can be compared.
            var newValue = property.Value?.ToProxy();
            var newValueForLog = PropertyOwnerLogger.FormatValuePart(newValue, measureUnit);
            var groupName = group.Name;

            // object.Equals treats two nulls as equal, so evaluating an empty property that stays
            // empty writes no record.
            if (object.Equals(oldValue, newValue))
                return; //ЗначениеСвойства не изменилось.

            // The first non-null snapshot decides whether values may be logged. Example: if the
            // old value is null and the new is 5, the new value is tested.
            var eventKind = PropertyOwnerLogger.CanLogPropertyValue(oldValue ?? newValue)
                ? EventKind.PropertyEvaluating
                : EventKind.PropertyEvaluatingWithoutValues;

            // The argument count follows the chosen kind: five with the formatted values, three
            // without them.
            var args = eventKind == EventKind.PropertyEvaluating
                ? new[] { displayName, contractPart, groupName, oldValueForLog, newValueForLog }
                : new[] { displayName, contractPart, groupName };

            _logger.AddEventRecord(eventKind, args, @group.ObjectId, @group.TypeId,
                refId);
        }
        catch (Exception ex)
        {
            // The group name is read again in the catch block because the variable declared in the
            // try block is out of scope here.
            var groupName = group.Name;

            _logger.AddErrorRecord(EventKind.PropertyEvaluatingError,
                new[] { displayName, contractPart, groupName, ex.Message }, @group.ObjectId, @group.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// Brackets the recursive recalculation with a start record and then either a stop record or an
    /// error record.
    /// </summary>
    public override void LogRecursivePropertiesEvaluating(Action action, IBaseGroup baseGroup)
    {
        var groupName = baseGroup.Name;
        var refId = GetReferenceId(baseGroup);

        // Written before the action runs, so the start appears in the log even if the
        // recalculation then fails.
        _logger.AddEventRecord(EventKind.StartRecalculatingProperties, new[] { groupName }, baseGroup.ObjectId, baseGroup.TypeId, refId);

        try
        {
            action();

            _logger.AddEventRecord(EventKind.StopRecalculatingProperties, new[] { groupName }, baseGroup.ObjectId, baseGroup.TypeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.StopRecalculatingPropertiesError, new[] { groupName, ex.Message }, baseGroup.ObjectId, baseGroup.TypeId, refId);
            throw;
        }
    }

    /// <summary>
    /// The group is passed to addingFunc as the IFormulaAppointer. All names and identifiers are
    /// captured before the call so both records carry the same values.
    /// </summary>
    public IAppointedFormula LogAddingAppointedFormula(
        Func<IFormulaTargetQualifier, IFormulaAppointer, IFormula, IAppointedFormula> addingFunc,
        IFormulaTargetQualifier formulaTargetQualifier, IGroup group, IFormula formula)
    {
        var groupName = group.Name;
        var formulaTargetQualifierName = formulaTargetQualifier.DisplayName;
        var contractName = formulaTargetQualifier.Contract.Name;
        var objectId = @group.ObjectId;
        var typeId = @group.TypeId;
        var refId = GetReferenceId(@group);
        var formulaName = formula.Name;

        try
        {
            // The delegate's result is returned unchanged after logging.
            var addedFormula = addingFunc(formulaTargetQualifier, group, formula);

            _logger.AddEventRecord(EventKind.AddingAppointedFormula, new[] { groupName, formulaName, formulaTargetQualifierName, contractName },
                objectId, typeId, refId);

            return addedFormula;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.AddingAppointedFormulaError, new[] { groupName, formulaName, formulaTargetQualifierName, contractName, ex.Message },
                objectId, typeId, refId);

            throw;
        }
    }

    /// <summary>
    /// Same capture-and-log pattern as adding, with no return value.
    /// </summary>
    public void LogRemovingAppointedFormula(Action<IFormulaTargetQualifier, IFormulaAppointer, IFormula> removingAction, IFormulaTargetQualifier formulaTargetQualifier, IGroup group,
        IFormula formula)
    {
        var groupName = group.Name;
        var formulaTargetQualifierName = formulaTargetQualifier.DisplayName;
        var contractName = formulaTargetQualifier.Contract.Name;
        var objectId = @group.ObjectId;
        var typeId = @group.TypeId;
        var refId = GetReferenceId(@group);
        var formulaName = formula.Name;

        try
        {
            removingAction(formulaTargetQualifier, group, formula);

            _logger.AddEventRecord(EventKind.RemovingAppointedFormula, new[] { groupName, formulaName, formulaTargetQualifierName, contractName },
                objectId, typeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.RemovingAppointedFormulaError, new[] { groupName, formulaName, formulaTargetQualifierName, contractName, ex.Message },
                objectId, typeId, refId);

            throw;
        }
    }

    /// <summary>
    /// The target qualifier is read from the appointed formula before changingAction, so the record
    /// names the target as it was before the change.
    /// </summary>
    public void LogChangingAppointedFormula(
        Action<IAppointedFormula, IFormula> changingAction,
        IAppointedFormula appointedFormula, IGroup group, IFormula oldFormula, IFormula newFormula)
    {
        var groupName = group.Name;
        var formulaTargetQualifier = appointedFormula.FormulaTargetQualifier;
        var formulaTargetQualifierName = formulaTargetQualifier.DisplayName;
        var contractName = formulaTargetQualifier.Contract.Name;
        var objectId = @group.ObjectId;
        var typeId = @group.TypeId;
        var refId = GetReferenceId(@group);
        var oldFormulaName = oldFormula.Name;
        var newFormulaName = newFormula.Name;

        try
        {
            // Only the new formula is passed to the delegate. oldFormula serves solely for the log
            // text.
            changingAction(appointedFormula, newFormula);

            _logger.AddEventRecord(EventKind.ChangingAppointedFormula, new[] { groupName, formulaTargetQualifierName, contractName, oldFormulaName, newFormulaName },
                objectId, typeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ChangingAppointedFormulaError,
                new[] { groupName, formulaTargetQualifierName, contractName, oldFormulaName, newFormulaName, ex.Message }, objectId, typeId, refId);

            throw;
        }
    }

    /// <summary>
    /// A null formula on either side is logged as the literal text "&lt;Null&gt;", so clearing or
    /// first setting a formula still produces five arguments.
    /// </summary>
    public void LogSettingFormulaToProperty(Action<IPropertyOwner, IContractPropertySource, IFormula?> settingAction, IGroup group, IContractPropertySource contractPropertySource, IFormula? oldFormula, IFormula? newFormula)
    {
        var groupName = group.Name;
        var qualifierName = contractPropertySource.DisplayName;
        var contractName = contractPropertySource.Contract.Name;
        var oldFormulaName = oldFormula?.Name ?? "<Null>";
        var newFormulaName = newFormula?.Name ?? "<Null>";
        var objectId = group.ObjectId;
        var typeId = group.TypeId;
        var refId = GetReferenceId(@group);

        try
        {
            // The group is passed as the IPropertyOwner together with the new formula, which may
            // be null.
            settingAction(group, contractPropertySource, newFormula);

            _logger.AddEventRecord(EventKind.SettingFormulaToProperty,
                new[] { groupName, qualifierName, contractName, oldFormulaName, newFormulaName }, objectId, typeId, refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.SettingFormulaToPropertyError,
                new[] { groupName, qualifierName, contractName, oldFormulaName, newFormulaName, ex.Message }, objectId,
                typeId, refId);

            throw;
        }
    }

    public void LogSettingUsePropertyValueForEvaluationOfProperty(
        Action<IPropertyOwner, IContractPropertySource, bool> settingAction, IGroup group,
        IContractPropertySource contractPropertySource, bool oldUsePropertyValue, bool newUsePropertyValue)
    {
        var groupName = group.Name;
        var qualifierName = contractPropertySource.DisplayName;
        var contractName = contractPropertySource.Contract.Name;
        // Booleans render as "True" or "False" through bool.ToString.
        var oldValueAsString = oldUsePropertyValue.ToString();
        var newValueAsString = newUsePropertyValue.ToString();
        var objectId = group.ObjectId;
        var typeId = group.TypeId;
        var refId = GetReferenceId(@group);

        try
        {
            settingAction(group, contractPropertySource, newUsePropertyValue);

            _logger.AddEventRecord(EventKind.SettingUsePropertyValueForEvaluationOfProperty,
                new[] { groupName, qualifierName, contractName, oldValueAsString, newValueAsString }, objectId, typeId,
                refId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.SettingUsePropertyValueForEvaluationOfPropertyError,
                new[] { groupName, qualifierName, contractName, oldValueAsString, newValueAsString, ex.Message },
                objectId, typeId, refId);

            throw;
        }
    }

    /// <summary>
    /// If the group already realizes the contract, the existing realization is returned without
    /// calling realizingFunc and without logging.
    /// </summary>
    public IContractRealization? LogRealizingOwnContract(Func<IPropertyOwner, IContract, IContractRealization?> realizingFunc, IGroup group, IContract contract)
    {
        var groupName = group.Name;
        var contractName = contract.Name;
        var objectId = group.ObjectId;
        var typeId = group.TypeId;
        var refId = GetReferenceId(@group);

        try
        {
            var existContractRealization = group.GetContractRealization(contract);

            if (existContractRealization != null)
            {
                return existContractRealization;
            }

            var newContractRealization = realizingFunc(group, contract);

            // A null result from realizingFunc returns null and writes no record, so only a newly
            // created realization is logged.
            if (newContractRealization is null)
            {
                return null;
            }

            _logger.AddEventRecord(EventKind.RealizingContract, new[] { groupName, contractName },
                objectId, typeId, refId);

            return newContractRealization;
        }
        catch (Exception ex)
        {
            // The failure is written through AddEventRecord with the error kind and the exception
            // message appended.
            _logger.AddEventRecord(EventKind.RealizingContractError, new[] { groupName, contractName, ex.Message }, objectId, typeId, refId);

            throw;
        }
    }

    /// <summary>
    /// Logs only when derealizingFunc reports true. A false result returns false with no record.
    /// </summary>
    public bool LogDerealizingOwnContract(
        Func<IPropertyOwner, IContract, bool> derealizingFunc,
        IGroup group, IContract contract)
    {
        var groupName = group.Name;
        var contractName = contract.Name;
        var objectId = group.ObjectId;
        var typeId = group.TypeId;
        var refId = GetReferenceId(group);

        try
        {
            if (!derealizingFunc(group, contract))
            {
                return false;
            }

            _logger.AddEventRecord(EventKind.DerealizingContract, new[] { groupName, contractName },
                objectId, typeId, refId);

            return true;
        }
        catch (Exception ex)
        {
            // As with realizing, the failure goes through AddEventRecord with the message as the
            // third argument.
            _logger.AddEventRecord(EventKind.DerealizingContractError, new[] { groupName, contractName, ex.Message }, objectId, typeId, refId);

            throw;
        }
    }

    /// <summary>
    /// Adds a dynamic property for the given source and logs the group, qualifier display name and
    /// contract name.
    /// </summary>
    public void LogAddDynamicProperty(Action<IPropertyOwner, IContractPropertySource> addDynamicPropertyAction, IGroup group, IContractPropertySource contractPropertySource)
    {
        var groupName = group.Name;
        var qualifierName = contractPropertySource.DisplayName;
        var contractName = contractPropertySource.Contract.Name;
        var objectId = group.ObjectId;
        var typeId = group.TypeId;
        var refId = GetReferenceId(group);

        try
        {
            addDynamicPropertyAction(group, contractPropertySource);

            _logger.AddEventRecord(EventKind.AddDynamicProperty,
                new[] { groupName, qualifierName, contractName }, objectId, typeId, refId);
        }
        catch (Exception ex)
        {
            // The error record repeats the three success arguments and appends the exception
            // message before rethrowing.
            _logger.AddEventRecord(EventKind.AddDynamicPropertyError,
                new[] { groupName, qualifierName, contractName, ex.Message }, objectId,
                typeId, refId);

            throw;
        }
    }
}
