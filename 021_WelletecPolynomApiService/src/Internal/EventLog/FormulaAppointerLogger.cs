/*
 * Routes add, remove and change operations on formula appointments to the event logger that
 * matches the kind of object the formula is appointed to, taking that logger from the shared
 * EventLoggersSource. Each method tests the appointer against six interfaces in a fixed order:
 * catalog, group, document catalog, document group, viewpoint catalog, viewpoint group. It hands
 * the caller's operation delegate to the first logger that matches, and that logger both runs the
 * delegate and records the event. When no interface matches, the delegate is invoked directly and
 * nothing is logged.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System;

public class FormulaAppointerLogger
{
    /// <summary>
    /// Supplies one logger per appointer kind; every call in this class dispatches through this
    /// single source instance.
    /// </summary>
    private readonly EventLoggersSource _source;

    public FormulaAppointerLogger(EventLoggersSource source)
    {
        _source = source;
    }

    /// <summary>
    /// The result comes from the selected logger's LogAddingAppointedFormula, or, when no kind
    /// matches, straight from addingFunc; addingFunc is called here only in that last case.
    /// </summary>
    public IAppointedFormula LogAddingAppointedFormula(Func<IFormulaTargetQualifier, IFormulaAppointer, IFormula, IAppointedFormula> addingFunc,
        IFormulaTargetQualifier formulaTargetQualifier,
        IFormulaAppointer formulaAppointer, 
        IFormula formula)
    {
        // The checks run top to bottom and the first match wins, so an appointer implementing
        // several of these interfaces is handled by the earliest one listed; reordering the checks
        // changes which logger records the event.
        if (formulaAppointer is ICatalog catalog)//Назначен каталогу
        {
            return _source.CatalogLogger.LogAddingAppointedFormula(addingFunc, formulaTargetQualifier, catalog, formula);
        }
        
        if (formulaAppointer is IGroup group)//Назначен группе
        {
            return _source.GroupLogger.LogAddingAppointedFormula(addingFunc, formulaTargetQualifier, group, formula);
        }

        if (formulaAppointer is IDocumentCatalog documentCatalog)//Назначен справочнику документов
        {
            return _source.DocumentCatalogLogger.LogAddingAppointedFormula(addingFunc, formulaTargetQualifier, documentCatalog, formula);
        }
        
        if (formulaAppointer is IDocumentGroup documentGroup)//Назначен группе документов
        {
            return _source.DocumentGroupLogger.LogAddingAppointedFormula(addingFunc, formulaTargetQualifier, documentGroup, formula);
        }
        
        if (formulaAppointer is IViewpointCatalog viewpointCatalog)//Назначен справочнику видовых точек
        {
            return _source.ViewpointCatalogLogger.LogAddingAppointedFormula(addingFunc, formulaTargetQualifier, viewpointCatalog, formula);
        }
        
        if (formulaAppointer is IViewpointGroup viewpointGroup)//Назначен группе - Видовая точка
        {
            return _source.ViewpointGroupLogger.LogAddingAppointedFormula(addingFunc, formulaTargetQualifier, viewpointGroup, formula);
        }

        // Also reached for a null appointer, since an is-pattern never matches null; the
        // appointment is still added, but no event is recorded.
        return addingFunc(formulaTargetQualifier, formulaAppointer, formula);
    }

    /// <summary>
    /// Uses the same dispatch order as the adding method; each branch returns right after
    /// delegating, so removingAction is handed on only once, to the chosen logger.
    /// </summary>
    public void LogRemovingAppointedFormula(Action<IFormulaTargetQualifier, IFormulaAppointer, IFormula> removingAction,
        IFormulaTargetQualifier formulaTargetQualifier, IFormulaAppointer formulaAppointer, IFormula formula)
    {
        if (formulaAppointer is ICatalog catalog)//Назначен каталогу
        {
            _source.CatalogLogger.LogRemovingAppointedFormula(removingAction, formulaTargetQualifier, catalog, formula);
            return;
        }
        
        if (formulaAppointer is IGroup group)//Назначен группе
        {
            _source.GroupLogger.LogRemovingAppointedFormula(removingAction, formulaTargetQualifier, group, formula);
            return;
        }

        if (formulaAppointer is IDocumentCatalog documentCatalog)//Назначен справочнику документов
        {
            _source.DocumentCatalogLogger.LogRemovingAppointedFormula(removingAction, formulaTargetQualifier, documentCatalog, formula);
            return;
        }
        
        if (formulaAppointer is IDocumentGroup documentGroup)//Назначен группе документов
        {
            _source.DocumentGroupLogger.LogRemovingAppointedFormula(removingAction, formulaTargetQualifier, documentGroup, formula);
            return;
        }
        
        if (formulaAppointer is IViewpointCatalog viewpointCatalog)//Назначен справочнику видовых точек
        {
            _source.ViewpointCatalogLogger.LogRemovingAppointedFormula(removingAction, formulaTargetQualifier, viewpointCatalog, formula);
            return;
        }
        
        if (formulaAppointer is IViewpointGroup viewpointGroup)//Назначен группе - Видовая точка
        {
            _source.ViewpointGroupLogger.LogRemovingAppointedFormula(removingAction, formulaTargetQualifier, viewpointGroup, formula);
            return;
        }
        
        // For an unmatched or null appointer, the removal still happens, without a log entry.
        removingAction(formulaTargetQualifier, formulaAppointer, formula);
    }

    public void LogChangingAppointedFormula(Action<IAppointedFormula, IFormula> changingAction, IAppointedFormula appointedFormula,
        IFormula oldFormula, IFormula newFormula)
    {
        // The appointer is read from the existing appointment rather than passed in, so a null
        // appointedFormula throws here before any logging.
        var formulaAppointer = appointedFormula.FormulaAppointer;
        if (formulaAppointer is ICatalog catalog)//Назначен каталогу
        {
            _source.CatalogLogger.LogChangingAppointedFormula(changingAction, appointedFormula, catalog, oldFormula, newFormula);
            return;
        }
        
        if (formulaAppointer is IGroup group)//Назначен группе
        {
            _source.GroupLogger.LogChangingAppointedFormula(changingAction, appointedFormula, group, oldFormula, newFormula);
            return;
        }
        
        if (formulaAppointer is IDocumentCatalog documentCatalog)//Назначен справочнику документов
        {
            _source.DocumentCatalogLogger.LogChangingAppointedFormula(changingAction, appointedFormula, documentCatalog, oldFormula, newFormula);
            return;
        }
        
        if (formulaAppointer is IDocumentGroup documentGroup)//Назначен группе документов
        {
            _source.DocumentGroupLogger.LogChangingAppointedFormula(changingAction, appointedFormula, documentGroup, oldFormula, newFormula);
            return;
        }
        
        if (formulaAppointer is IViewpointCatalog viewpointCatalog)//Назначен справочнику видовых точек
        {
            _source.ViewpointCatalogLogger.LogChangingAppointedFormula(changingAction, appointedFormula, viewpointCatalog, oldFormula, newFormula);
            return;
        }
        
        if (formulaAppointer is IViewpointGroup viewpointGroup)//Назначен группе - Видовая точка
        {
            _source.ViewpointGroupLogger.LogChangingAppointedFormula(changingAction, appointedFormula, viewpointGroup, oldFormula, newFormula);
            return;
        }
        
        // The fallback passes only the appointment and the new formula, matching changingAction's
        // signature; oldFormula is used only by the type-specific loggers when they build their
        // record.
        changingAction(appointedFormula, newFormula);
    }
}
