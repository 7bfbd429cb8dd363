/*
 * Wraps operations on individual formulas with event-log records, following the same pattern as
 * the formula group logger. It runs the caller's delegate, writes a Formula success record if the
 * delegate returns, and otherwise writes a failure record with the exception message and rethrows.
 * Records use the formula's ObjectId and TypeId with an empty reference id. Evaluation for all
 * targets also gets a start record before its action runs.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using System;

public class FormulaLogger
{
    private readonly EventLogger _logger;

    public FormulaLogger(EventLogger logger)
    {
        _logger = logger;
    }
    
    /// <summary>
    /// The action receives only the new value; oldValue is used solely for the record text, so the
    /// caller must supply it from the formula's state before the edit.
    /// </summary>
    public void LogPropertyEditing<TValue>(Action<IFormula, TValue> propertyEditingAction, IFormula formula, 
        string displayPropertyName,
        TValue oldValue,
        TValue newValue)
    {
        // The name is read before the action, so a rename is logged under the old name.
        var name = formula.Name;
        var referenceId = Guid.Empty;//reference Id
        try
        {
            propertyEditingAction(formula, newValue);
            _logger.AddEventRecord(EventKind.FormulaPropertyEdited, 
                [displayPropertyName, name, oldValue?.ToString(), newValue?.ToString()],
                formula.ObjectId, formula.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaPropertyEditingFailed,
                [displayPropertyName, name, oldValue?.ToString(), newValue?.ToString(), ex.Message],
                formula.ObjectId, formula.TypeId, referenceId);
            throw;
        }
    }

    /// <summary>
    /// Unlike the value-logging variant, no old value is taken at all, and neither value is written
    /// to the record.
    /// </summary>
    public void LogPropertyEditingWithoutValues<TValue>(Action<IFormula, TValue> propertyEditingAction, IFormula formula, 
        string displayPropertyName,
        TValue newValue)
    {
        var name = formula.Name;
        var referenceId = Guid.Empty;
        try
        {
            propertyEditingAction(formula, newValue);
            _logger.AddEventRecord(EventKind.FormulaPropertyEditedWithoutValue,
                [displayPropertyName, name],
                formula.ObjectId, formula.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaPropertyEditingWithoutValueFailed,
                [displayPropertyName, name, ex.Message],
                formula.ObjectId, formula.TypeId, referenceId);
            throw;
        }
    }

    public void LogDeleting(Action deletingAction, IFormula formula)
    {
        var name = formula.Name;
        var referenceId = Guid.Empty;
        try
        {
            deletingAction();
            _logger.AddEventRecord(EventKind.FormulaDeleted, [name], formula.ObjectId, formula.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaDeletingFailed, [name, ex.Message],
                formula.ObjectId, formula.TypeId, referenceId);
            throw;
        }
    }

    /// <summary>
    /// The action receives the formula to move; the parent names are only text for the record and
    /// are not checked against where the formula ends up.
    /// </summary>
    public void LogMoving(Action<IFormula> action, IFormula formula, string oldParentName, string newParentName)
    {
        var name = formula.Name;
        var referenceId = Guid.Empty;
        try
        {
            action(formula);
            _logger.AddEventRecord(EventKind.FormulaMoved, [name, oldParentName, newParentName],
                formula.ObjectId, formula.TypeId, referenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.FormulaMovingFailed, [name, oldParentName, newParentName, ex.Message],
                formula.ObjectId, formula.TypeId, referenceId);
            throw;
        }
    }

    public IFormula LogCreating(Func<IFormula> creatingFunc)
    {
        try
        {
            var createdObject = creatingFunc();
            _logger.AddEventRecord(EventKind.FormulaCreated, [createdObject.Name],
                createdObject.ObjectId, createdObject.TypeId, Guid.Empty);
            return createdObject;
        }
        catch (Exception ex)
        {
            // No formula exists after a failed creation, so only the message is recorded, without
            // object ids.
            _logger.AddErrorRecord(EventKind.FormulaCreatingFailed, [ex.Message]);
            throw;
        }
    }

    /// <summary>
    /// Writes a start record before running action and a finish record after action returns, and
    /// action is invoked directly within this call. Writing the start record is inside the try, so
    /// if it throws, the failure record is written and action never runs.
    /// </summary>
    public void LogFormulaEvaluationForAllAsync(Action action, IFormula formula)
    {
        {
            var name = formula.Name;

            try
            {
                _logger.AddEventRecord(EventKind.FormulaExecutionForAllStarted, [name],
                    formula.ObjectId, formula.TypeId, Guid.Empty);
                action();
                _logger.AddEventRecord(EventKind.FormulaExecutionForAllFinished, [name],
                    formula.ObjectId, formula.TypeId, Guid.Empty);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.FormulaExecutionForAllFailed, [name, ex.Message],
                    formula.ObjectId, formula.TypeId, Guid.Empty);
                throw;
            }
        }
    }
}
