/*
 * Runs catalog operations that callers pass in as delegates and records each one in the event log
 * through the shared EventLogger. Every method follows the same pattern. It reads names and
 * identifiers, runs the delegate, then writes a success record: an EventKind, a string array of
 * parameters, the object id, type id and reference id. If anything in the try block throws, it
 * writes the matching error kind with ex.Message as the last parameter and rethrows the original
 * exception. Because success records are written inside the try block, an exception from
 * AddEventRecord itself also produces an error record.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using EventKind = Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.EventKind;
using System;

/// <summary>
/// Записывает в EventLog действия со справочниками
/// </summary>
public class CatalogLogger : BaseCatalogLogger
{
    /// <summary>
    /// Every record from every method goes through this one logger instance.
    /// </summary>
    private readonly EventLogger _logger;

    /// <summary>
    /// Конструктор
    /// </summary>
    public CatalogLogger(EventLogger logger)
    {
        // There is no null check, so a null logger only shows up as a NullReferenceException when
        // the first record is written.
        _logger = logger;
    }

    /// <summary>
    /// Логирует создание справочника
    /// </summary>
    public ICatalog LogCreating(Func<ICatalog> creatingFunc, IReference reference)
    {
        // The catalog does not exist until creatingFunc returns, so the success record takes its
        // name and ids from the returned object.
        try
        {
            var result = creatingFunc();

            _logger.AddEventRecord(EventKind.CreateCatalog,
                                   new[] { result.Name },
                                   result.ObjectId,
                                   result.TypeId,
                                   reference.Id);
            return result;
        }
        catch (Exception ex)
        {
            // No catalog object is available on failure, so the object id and type id are written
            // as 0 and only the reference id identifies the context.
            _logger.AddErrorRecord(EventKind.CreateCatalogError,
                                   new[] { ex.Message },
                                   0,
                                   0,
                                   reference.Id);
            // A bare throw rethrows the original exception with its stack trace, so callers see
            // the creation error, not a logging one.
            throw;
        }
    }

    /// <summary>
    /// Логирует изменение свойств справочника
    /// </summary>
    public override void LogPropertyEditing<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction,
        TCatalog catalog, string displayPropertyName, T oldValue, T newValue)
    {
        // The name is read before the edit, so renaming a catalog from A to B logs catalog name A
        // with old value A and new value B.
        var catalogName = catalog.Name;

        // TCatalog is generic, so it is cast to reach Reference. If catalog is not an ICatalog,
        // this throws before the action runs, so nothing is edited or logged.
        var referenceCatalog = catalog as ICatalog;
        if (referenceCatalog is null)
            throw new NullReferenceException(nameof(referenceCatalog));

        // The reference is read outside the try block, so the success and error records use the
        // same reference id.
        var reference = referenceCatalog.Reference;
        try
        {
            // The action receives both values; how they are applied is decided by the caller's
            // delegate.
            propertyEditingAction(catalog, oldValue, newValue);

            // The parameters are the display name, catalog name, old value and new value. A null
            // value becomes a null entry rather than text.
            _logger.AddEventRecord(EventKind.EditCatalogProperty,
                                   new[] { displayPropertyName,
                                           catalogName,
                                           oldValue?.ToString(),
                                           newValue?.ToString()
                                         },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
        }
        catch (Exception ex)
        {
            // This is the same parameter list as the success record, with the exception message
            // added as a fifth entry.
            _logger.AddErrorRecord(EventKind.EditCatalogPropertyError,
                                   new[] { displayPropertyName,
                                           catalogName,
                                           oldValue?.ToString(),
                                           newValue?.ToString(),
                                           ex.Message
                                         },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Логирует изменение свойств справочника
    /// </summary>
    public override void LogPropertyEditingWithoutValues<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction,
        TCatalog catalog, string displayPropertyName, T oldValue, T newValue)
    {
        // The flow matches LogPropertyEditing, but oldValue and newValue only reach the action and
        // never appear in either log record.
        var catalogName = catalog.Name;

        var referenceCatalog = catalog as ICatalog;
        if (referenceCatalog is null)
            throw new NullReferenceException(nameof(referenceCatalog));

        var reference = referenceCatalog.Reference;
        try
        {
            propertyEditingAction(catalog, oldValue, newValue);

            _logger.AddEventRecord(EventKind.EditCatalogPropertyWithoutValues,
                                   new[] { displayPropertyName,
                                           catalogName
                                         },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.EditCatalogPropertyWithoutValuesError,
                                   new[] { displayPropertyName,
                                           catalogName,
                                           ex.Message
                                         },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Логирует удаление справочника
    /// </summary>
    public void LogDeleting(Action deletingAction, ICatalog catalog)
    {
        // The name is read before deletion so the record can still name the catalog after
        // deletingAction has run.
        var catalogName = catalog.Name;
        try
        {
            // Reference is read before deletingAction runs, so the null check below sees the value
            // from before the deletion.
            var reference = catalog.Reference;
            deletingAction();

            if (reference is null) //Если null => удален только временный справочник формул.
                return;

            _logger.AddEventRecord(EventKind.DeleteCatalog,
                                   new[] { catalogName },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
        }
        catch (Exception ex)
        {
            // The local reference from the try block is out of scope here, so catalog.Reference is
            // read again.
            _logger.AddErrorRecord(EventKind.DeleteCatalogError,
                                   new[] { catalogName, ex.Message },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   catalog.Reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Логирует копирование справочника
    /// </summary>
    public ICatalog LogCopying(Func<ICatalog, ICatalog> copyingFunc, ICatalog catalog)
    {
        try
        {
            // copyingFunc receives the source catalog and returns the new copy; the source itself
            // is only read for logging.
            var copy = copyingFunc(catalog);

            // The record names both catalogs and uses the copy's object and type ids. The
            // reference id comes from the source catalog, so the copy is logged under the source's
            // reference.
            _logger.AddEventRecord(EventKind.CopyCatalog,
                                   new[] { catalog.Name, copy.Name },
                                   copy.ObjectId,
                                   copy.TypeId,
                                   catalog.Reference.Id);
            return copy;
        }
        catch (Exception ex)
        {
            // On failure there is no copy, so the error record uses the source catalog's ids and
            // name.
            _logger.AddErrorRecord(EventKind.CopyCatalogError,
                                   new[] { catalog.Name, ex.Message },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   catalog.Reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Логирует присваивание понятия
    /// </summary>
    public override void LogAddAppointedConcept<TCatalog>(Action action,
        TCatalog catalog, IConcept concept, IReference reference)
    {
        // Both names are read before the action, so the record shows them as they were when the
        // call started. The reference comes from the parameter, not from the catalog.
        var catalogName = catalog.Name;
        var conceptName = concept.Name;

        try
        {
            // The action takes no arguments; catalog and concept are used here only to build the
            // log record.
            action();

            _logger.AddEventRecord(EventKind.AppointConceptToCatalog,
                                   new[] { catalogName, conceptName },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
        }
        catch (Exception ex)
        {
            _logger.AddErrorRecord(EventKind.AppointConceptToCatalogError,
                                   new[] { catalogName, conceptName, ex.Message },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Логирует удаление понятия
    /// </summary>
    public override bool LogRemoveAppointedConcept<TCatalog>(Func<bool> func,
        TCatalog catalog, IConcept concept, IReference reference)
    {
        var catalogName = catalog.Name;
        var conceptName = concept.Name;

        try
        {
            // The returned flag decides whether anything is logged.
            var result = func();
            // A false result writes no record at all, neither success nor error, and is returned
            // unchanged to the caller.
            if (result)
            {
                _logger.AddEventRecord(EventKind.UnappointConceptFromCatalog,
                                       new[] { catalogName, conceptName },
                                       catalog.ObjectId,
                                       catalog.TypeId,
                                       reference.Id);
            }
            return result;
        }
        catch (Exception ex)
        {
            // Failures are logged whatever func would have returned, with the exception message
            // after the two names.
            _logger.AddErrorRecord(EventKind.UnappointConceptFromCatalogError,
                                   new[] { catalogName, conceptName, ex.Message },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Логирует изменение свойства присвоенного понятия
    /// </summary>
    public void LogAppointedConceptPropertyChanging(Action action,
                                                    ICatalog catalog,
                                                    IConcept concept,
                                                    string propertyName,
                                                    object oldValue,
                                                    object newValue)
    {
        // Unlike the other methods, the concept name comes before the catalog name in the
        // parameter array.
        var catalogName = catalog.Name;
        var conceptName = concept.Name;

        try
        {
            // The action is opaque here; propertyName, oldValue and newValue are used only as log
            // text.
            action();

            // catalog.Reference is read after the action, unlike the formula methods, which read
            // it before the delegate runs.
            _logger.AddEventRecord(EventKind.ChangeAppointedConceptProperty,
                                   new[] { conceptName,
                                           catalogName,
                                           propertyName,
                                           oldValue?.ToString(),
                                           newValue?.ToString()
                                         },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   catalog.Reference.Id);
        }
        catch (Exception ex)
        {
            // The error record repeats the five success parameters and adds the exception message
            // as the sixth.
            _logger.AddErrorRecord(EventKind.ChangeAppointedConceptPropertyError,
                                   new[] { conceptName,
                                           catalogName,
                                           propertyName,
                                           oldValue?.ToString(),
                                           newValue?.ToString(),
                                           ex.Message
                                         },
                                   catalog.ObjectId,
                                   catalog.TypeId,
                                   catalog.Reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Логирует присваивание формулы
    /// </summary>
    public IAppointedFormula LogAddingAppointedFormula(Func<IFormulaTargetQualifier, IFormulaAppointer, IFormula, IAppointedFormula> addingFunc,
                                                                   IFormulaTargetQualifier formulaTargetQualifier,
                                                                   ICatalog catalog,
                                                                   IFormula formula)
    {
        // All log values are read before addingFunc runs, so both records describe the state
        // before the operation. If any of these reads throws, the delegate never runs and nothing
        // is logged.
        var catalogName = catalog.Name;
        var targetProperty = formulaTargetQualifier.DisplayName;
        var contractName = formulaTargetQualifier.Contract.Name;
        var objectId = catalog.ObjectId;
        var typeId = catalog.TypeId;
        var referenceId = catalog.Reference.Id;
        var formulaName = formula.Name;

        try
        {
            // The catalog is passed in the IFormulaAppointer position of the delegate.
            var result = addingFunc(formulaTargetQualifier, catalog, formula);

            // The parameters are the catalog name, formula name, target property display name and
            // contract name, in that order.
            _logger.AddEventRecord(EventKind.AppointFormulaToCatalogProperty,
                                   new[] { catalogName,
                                           formulaName,
                                           targetProperty,
                                           contractName
                                         },
                                   objectId,
                                   typeId,
                                   referenceId);
            return result;
        }
        catch (Exception ex)
        {
            // This is the same four parameters as the success record, followed by the exception
            // message.
            _logger.AddErrorRecord(EventKind.AppointFormulaToCatalogPropertyError,
                                   new[] { catalogName,
                                           formulaName,
                                           targetProperty,
                                           contractName,
                                           ex.Message
                                         },
                                   objectId,
                                   typeId,
                                   referenceId);
            throw;
        }
    }

    /// <summary>
    /// Логирует удаление формулы
    /// </summary>
    public void LogRemovingAppointedFormula(Action<IFormulaTargetQualifier, IFormulaAppointer, IFormula> removingAction,
                                            IFormulaTargetQualifier formulaTargetQualifier,
                                            ICatalog catalog,
                                            IFormula formula)
    {
        // As with appointing, every value is captured before the delegate, so a removal that
        // changes the catalog or qualifier does not affect the log text.
        var catalogName = catalog.Name;
        var targetProperty = formulaTargetQualifier.DisplayName;
        var contractName = formulaTargetQualifier.Contract.Name;
        var objectId = catalog.ObjectId;
        var typeId = catalog.TypeId;
        var referenceId = catalog.Reference.Id;
        var formulaName = formula.Name;

        try
        {
            // The catalog again fills the IFormulaAppointer argument.
            removingAction(formulaTargetQualifier, catalog, formula);

            // The parameter order matches the appoint record, so the two kinds can be read side by
            // side.
            _logger.AddEventRecord(EventKind.UnappointFormulaToCatalogProperty,
                                   new[] { catalogName,
                                           formulaName,
                                           targetProperty,
                                           contractName
                                         },
                                   objectId,
                                   typeId,
                                   referenceId);
        }
        catch (Exception ex)
        {
            // The error record adds the exception message after the four names.
            _logger.AddErrorRecord(EventKind.UnappointFormulaToCatalogPropertyError,
                                   new[] { catalogName,
                                           formulaName,
                                           targetProperty,
                                           contractName,
                                           ex.Message
                                         },
                                   objectId,
                                   typeId,
                                   referenceId);
            throw;
        }
    }

    /// <summary>
    /// Логирует изменение формулы
    /// </summary>
    public void LogChangingAppointedFormula(Action<IAppointedFormula, IFormula> changingAction,
                                            IAppointedFormula appointedFormula,
                                            ICatalog catalog,
                                            IFormula oldFormula,
                                            IFormula newFormula)
    {
        var catalogName = catalog.Name;
        // The target qualifier is taken from the appointed formula before the change, so the
        // property and contract shown are those in effect at call time.
        var targetQualifier = appointedFormula.FormulaTargetQualifier;
        var targetProperty = targetQualifier.DisplayName;
        var contractName = targetQualifier.Contract.Name;
        var objectId = catalog.ObjectId;
        var typeId = catalog.TypeId;
        var referenceId = catalog.Reference.Id;
        // Both formula names are read up front; oldFormula serves only as log text and is never
        // passed to the action.
        var oldFormulaName = oldFormula.Name;
        var newFormulaName = newFormula.Name;

        try
        {
            // changingAction receives only the appointed formula and its replacement.
            changingAction(appointedFormula, newFormula);

            // The parameters are the catalog name, target property, contract name, old formula
            // name and new formula name.
            _logger.AddEventRecord(EventKind.ChangeAppointedFormula,
                                   new[] { catalogName,
                                           targetProperty,
                                           contractName,
                                           oldFormulaName,
                                           newFormulaName
                                         },
                                   objectId,
                                   typeId,
                                   referenceId);
        }
        catch (Exception ex)
        {
            // The error record keeps the same five names and adds the exception message as the
            // sixth entry.
            _logger.AddErrorRecord(EventKind.ChangeAppointedFormulaError,
                                   new[] { catalogName,
                                           targetProperty,
                                           contractName,
                                           oldFormulaName,
                                           newFormulaName,
                                           ex.Message
                                         },
                                   objectId,
                                   typeId,
                                   referenceId);
            // The original exception is rethrown after the error record is written, matching every
            // other method here.
            throw;
        }
    }
}
