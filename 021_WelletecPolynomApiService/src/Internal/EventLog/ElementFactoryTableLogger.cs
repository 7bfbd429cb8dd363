/*
 * Wraps the creation and deletion of element factory tables so that each attempt leaves an
 * event-log record. The caller passes the real work in as a delegate, and the logger runs it. On
 * success it writes an event record with the table's object and type ids. On any exception it
 * writes an error record with the exception message and rethrows. Both methods share one
 * EventLogger supplied at construction.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;

public class ElementFactoryTableLogger
{
    private readonly EventLogger _logger;

    public ElementFactoryTableLogger(EventLogger logger)
    {
        _logger = logger;
    }

    public IElementFactoryTable LogCreating(
        Func<IElementFactoryTable> creatingFunc,
        IElementFactory elementFactory)
    {
        // This is resolved before the try, so a failure while walking the group's reference chain
        // escapes without an error record.
        var referenceId = elementFactory.Group
                                        .StructureItemReference.Id;

        var groupName = elementFactory.Group.Name;

        try
        {
            var elementFactoryTable = creatingFunc.Invoke();

            _logger.AddEventRecord(
                EventKind.ElementFactoryTableCreated,
                new[] { groupName },
                elementFactoryTable.ObjectId,
                elementFactoryTable.TypeId,
                referenceId);

            return elementFactoryTable;
        }
        catch (Exception e)
        {
            // No table exists after a failed create, so 0 is written for both the object id and
            // the type id.
            _logger.AddErrorRecord(
                EventKind.ElementFactoryTableCreatingFailed,
                new[] { groupName, e.Message },
                0,
                0,
                referenceId);
            // A bare throw rethrows the original exception with its stack trace intact after the
            // record is written.
            throw;
        }
    }

    public void LogDeleting(
        Action deletingAction,
        IElementFactoryTable elementFactoryTable)
    {
        var referenceId = GetReferenceId(elementFactoryTable);
        var groupName = elementFactoryTable.ElementFactory.Group.Name;

        try
        {
            deletingAction.Invoke();

            _logger.AddEventRecord(
                EventKind.ElementFactoryTableDeleted,
                new[] { groupName },
                elementFactoryTable.ObjectId,
                elementFactoryTable.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            _logger.AddErrorRecord(
                EventKind.ElementFactoryTableDeletingFailed,
                new[] { groupName, e.Message },
                elementFactoryTable.ObjectId,
                elementFactoryTable.TypeId,
                referenceId);
            throw;
        }
    }

    /// <summary>
    /// Deletion ties its records to the parent catalog's reference, whereas LogCreating uses the
    /// group's structure item reference.
    /// </summary>
    private Guid GetReferenceId(IElementFactoryTable elementFactoryTable)
    {
        return elementFactoryTable.ElementFactory
                                  .Group.ParentCatalog.Reference.Id;
    }
}
