/*
 * Does the same job as the table logger one level down, for rows of an element factory table. Each
 * create or delete is passed in as a delegate and run inside a try. On success it writes an event
 * record with the row's object and type ids. On an exception it writes an error record with the
 * message and then rethrows. The group name and reference id are read through the row's parent
 * table and factory, so that chain must be non-null.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;

public class ElementFactoryTableRowLogger
{
    private readonly EventLogger _logger;

    public ElementFactoryTableRowLogger(EventLogger logger)
    {
        _logger = logger;
    }

    public IElementFactoryTableRow LogCreating(
        Func<IElementFactoryTableRow> creatingFunc,
        IElementFactoryTable elementFactoryTable)
    {
        // Creation records the group's structure item reference, while GetReferenceId used on
        // deletion records the parent catalog's reference instead.
        var referenceId = elementFactoryTable.ElementFactory.Group
                                             .StructureItemReference.Id;

        var groupName = elementFactoryTable.ElementFactory.Group.Name;

        try
        {
            var elementFactoryTableRow = creatingFunc.Invoke();

            _logger.AddEventRecord(
                EventKind.ElementFactoryTableRowCreated,
                new[] { groupName },
                elementFactoryTableRow.ObjectId,
                elementFactoryTableRow.TypeId,
                referenceId);

            return elementFactoryTableRow;
        }
        catch (Exception e)
        {
            // The row's ids are unknown after a failed create, so 0 is logged for both.
            _logger.AddErrorRecord(
                EventKind.ElementFactoryTableRowCreatingFailed,
                new[] { groupName, e.Message },
                0,
                0,
                referenceId);
            throw;
        }
    }

    public void LogDeleting(
        Action deletingAction,
        IElementFactoryTableRow elementFactoryTableRow)
    {
        // This is read before the try, so a null link in the table, factory or group chain throws
        // here and no error record is written.
        var referenceId = GetReferenceId(elementFactoryTableRow);
        var groupName = elementFactoryTableRow
                        .ElementFactoryTable.ElementFactory.Group.Name;

        try
        {
            deletingAction.Invoke();

            _logger.AddEventRecord(
                EventKind.ElementFactoryTableRowDeleted,
                new[] { groupName },
                elementFactoryTableRow.ObjectId,
                elementFactoryTableRow.TypeId,
                referenceId);
        }
        catch (Exception e)
        {
            // Unlike a failed create, the row still exists here, so its real ids are logged
            // together with the exception message.
            _logger.AddErrorRecord(
                EventKind.ElementFactoryTableRowDeletingFailed,
                new[] { groupName, e.Message },
                elementFactoryTableRow.ObjectId,
                elementFactoryTableRow.TypeId,
                referenceId);
            // Rethrowing keeps the original exception and stack trace, so the caller still sees
            // the failure.
            throw;
        }
    }

    private Guid GetReferenceId(IElementFactoryTableRow elementFactoryTableRow)
    {
        return elementFactoryTableRow
               .ElementFactoryTable.ElementFactory.Group.ParentCatalog
               .Reference.Id;
    }
}
