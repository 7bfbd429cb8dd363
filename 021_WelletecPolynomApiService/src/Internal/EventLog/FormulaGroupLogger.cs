/*
 * Records event-log entries for operations on formula groups by wrapping each delegate supplied by
 * the caller. The delegate runs first, and a success record of a FormulaGroup kind is written only
 * if it returns. If anything in the try block throws, a matching failure record with the exception
 * message is written and the exception is rethrown. Records carry the group's ObjectId and TypeId
 * and an empty reference id. The class implements IBaseGroupLogger, so callers can use it wherever
 * that interface is expected.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System;

public class FormulaGroupLogger : IBaseGroupLogger
{
    private readonly EventLogger _logger;

    public FormulaGroupLogger(EventLogger logger)
    {
        _logger = logger;
    }
    
    public void LogPropertyEditing<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction,
        TCatalogNode catalogNode, 
        string displayPropertyName,
        TValue oldValue,
        TValue newValue) where TCatalogNode : IBaseGroup
    {
        // The name is read before the action runs, so the record shows the name as it was before
        // the edit; this matters when the edited property is the name itself.
        var name = catalogNode.Name;
        // Formula groups are logged with no reference, so the reference id is always Guid.Empty in
        // this class.
        var referenceId = Guid.Empty;//reference Id
        try
        {
            propertyEditingAction(catalogNode, oldValue, newValue);
            // AddEventRecord sits inside the try, so if writing the success record fails, a
            // failure record is also written and the exception propagates even though the edit has
            // already taken effect.
            _logger.AddEventRecord(EventKind.FormulaGroupPropertyEdited, 
                [displayPropertyName, name, oldValue?.ToString(), newValue?.ToString()],
                catalogNode.ObjectId, catalogNode.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaGroupPropertyEditingFailed,
                [displayPropertyName, name, oldValue?.ToString(), newValue?.ToString(), ex.Message],
                catalogNode.ObjectId, catalogNode.TypeId, referenceId);
            // The bare throw keeps the original stack trace, so a failed operation still surfaces
            // to the caller after it has been logged.
            throw;
        }
    }

    /// <summary>
    /// This variant suits values that should not appear in the log: both values still reach the
    /// action, but only the property name and group name are recorded.
    /// </summary>
    public void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction,
        TCatalogNode catalogNode, 
        string displayPropertyName,
        TValue oldValue,
        TValue newValue) where TCatalogNode : IBaseGroup
    {
        var name = catalogNode.Name;
        var referenceId = Guid.Empty;//reference Id
        try
        {
            propertyEditingAction(catalogNode, oldValue, newValue);
            _logger.AddEventRecord(EventKind.FormulaGroupPropertyEditedWithoutValue,
                [displayPropertyName, name],
                catalogNode.ObjectId, catalogNode.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaGroupPropertyEditingWithoutValueFailed,
                [displayPropertyName, name, ex.Message],
                catalogNode.ObjectId, catalogNode.TypeId, referenceId);
            throw;
        }
    }

    public void LogDeleting(Action deletingAction, IBaseGroup baseGroup)
    {
        // The name is read before deletingAction runs, so both the success and failure records use
        // the name as it was before deletion.
        var name = baseGroup.Name;
        var referenceId = Guid.Empty;
        try
        {
            deletingAction();
            _logger.AddEventRecord(EventKind.FormulaGroupDeleted, [name], baseGroup.ObjectId, baseGroup.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaGroupDeletingFailed, [name, ex.Message],
                baseGroup.ObjectId, baseGroup.TypeId, referenceId);
            throw;
        }
    }

    public void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName, string newParentName)
        where TCatalogNode : IBaseGroup
    {
        var name = catalogNode.Name;
        var referenceId = Guid.Empty;
        try
        {
            action(catalogNode);
            _logger.AddEventRecord(EventKind.FormulaGroupMoved, [name, oldParentName, newParentName],
                catalogNode.ObjectId, catalogNode.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaGroupMovingFailed, [name, oldParentName, newParentName, ex.Message],
                catalogNode.ObjectId, catalogNode.TypeId, referenceId);
            throw;
        }
    }

    /// <summary>
    /// If creation fails, no group exists, so the error record has only the message and no object
    /// ids; on success the new group's own ids are used.
    /// </summary>
    public TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, IReference reference) 
        where TCatalogNode : IBaseGroup
    {
        try
        {
            var createdObject = creatingFunc();
            _logger.AddEventRecord(EventKind.FormulaGroupCreated, [createdObject.Name],
                createdObject.ObjectId, createdObject.TypeId, Guid.Empty);
            return createdObject;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaGroupCreatingFailed, [ex.Message]);
            throw;
        }
    }
    
    public IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup)
    {
        var referenceId = Guid.Empty; //reference Id
        try
        {
            var createdObject = copyingFunc(baseGroup);
            _logger.AddEventRecord(EventKind.FormulaGroupCopied, 
                [baseGroup.Name, createdObject.Name],
                createdObject.ObjectId, createdObject.TypeId, referenceId);
            return createdObject;
        }
        catch (Exception ex)
        {
            // The copy was never returned, so the failure record points at the source group's ids
            // instead of the copy's.
            _logger.AddErrorRecord(EventKind.FormulaGroupCopyingFailed,
                [baseGroup.Name, ex.Message],
                baseGroup.ObjectId, baseGroup.TypeId, referenceId);
            throw;
        }
    }

    public IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> func, IMultiGroup multiGroup,
        IGroupPropertyOwner groupPropertyOwner)
    {
        return null;//нет необходимости
    }

    public void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup,
        IGroupPropertyOwner groupPropertyOwner)
    {
        //нет необходимости
    }

    public void LogRecursivePropertiesEvaluating(Action action, IBaseGroup baseGroup)
    {
        //нет необходимости
    }
}
