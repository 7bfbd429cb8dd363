/*
 * Routes logging of concept appointment changes to the logger that matches the appointer's runtime
 * type, all of which come from one shared EventLoggersSource. Each public method tests the
 * appointer against the catalog, document catalog, viewpoint catalog, group, document group,
 * viewpoint group and (for add and remove only) link definition interfaces in that fixed order,
 * and the first match wins. The caller passes the real mutation as a delegate, and the chosen type
 * logger receives it. When no interface matches, the delegate runs directly with no logging.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using System;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Holds no state of its own beyond the loggers source, so every call is routed independently.
/// </summary>
public class ConceptAppointerLogger
{
    /// <summary>
    /// Supplies the per-type loggers. It is read on every call, so it must have been fully
    /// populated before this logger is used.
    /// </summary>
    private readonly EventLoggersSource _source;
    
    public ConceptAppointerLogger(EventLoggersSource source)
    {
        _source = source;
    }

    /// <summary>
    /// Adds a concept to an appointer through the matching type logger. The action is passed down
    /// rather than run here, so the chosen logger decides when it executes relative to its records.
    /// </summary>
    public void LogAddAppointedConcept(
        Action action,
        IConceptAppointer conceptAppointer,
        IConcept concept)
    {
        // Order matters: an object implementing several of these interfaces is handled only by the
        // first branch it matches. A null appointer matches none and falls through to the unlogged
        // action.
        if (conceptAppointer is ICatalog catalog)
        {
            // The catalog branches also pass the catalog's Reference, while the group and link
            // definition branches do not.
            _source.CatalogLogger.LogAddAppointedConcept(action, catalog, concept, catalog.Reference);
        }
        else if (conceptAppointer is IDocumentCatalog documentCatalog)
        {
            _source.DocumentCatalogLogger.LogAddAppointedConcept(action, documentCatalog, concept, documentCatalog.Reference);
        }
        else if (conceptAppointer is IViewpointCatalog viewpointCatalog)
        {
            _source.ViewpointCatalogLogger.LogAddAppointedConcept(action, viewpointCatalog, concept, viewpointCatalog.Reference);
        }
        else if (conceptAppointer is IGroup group)
        {
            // The group variants call an overload without a reference argument.
            _source.GroupLogger.LogAddAppointedConcept(action, group, concept);
        }
        else if (conceptAppointer is IDocumentGroup documentGroup)
        {
            _source.DocumentGroupLogger.LogAddAppointedConcept(action, documentGroup, concept);
        }
        else if (conceptAppointer is IViewpointGroup viewpointGroup)
        {
            _source.ViewpointGroupLogger.LogAddAppointedConcept(action, viewpointGroup, concept);
        }
        else if (conceptAppointer is ILinkDefinition linkDefinition)
        {
            _source.LinkDefinitionLogger.LogAddAppointedConcept(action, linkDefinition, concept);
        }
        else
        {
            // The fallback still performs the change, so callers get the same effect for
            // unrecognised appointer types, just without an event record.
            action();
        }
    }

    /// <summary>
    /// Works like LogAddAppointedConcept but returns the bool from the removal delegate, passed
    /// through whichever type logger handles it.
    /// </summary>
    public bool LogRemoveAppointedConcept(
        Func<bool> func,
        IConceptAppointer conceptAppointer,
        IConcept concept)
    {
        if (conceptAppointer is ICatalog catalog)
        {
            return _source.CatalogLogger.LogRemoveAppointedConcept(func, catalog, concept, catalog.Reference);
        }
        if (conceptAppointer is IDocumentCatalog documentCatalog)
        {
            return _source.DocumentCatalogLogger.LogRemoveAppointedConcept(func, documentCatalog, concept, documentCatalog.Reference);
        }
        if (conceptAppointer is IViewpointCatalog viewpointCatalog)
        {
            return _source.ViewpointCatalogLogger.LogRemoveAppointedConcept(func, viewpointCatalog, concept, viewpointCatalog.Reference);
        }
        if (conceptAppointer is IGroup group)
        {
            return _source.GroupLogger.LogRemoveAppointedConcept(func, group, concept);
        }
        if (conceptAppointer is IDocumentGroup documentGroup)
        {
            return _source.DocumentGroupLogger.LogRemoveAppointedConcept(func, documentGroup, concept);
        }
        if (conceptAppointer is IViewpointGroup viewpointGroup)
        {
            return _source.ViewpointGroupLogger.LogRemoveAppointedConcept(func, viewpointGroup, concept);
        }
        if (conceptAppointer is ILinkDefinition linkDefinition)
        {
            return _source.LinkDefinitionLogger.LogRemoveAppointedConcept(func, linkDefinition, concept);
        }
        // Unmatched or null appointers still run the removal and return its result unchanged.
        return func();
    }

    /// <summary>
    /// Forwards a property change on an appointed concept together with its old and new values.
    /// Unlike add and remove, there is no link definition branch.
    /// </summary>
    public void LogAppointedConceptPropertyChanging<T>(
        Action action,
        IConceptAppointer conceptAppointer,
        IConcept concept,
        string propertyName,
        T? oldValue,
        T? newValue)
    {
        if (conceptAppointer is ICatalog catalog)
        {
            _source.CatalogLogger.LogAppointedConceptPropertyChanging(action, catalog, concept, propertyName, oldValue, newValue);
        }
        else if (conceptAppointer is IDocumentCatalog documentCatalog)
        {
            _source.DocumentCatalogLogger.LogAppointedConceptPropertyChanging(action, documentCatalog, concept, propertyName, oldValue, newValue);
        }
        else if (conceptAppointer is IViewpointCatalog viewpointCatalog)
        {
            _source.ViewpointCatalogLogger.LogAppointedConceptPropertyChanging(action, viewpointCatalog, concept, propertyName, oldValue, newValue);
        }
        else if (conceptAppointer is IGroup group)
        {
            _source.GroupLogger.LogAppointedConceptPropertyChanging(action, group, concept, propertyName, oldValue, newValue);
        }
        else if (conceptAppointer is IDocumentGroup documentGroup)
        {
            _source.DocumentGroupLogger.LogAppointedConceptPropertyChanging(action, documentGroup, concept, propertyName, oldValue, newValue);
        }
        else if (conceptAppointer is IViewpointGroup viewpointGroup)
        {
            _source.ViewpointGroupLogger.LogAppointedConceptPropertyChanging(action, viewpointGroup, concept, propertyName, oldValue, newValue);
        }
        else
        {
            // Link definitions and any other unmatched appointer reach this branch, so their
            // property changes run without logging.
            action();
        }
    }
}
