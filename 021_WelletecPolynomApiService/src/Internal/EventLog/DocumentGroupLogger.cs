/*
 * Runs operations on groups of a document catalog and writes a matching entry to the event log for
 * each one. Each method reads the names and ids it will log, runs the caller's delegate inside a
 * try block, and then writes a success record through the shared EventLogger. If the delegate
 * throws, the method writes an error record that carries the exception message and rethrows. Every
 * method except LogCreating gets the reference id by casting the group's catalog to
 * IDocumentCatalog. That cast runs before the try block, so a group from another catalog type
 * throws with nothing logged.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

/// <summary>
/// Gives the group-logging hooks a document-catalog form, and adds hooks for appointed concepts and
/// appointed formulas that only document groups have.
/// </summary>
public class DocumentGroupLogger : BaseGroupLogger
{
    /// <summary>
    /// The one sink for all success and error records; it is set once in the constructor and used
    /// by every method.
    /// </summary>
    private readonly EventLogger _logger;

    public DocumentGroupLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Resolves the id that every record is filed under from the catalog that owns the group, not
    /// from the group itself.
    /// </summary>
    private static Guid GetReferenceId(IBaseGroup baseGroup)
    {
        // An InvalidCastException from here reaches callers before their try block, so no failure
        // record is written for it.
        return ((IDocumentCatalog)baseGroup.BaseCatalog).Reference.Id;
    }

    public override void LogPropertyEditing<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction,
        TCatalogNode catalogNode, string displayPropertyName, TValue oldValue, TValue newValue)
    {
        // Read before the action runs, so the record shows the node name from before the edit even
        // when the edited property is the name.
        var nodeName = catalogNode.Name;
        var referenceId = GetReferenceId(catalogNode);

        try
        {
            propertyEditingAction.Invoke(catalogNode, oldValue, newValue);
            // Argument order is property, node, old value, new value; a null value becomes a null
            // entry through ?. rather than throwing.
            _logger.AddEventRecord(EventKind.ChangeProperty,
                new[] { displayPropertyName, nodeName, oldValue?.ToString(), newValue?.ToString() },
                catalogNode.ObjectId, catalogNode.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            // Same arguments as the success record with the exception message added last, so both
            // records line up position by position.
            _logger.AddErrorRecord(EventKind.ChangePropertyFailed,
                new[] { displayPropertyName, nodeName, oldValue?.ToString(), newValue?.ToString(), e.Message }, catalogNode.ObjectId,
                catalogNode.TypeId,
                referenceId);
            // A bare throw keeps the original stack trace; the caller still sees the failure after
            // it has been logged.
            throw;
        }
    }

    /// <summary>
    /// Same flow as LogPropertyEditing, but old and new values go to the action only; the record
    /// holds just the property and node names.
    /// </summary>
    public override void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(
        Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName, TValue oldValue,
        TValue newValue)
    {
        var nodeName = catalogNode.Name;
        var referenceId = GetReferenceId(catalogNode);
        try
        {
            propertyEditingAction.Invoke(catalogNode, oldValue, newValue);
            _logger.AddEventRecord(EventKind.ChangePropertyWithoutValues, new[] { displayPropertyName, nodeName }, catalogNode.ObjectId,
                catalogNode.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ChangePropertyWithoutValuesFailed, new[] { displayPropertyName, nodeName, e.Message },
                catalogNode.ObjectId,
                catalogNode.TypeId,
                referenceId);
            throw;
        }
    }

    public override void LogDeleting(Action deletingAction, IBaseGroup baseGroup)
    {
        // Taken before the delete runs, so the record still names the group after the action
        // removes it.
        var groupName = baseGroup.Name;
        var referenceId = GetReferenceId(baseGroup);
        try
        {
            deletingAction.Invoke();
            _logger.AddEventRecord(EventKind.DeleteGroup, new[] { groupName }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.DeleteGroupFailed, new[] { groupName, e.Message }, baseGroup.ObjectId, baseGroup.TypeId,
                referenceId);
            throw;
        }
    }

    /// <summary>
    /// The parent names come from the caller as display text and are logged as given, without being
    /// read from the node.
    /// </summary>
    public override void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName,
        string newParentName)
    {
        var nodeName = catalogNode.Name;
        var referenceId = GetReferenceId(catalogNode);
        try
        {
            action.Invoke(catalogNode);
            _logger.AddEventRecord(EventKind.MoveGroup, new[] { nodeName, oldParentName, newParentName }, catalogNode.ObjectId,
                catalogNode.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.MoveGroupFailed, new[] { nodeName, oldParentName, newParentName, e.Message },
                catalogNode.ObjectId, catalogNode.TypeId,
                referenceId);
            throw;
        }
    }

    /// <summary>
    /// No node exists before creation, so the reference id comes straight from the parameter
    /// instead of from a catalog cast.
    /// </summary>
    public override TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, IReference reference)
    {
        var referenceId = reference.Id;
        try
        {
            var createdNode = creatingFunc.Invoke();
            // Name and ids are read from the created node, so they reflect whatever the creating
            // function assigned.
            _logger.AddEventRecord(EventKind.CreateGroup, new[] { createdNode.Name }, createdNode.ObjectId, createdNode.TypeId, referenceId);
            return createdNode;
        }
        catch (Exception e)
        {
            // Creation failed, so there is no node: ObjectId and TypeId are logged as 0 and only
            // the exception message is recorded.
            _logger.AddErrorRecord(EventKind.CreateGroupFailed, new[] { e.Message }, 0, 0, referenceId);
            throw;
        }
    }

    /// <summary>
    /// The reference id comes from the source group; the copy's catalog is never read.
    /// </summary>
    public override IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup)
    {
        var referenceId = GetReferenceId(baseGroup);
        try
        {
            var groupCopy = copyingFunc.Invoke(baseGroup);
            // The success record is filed under the copy's ids and holds both names, source first
            // then copy.
            _logger.AddEventRecord(EventKind.CopyGroup,
                new[] { baseGroup.Name, groupCopy.Name }, groupCopy.ObjectId,
                groupCopy.TypeId,
                referenceId);
            return groupCopy;
        }
        catch (Exception e)
        {
            // No copy exists after a failure, so the error record falls back to the source group's
            // ids.
            _logger.AddErrorRecord(EventKind.CopyGroupFailed, new[] { baseGroup.Name, e.Message },
                baseGroup.ObjectId, baseGroup.TypeId,
                referenceId);
            throw;
        }
    }

    /// <summary>
    /// Records are filed under the owner's ObjectId and TypeId, while the reference id comes from
    /// the multi-group's catalog.
    /// </summary>
    public override IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> func, IMultiGroup multiGroup,
        IGroupPropertyOwner groupPropertyOwner)
    {
        var groupName = multiGroup.Name;
        var ownerName = groupPropertyOwner.Name;
        var referenceId = GetReferenceId(multiGroup);

        // Declared outside the try block so the element can be returned after the catch block,
        // which only rethrows.
        IMultiCatalogedItem newElement;
        try
        {
            newElement = func.Invoke();
            _logger.AddEventRecord(EventKind.AddMultiClassificationElement, new[] { groupName, ownerName },
                groupPropertyOwner.ObjectId,
                groupPropertyOwner.TypeId,
                referenceId);
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(EventKind.AddMultiClassificationElementFailed, new[] { groupName, ownerName, exception.Message },
                groupPropertyOwner.ObjectId, groupPropertyOwner.TypeId,
                referenceId);
            throw;
        }

        return newElement;
    }

    /// <summary>
    /// Mirrors the adding method: records are filed under the owner's ids, and the group and owner
    /// names are captured before removal.
    /// </summary>
    public override void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup,
        IGroupPropertyOwner groupPropertyOwner)
    {
        var groupName = multiGroup.Name;
        var ownerName = groupPropertyOwner.Name;
        var referenceId = GetReferenceId(multiGroup);

        try
        {
            action.Invoke();
            _logger.AddEventRecord(EventKind.DeleteMultiClassificationElement, new[] { groupName, ownerName }, groupPropertyOwner.ObjectId,
                groupPropertyOwner.TypeId, referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.DeleteMultiClassificationElementFailed, new[] { groupName, ownerName, e.Message },
                groupPropertyOwner.ObjectId, groupPropertyOwner.TypeId, referenceId);
            throw;
        }
    }

    /// <summary>
    /// Records are filed under the document group's ids; the arguments are group name then concept
    /// name.
    /// </summary>
    public void LogAddAppointedConcept(Action action, IDocumentGroup documentGroup, IConcept concept)
    {
        var groupName = documentGroup.Name;
        var conceptName = concept.Name;
        var referenceId = GetReferenceId(documentGroup);

        try
        {
            action.Invoke();
            _logger.AddEventRecord(EventKind.AddAppointedConcept, new[] { groupName, conceptName }, documentGroup.ObjectId,
                documentGroup.TypeId, referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.AddAppointedConceptFailed, new[] { groupName, conceptName, e.Message },
                documentGroup.ObjectId, documentGroup.TypeId,
                referenceId);
            throw;
        }
    }

    /// <summary>
    /// The function's bool decides whether anything is logged: true writes a success record, and
    /// false returns quietly with no record at all.
    /// </summary>
    public bool LogRemoveAppointedConcept(Func<bool> func, IDocumentGroup documentGroup, IConcept concept)
    {
        var groupName = documentGroup.Name;
        var conceptName = concept.Name;
        var referenceId = GetReferenceId(documentGroup);

        try
        {
            var result = func.Invoke();
            // A false result is not treated as a failure, so no error record is written for it.
            if (result)
            {
                _logger.AddEventRecord(EventKind.RemoveAppointedConcept, new[] { groupName, conceptName }, documentGroup.ObjectId,
                    documentGroup.TypeId, referenceId);
            }

            return result;
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.RemoveAppointedConceptFailed, new[] { groupName, conceptName, e.Message }, documentGroup.ObjectId,
                documentGroup.TypeId, referenceId);
            throw;
        }
    }

    /// <summary>
    /// Values are boxed as object and logged through ToString, so a null value becomes a null
    /// entry.
    /// </summary>
    public void LogAppointedConceptPropertyChanging(Action action, IDocumentGroup documentGroup, IConcept concept, string propertyName,
        object oldValue, object newValue)
    {
        var groupName = documentGroup.Name;
        var conceptName = concept.Name;
        var referenceId = GetReferenceId(documentGroup);

        try
        {
            action.Invoke();
            // Unlike the add and remove methods, the concept name comes first here, then group,
            // property, old and new values.
            _logger.AddEventRecord(EventKind.EditAppointedConceptProperty,
                new[] { conceptName, groupName, propertyName, oldValue?.ToString(), newValue?.ToString() }, documentGroup.ObjectId,
                documentGroup.TypeId, referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.EditAppointedConceptPropertyFailed,
                new[] { conceptName, groupName, propertyName, oldValue?.ToString(), newValue?.ToString(), e.Message },
                documentGroup.ObjectId,
                documentGroup.TypeId, referenceId);
            throw;
        }
    }

    /// <summary>
    /// The start record is written outside the try block, so a failed evaluation leaves a start
    /// record followed by a failed record. If writing the start record throws, the action never
    /// runs.
    /// </summary>
    public override void LogRecursivePropertiesEvaluating(Action action, IBaseGroup baseGroup)
    {
        var groupName = baseGroup.Name;
        var referenceId = GetReferenceId(baseGroup);
        _logger.AddEventRecord(EventKind.EvaluatePropertiesStart, new[] { groupName }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
        try
        {
            action.Invoke();
            _logger.AddEventRecord(EventKind.EvaluatePropertiesFinished, new[] { groupName }, baseGroup.ObjectId, baseGroup.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.EvaluatePropertiesFailed, new[] { groupName, e.Message }, baseGroup.ObjectId, baseGroup.TypeId,
                referenceId);
            throw;
        }
    }

    /// <summary>
    /// Everything logged is captured before the call, so the records show state from before the
    /// formula was appointed.
    /// </summary>
    public IAppointedFormula LogAddingAppointedFormula(
        Func<IFormulaTargetQualifier, IFormulaAppointer, IFormula, IAppointedFormula> addingFunc,
        IFormulaTargetQualifier formulaTargetQualifier, IDocumentGroup documentGroup, IFormula formula)
    {
        var groupName = documentGroup.Name;
        var propertyName = formulaTargetQualifier.DisplayName;
        // The contract must implement IAbleToHaveChangeableName; this cast sits outside the try
        // block, so a failure here is not logged.
        var contractName = ((IAbleToHaveChangeableName)formulaTargetQualifier.Contract).Name;
        var objectId = documentGroup.ObjectId;
        var typeId = documentGroup.TypeId;
        var referenceId = GetReferenceId(documentGroup);
        var formulaName = formula.Name;
        try
        {
            // The cast to IFormulaAppointer sits inside the try block, so a group that is not an
            // appointer is logged as AddAppointedFormulaFailed and rethrown.
            var addingResult = addingFunc.Invoke(formulaTargetQualifier, (IFormulaAppointer)documentGroup, formula);
            // Argument order is group, formula, property display name, contract name; the error
            // record appends the message.
            _logger.AddEventRecord(EventKind.AddAppointedFormula, new[] { groupName, formulaName, propertyName, contractName },
                objectId,
                typeId,
                referenceId);
            return addingResult;
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.AddAppointedFormulaFailed,
                new[] { groupName, formulaName, propertyName, contractName, e.Message }, objectId, typeId,
                referenceId);
            throw;
        }
    }

    public void LogRemovingAppointedFormula(
        Action<IFormulaTargetQualifier, IFormulaAppointer, IFormula> removingAction,
        IFormulaTargetQualifier formulaTargetQualifier, IDocumentGroup documentGroup, IFormula formula)
    {
        var groupName = documentGroup.Name;
        var propertyName = formulaTargetQualifier.DisplayName;
        var contractName = ((IAbleToHaveChangeableName)formulaTargetQualifier.Contract).Name;
        var objectId = documentGroup.ObjectId;
        var typeId = documentGroup.TypeId;
        var referenceId = GetReferenceId(documentGroup);
        var formulaName = formula.Name;
        try
        {
            // The document group goes to the action as its IFormulaAppointer argument with no
            // explicit cast.
            removingAction.Invoke(formulaTargetQualifier, documentGroup, formula);
            _logger.AddEventRecord(EventKind.RemoveAppointedFormula, new[] { groupName, formulaName, propertyName, contractName },
                objectId,
                typeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.RemoveAppointedFormulaFailed,
                new[] { groupName, formulaName, propertyName, contractName, e.Message }, objectId, typeId,
                referenceId);
            throw;
        }
    }

    /// <summary>
    /// The target qualifier is read from the existing appointed formula rather than passed in; the
    /// old formula is used only for its name.
    /// </summary>
    public void LogChangingAppointedFormula(Action<IAppointedFormula, IFormula> changingAction, IAppointedFormula appointedFormula,
        IDocumentGroup documentGroup, IFormula oldFormula, IFormula newFormula)
    {
        var groupName = documentGroup.Name;
        var formulaTargetQualifier = appointedFormula.FormulaTargetQualifier;
        var propertyName = formulaTargetQualifier.DisplayName;
        var contractName = ((IAbleToHaveChangeableName)formulaTargetQualifier.Contract).Name;
        var objectId = documentGroup.ObjectId;
        var typeId = documentGroup.TypeId;
        var referenceId = GetReferenceId(documentGroup);
        var oldFormulaName = oldFormula.Name;
        var newFormulaName = newFormula.Name;
        try
        {
            // Only the new formula reaches the action; the record then logs the old and new names
            // side by side.
            changingAction.Invoke(appointedFormula, newFormula);
            _logger.AddEventRecord(EventKind.ChangeAppointedFormula,
                new[] { groupName, propertyName, contractName, oldFormulaName, newFormulaName },
                objectId,
                typeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(EventKind.ChangeAppointedFormulaFailed,
                new[] { groupName, propertyName, contractName, oldFormulaName, newFormulaName, e.Message }, objectId, typeId,
                referenceId);
            throw;
        }
    }
}
