/*
 * Runs caller-supplied operations on viewpoint catalogs (property edits, appointed concepts and
 * appointed formulas) and records each outcome through the shared EventLogger. Each method reads
 * the names and identifiers it needs, calls the delegate, and then writes a success record. If the
 * delegate throws, it writes the matching error record with the exception message and rethrows.
 * Records are tied to the catalog's ObjectId and TypeId and to a reference Id. Unlike the user
 * logger, that reference Id is a real value rather than Guid.Empty.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Класс ViewpointCatalogLogger.
/// </summary>
public class ViewpointCatalogLogger : BaseCatalogLogger
{
    /// <summary>
    /// The only state the class holds; every success and error record goes through this instance.
    /// </summary>
    private readonly EventLogger _logger;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="logger">Логгер событий.</param>
    public ViewpointCatalogLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <inheritdoc />
    public override void LogPropertyEditing<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction, TCatalog catalog,
        string displayPropertyName, T oldValue, T newValue)
    {
        // Read before the edit runs, so the record shows the catalog name as it was, even if the
        // edited property is the name itself.
        var catalogName = catalog.Name;
        // A catalog that is not an IViewpointCatalog is rejected before the action is called, so
        // nothing is changed or logged in that case.
        if (catalog is not IViewpointCatalog viewpointCatalog)
            throw new NullReferenceException(nameof(viewpointCatalog));
        // Taken outside the try, so the success and error records share one reference Id. A
        // failure while reading it leaves no error record.
        var reference = viewpointCatalog.Reference;
        try
        {
            // The action gets both old and new values. The record is written only after the action
            // returns without throwing.
            propertyEditingAction(catalog, oldValue, newValue);
            // Values are rendered with ToString, and a null value becomes a null entry. For
            // example, oldValue 5 and newValue 7 give the arguments [name, catalog, "5", "7"].
            // AddEventRecord sits inside the try, so an exception from it is also caught and
            // logged as an error.
            _logger.AddEventRecord(EventKind.ViewpointCatalogProperyEdit,
                [displayPropertyName, catalogName, oldValue?.ToString(), newValue?.ToString()],
                catalog.ObjectId, catalog.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ViewpointCatalogProperyEditError,
                [displayPropertyName, catalogName, oldValue?.ToString(), newValue?.ToString(), ex.Message],
                catalog.ObjectId, catalog.TypeId, reference.Id);

            // A bare throw keeps the original stack trace, so callers still see the failure after
            // it has been logged.
            throw;
        }
    }

    /// <inheritdoc />
    public override void LogPropertyEditingWithoutValues<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction,
        TCatalog catalog, string displayPropertyName, T oldValue, T newValue)
    {
        var catalogName = catalog.Name;
        if (catalog is not IViewpointCatalog viewpointCatalog)
            throw new NullReferenceException(nameof(viewpointCatalog));
        var reference = viewpointCatalog.Reference;
        try
        {
            propertyEditingAction(catalog, oldValue, newValue);
            // Only the property name and catalog name are recorded here; oldValue and newValue
            // reach the action but appear in neither record.
            _logger.AddEventRecord(EventKind.ViewpointCatalogProperyEditWithoutValues, [displayPropertyName, catalogName],
                catalog.ObjectId, catalog.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ViewpointCatalogProperyEditWithoutValuesError, [displayPropertyName, catalogName, ex.Message],
                catalog.ObjectId, catalog.TypeId, reference.Id);

            throw;
        }
    }

    /// <inheritdoc />
    public override void LogAddAppointedConcept<TCatalog>(Action action, TCatalog catalog, IConcept concept, IReference reference)
    {
        var catalogName = catalog.Name;
        var conceptName = concept.Name;
        try
        {
            action();
            // The reference Id comes from the reference parameter, not from the catalog as in the
            // property-edit methods.
            _logger.AddEventRecord(EventKind.ViewpointAddAppointedConcept, [catalogName, conceptName],
                catalog.ObjectId, catalog.TypeId, reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ViewpointAddAppointedConceptError, [catalogName, conceptName, ex.Message],
                catalog.ObjectId, catalog.TypeId, reference.Id);

            throw;
        }
    }

    /// <inheritdoc />
    public override bool LogRemoveAppointedConcept<TCatalog>(Func<bool> func, TCatalog catalog, IConcept concept,
        IReference reference)
    {
        var catalogName = catalog.Name;
        var conceptName = concept.Name;
        try
        {
            // The function's result decides whether anything is logged.
            var result = func();
            // A false result writes neither a success nor an error record and is passed back
            // unchanged. Only true produces a removal record.
            if (result)
            {
                _logger.AddEventRecord(EventKind.ViewpointRemoveAppointedConcept, [catalogName, conceptName],
                    catalog.ObjectId, catalog.TypeId, reference.Id);
            }

            return result;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ViewpointRemoveAppointedConceptError, [catalogName, conceptName, ex.Message],
                catalog.ObjectId, catalog.TypeId, reference.Id);

            throw;
        }
    }

    /// <summary>
    /// Records a change to a property of a concept appointed in a viewpoint catalog. The argument
    /// list puts the concept name first, then the catalog name, property name and both values.
    /// </summary>
    public void LogAppointedConceptPropertyChanging(
        Action action,
        IViewpointCatalog viewpointCatalog, IConcept concept, string propertyName, object? oldValue, object? newValue)
    {
        var viewpointCatalogName = viewpointCatalog.Name;
        var conceptName = concept.Name;
        try
        {
            action();
            // Here the reference Id is read from the catalog at logging time, after the action,
            // rather than captured up front.
            _logger.AddEventRecord(EventKind.ViewpointAppointedConceptPropertyChanging,
                [conceptName, viewpointCatalogName, propertyName, oldValue?.ToString(), newValue?.ToString()],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, viewpointCatalog.Reference.Id);
        }
        catch (Exception ex)
        {
            // If reading viewpointCatalog.Reference throws at this point, that exception replaces
            // the one being rethrown.
            _logger.AddErrorRecord(EventKind.ViewpointAppointedConceptPropertyChangingError, [
                conceptName, viewpointCatalogName, propertyName,
                oldValue?.ToString(), newValue?.ToString(),
                ex.Message
            ],
                viewpointCatalog.ObjectId, viewpointCatalog.TypeId, viewpointCatalog.Reference.Id);


            throw;
        }
    }

    /// <summary>
    /// Назначить формулу.
    /// </summary>
    /// <param name="addingFunc">Действие добавляения формулы.</param>
    /// <param name="formulaTargetQualifier">Квалификатор цели формулы.</param>
    /// <param name="viewpointCatalog">Каталог точек зрения.</param>
    /// <param name="formula">Формула.</param>
    /// <returns>Назначенная формула.</returns>
    public IAppointedFormula LogAddingAppointedFormula(
        Func<IFormulaTargetQualifier, IFormulaAppointer, IFormula, IAppointedFormula> addingFunc,
        IFormulaTargetQualifier formulaTargetQualifier, IViewpointCatalog viewpointCatalog, IFormula formula)
    {
        // All names and identifiers are captured before the call. The error record then needs no
        // further access to objects that the failed call may have left half-changed.
        var catalogName = viewpointCatalog.Name;
        var targetQualifierName = formulaTargetQualifier.DisplayName;
        // Reads the qualifier's Contract, so a qualifier without one fails here, before the
        // function runs.
        var contractName = formulaTargetQualifier.Contract.Name;
        var catalogId = viewpointCatalog.ObjectId;
        var catalogTypeIndex = viewpointCatalog.TypeId;
        var catalogReferenceId = viewpointCatalog.Reference.Id;
        var formulaName = formula.Name;
        try
        {
            // The viewpoint catalog is passed in the IFormulaAppointer position, so
            // IViewpointCatalog must convert to that interface for this call to compile.
            var result = addingFunc(formulaTargetQualifier, viewpointCatalog, formula);
            _logger.AddEventRecord(EventKind.ViewpointAddAppointedFormula,
                [catalogName, formulaName, targetQualifierName, contractName],
                catalogId, catalogTypeIndex, catalogReferenceId);
            // The appointed formula from addingFunc is returned as is, after the success record.
            return result;
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ViewpointAddAppointedFormulaError,
                [catalogName, formulaName, targetQualifierName, contractName, ex.Message],
                catalogId, catalogTypeIndex, catalogReferenceId);

            throw;
        }
    }

    /// <summary>
    /// Удалить назначенную формулу.
    /// </summary>
    /// <param name="removingAction">Действие удаления назначенной формулы.</param>
    /// <param name="formulaTargetQualifier">Квалификатор цели формулы.</param>
    /// <param name="viewpointCatalog">Каталог точек зрения.</param>
    /// <param name="formula">Формула.</param>
    public void LogRemovingAppointedFormula(
        Action<IFormulaTargetQualifier, IFormulaAppointer, IFormula> removingAction,
        IFormulaTargetQualifier formulaTargetQualifier, IViewpointCatalog viewpointCatalog, IFormula formula)
    {
        var catalogName = viewpointCatalog.Name;
        var targetQualifierName = formulaTargetQualifier.DisplayName;
        var contractName = formulaTargetQualifier.Contract.Name;
        var catalogId = viewpointCatalog.ObjectId;
        var catalogTypeIndex = viewpointCatalog.TypeId;
        var catalogReferenceId = viewpointCatalog.Reference.Id;
        var formulaName = formula.Name;
        try
        {
            // This follows the same capture-then-call order as adding, with the same four name
            // arguments in its records.
            removingAction(formulaTargetQualifier, viewpointCatalog, formula);
            _logger.AddEventRecord(EventKind.ViewpointRemoveAppointedFormula,
                [catalogName, formulaName, targetQualifierName, contractName],
                catalogId, catalogTypeIndex, catalogReferenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ViewpointRemoveAppointedFormulaError,
                [catalogName, formulaName, targetQualifierName, contractName, ex.Message],
                catalogId, catalogTypeIndex, catalogReferenceId);

            throw;
        }
    }

    /// <summary>
    /// Изменить назначенную формулу.
    /// </summary>
    /// <param name="changingAction">Действие изменения назначенной формулы.</param>
    /// <param name="appointedFormula">Назначенная формула.</param>
    /// <param name="viewpointCatalog">Каталог точек зрения.</param>
    /// <param name="oldFormula">Старая формула.</param>
    /// <param name="newFormula">Новая формула.</param>
    public void LogChangingAppointedFormula(
        Action<IAppointedFormula, IFormula> changingAction,
        IAppointedFormula appointedFormula, IViewpointCatalog viewpointCatalog, IFormula oldFormula, IFormula newFormula)
    {
        var catalogName = viewpointCatalog.Name;
        // The target qualifier is taken from the existing appointed formula, not supplied by the
        // caller.
        var targetQualifier = appointedFormula.FormulaTargetQualifier;
        var targetQualifierName = targetQualifier.DisplayName;
        var contractName = targetQualifier.Contract.Name;
        var catalogId = viewpointCatalog.ObjectId;
        var catalogTypeIndex = viewpointCatalog.TypeId;
        var catalogReferenceId = viewpointCatalog.Reference.Id;
        var oldFormulaName = oldFormula.Name;
        var newFormulaName = newFormula.Name;
        try
        {
            // Only newFormula reaches the action. oldFormula serves solely to put its name in the
            // records, for example [catalog, qualifier, contract, "Old", "New"].
            changingAction(appointedFormula, newFormula);
            _logger.AddEventRecord(EventKind.ViewpointChangeAppointedFormula,
                [catalogName, targetQualifierName, contractName, oldFormulaName, newFormulaName],
                catalogId, catalogTypeIndex, catalogReferenceId);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.ViewpointChangeAppointedFormulaError,
                [catalogName, targetQualifierName, contractName, oldFormulaName, newFormulaName, ex.Message],
                catalogId, catalogTypeIndex, catalogReferenceId);

            throw;
        }
    }
}
