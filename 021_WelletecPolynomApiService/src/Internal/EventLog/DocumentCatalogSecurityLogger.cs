/*
 * Runs access-control changes on a document catalog through a caller-supplied delegate and records
 * each outcome in the event log. Every public method first reads the display values it needs and
 * then invokes the action. It then writes a success record, or, on any exception, writes an error
 * record carrying the exception message and rethrows the exception unchanged. Role-right adding
 * and removing also write a started record before the action runs, while the permission, concept
 * and overriding methods log only the outcome. Every record is tied to the catalog's object id,
 * type id and reference id.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

public class DocumentCatalogSecurityLogger
{
    /// <summary>
    /// The only state the class holds; every record from every method goes through this one logger.
    /// </summary>
    private readonly EventLogger _logger;

    public DocumentCatalogSecurityLogger( EventLogger logger )
    {
        _logger = logger;
    }

    public void LogRightAdding( Action action, IDocumentCatalog catalog, IRole role )
    {
        // Names are read before the action runs, so records show the values as they were
        // beforehand, and a throwing getter stops the method before anything is logged or
        // executed.
        var catalogName = catalog.Name;
        var roleName = role.Name;

        // The started record is written outside the try, so if writing it fails, the action never
        // runs and no failed record follows.
        _logger.AddEventRecord( EventKind.RightAddingToDocumentCatalogStarted, new[]
        {
            roleName,
            catalogName
        }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id );

        try
        {
            action();
            // This record sits inside the try, so if writing it throws, the catch also logs a
            // failed record and rethrows that logging exception.
            _logger.AddEventRecord( EventKind.RightAddingToDocumentCatalogFinished, new[]
            {
                roleName,
                catalogName
            }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id );
        }
        catch ( Exception ex )
        {
            // The error payload is the success payload with ex.Message appended as its last
            // element.
            _logger.AddErrorRecord( EventKind.RightAddingToDocumentCatalogFailed, new[]
            {
                roleName,
                catalogName,
                ex.Message
            }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            // A bare throw keeps the original exception and its stack trace for the caller after
            // the failure is recorded.
            throw;
        }
    }

    public void LogRightRemoving( Action action, IDocumentCatalog catalog, IRole role )
    {
        var catalogName = catalog.Name;
        var roleName = role.Name;

        // Follows the same started, finished or failed sequence as LogRightAdding, only with the
        // deletion event kinds.
        _logger.AddEventRecord( EventKind.RightDeletionFromDocumentCatalogStarted, new[]
        {
            roleName,
            catalogName
        }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id );

        try
        {
            action();
            _logger.AddEventRecord( EventKind.RightDeletionFromDocumentCatalogFinished, new[]
            {
                roleName,
                catalogName
            }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id );
        }
        catch ( Exception ex )
        {
            _logger.AddErrorRecord( EventKind.RightDeletionFromDocumentCatalogFailed, new[]
            {
                roleName,
                catalogName,
                ex.Message
            }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            throw;
        }
    }

    public void LogRightSetting( Action action, IDocumentCatalog catalog, IRole role, RightLevel rightLevel )
    {
        var catalogName = catalog.Name;
        var roleName = role.Name;
        // The display name is resolved before the try, so if resolving it throws, the action never
        // runs and nothing is logged.
        var rightLevelDisplayName = AccessControlLogger.GetRightLevelDisplayName( rightLevel );

        try
        {
            action();
            // The payload is role, level display name, then catalog; the failure record keeps that
            // order and adds the message.
            _logger.AddEventRecord( EventKind.DocumentCatalogPermissionSetFinished, new[]
            {
                roleName,
                rightLevelDisplayName,
                catalogName
            }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id );
        }
        catch ( Exception ex )
        {
            _logger.AddErrorRecord( EventKind.DocumentCatalogPermissionSetFailed, new[]
            {
                roleName,
                rightLevelDisplayName,
                catalogName,
                ex.Message
            }, catalog.ObjectId, catalog.TypeId, catalog.Reference.Id);
            throw;
        }
    }

    /// <summary>
    /// Unlike the role-right methods, this method writes no started record, so the log shows only
    /// the outcome.
    /// </summary>
    public void LogConceptRightAdded( Action action, IDocumentCatalog documentCatalog, IConcept concept )
    {
        var catalogName = documentCatalog.Name;
        var conceptName = concept.Name;
        
        try
        {
            action();
            // The success payload lists the catalog, then the concept, while the failure record in
            // the catch lists the concept first.
            _logger.AddEventRecord( EventKind.ConceptRightAddedToDocumentCatalog, new[]
            {
                catalogName,
                conceptName
            }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id );
        }
        catch ( Exception ex )
        {
            _logger.AddErrorRecord( EventKind.ConceptRightAddingToDocumentCatalogFailed, new[]
            {
                conceptName,
                catalogName,
                ex.Message
            }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id);
            throw;
        }
    }

    public void LogConceptRightRemoved( Action action, IDocumentCatalog documentCatalog, IConcept concept )
    {
        var catalogName = documentCatalog.Name;
        var conceptName = concept.Name;
        
        try
        {
            action();
            _logger.AddEventRecord( EventKind.ConceptRightRemovedFromDocumentCatalog, new[]
            {
                catalogName,
                conceptName
            }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id );
        }
        catch ( Exception ex )
        {
            _logger.AddErrorRecord( EventKind.ConceptRightDeletionFromDocumentCatalogFailed, new[]
            {
                conceptName,
                catalogName,
                ex.Message
            }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id);
            throw;
        }
    }

    public void LogConceptRightOverriding( Action action, IDocumentCatalog documentCatalog, IConcept concept,
        IRole role, bool newValue )
    {
        var catalogName = documentCatalog.Name;
        var conceptName = concept.Name;
        var roleName = role.Name;

        try
        {
            action();
            // newValue selects the event kind: true records a finished override set, false a
            // finished override cancel. The payload is role, concept, catalog.
            _logger.AddEventRecord( newValue 
                ? EventKind.ConceptRightOverridingInDocumentCatalogSetFinished
                : EventKind.ConceptRightOverridingInDocumentCatalogCancelFinished, new[]
            {
                roleName,
                conceptName,
                catalogName
            }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id );
        }
        catch ( Exception ex )
        {
            // The same newValue choice is made here, so a failed cancel with newValue false is
            // logged under the cancel-failed kind, not the set one.
            _logger.AddErrorRecord( newValue 
                ?  EventKind.ConceptRightOverridingInDocumentCatalogSetFailed
                :  EventKind.ConceptRightOverridingInDocumentCatalogCancelFailed, new[]
                {
                    roleName,
                    conceptName,
                    catalogName,
                    ex.Message
                }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id);
            throw;
        }
    }

    public void LogConceptRightSetting( Action action, IDocumentCatalog documentCatalog, IConcept concept,
        IRole role, RightLevel rightLevel )
    {
        var catalogName = documentCatalog.Name;
        var conceptName = concept.Name;
        var roleName = role.Name;
        // As in LogRightSetting, the level is turned into its display name before the action, so
        // the log carries readable text rather than the enum value.
        var rightLevelDisplayName = AccessControlLogger.GetRightLevelDisplayName( rightLevel );
        try
        {
            action();
            // The payload is role, level display name, concept, catalog; the failure record
            // appends ex.Message as a fifth element.
            _logger.AddEventRecord( EventKind.ConceptRightPermissionInDocumentCatalogSetFinished, new[]
            {
                roleName,
                rightLevelDisplayName,
                conceptName,
                catalogName
            }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id );
        }
        catch ( Exception ex )
        {
            _logger.AddErrorRecord( EventKind.ConceptRightPermissionInDocumentCatalogSetFailed, new[]
            {
                roleName,
                rightLevelDisplayName,
                conceptName,
                catalogName,
                ex.Message
            }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id);
            throw;
        }
    }
}
