/*
 * Logs creation and deletion of viewpoint table definitions through the EventLogger. Each method
 * reads the element factory's group name and the catalog reference id, runs the delegate, then
 * records success, or records the error and rethrows it. Both the reference id and the display
 * name come from the element factory's group, not from the table definition itself.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;

/// <summary>
/// Holds only the logger, so calls are independent of each other.
/// </summary>
public class ViewpointTableDefinitionLogger
{
    private readonly EventLogger _logger;

    public ViewpointTableDefinitionLogger(EventLogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The name and reference id come from the factory argument because the definition does not
    /// exist until the delegate returns. A failed creation is recorded with object and type ids of
    /// 0.
    /// </summary>
    public IViewpointTableDefinition LogCreating(
        Func<IViewpointTableDefinition> creatingFunc,
        IElementFactory elementFactory)
    {
        // Read before the try so the error record can still use them.
        var referenceId = elementFactory.Group.ParentCatalog.Reference.Id;
        var elementFactoryDisplayName = elementFactory.Group.Name;

        try
        {
            var viewpointTableDefinition = creatingFunc.Invoke();
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointTableDefinitionCreated,
                parameters: new[]
                {
                    elementFactoryDisplayName
                },
                objectId: viewpointTableDefinition.ObjectId,
                typeId: viewpointTableDefinition.TypeId,
                referenceId: referenceId);

            return viewpointTableDefinition;
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointTableDefinitionCreatingError,
                parameters: new[]
                {
                    elementFactoryDisplayName,
                    exception.Message
                },
                objectId: 0,
                typeId: 0,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// The reference id and group name are read before deletion through the definition's own
    /// factory. An exception while reading them escapes without an error record.
    /// </summary>
    public void LogDeleting(Action deletingAction, IViewpointTableDefinition viewpointTableDefinition)
    {
        var referenceId = GetReferenceId(viewpointTableDefinition);
        var elementFactoryDisplayName = viewpointTableDefinition.ElementFactory.Group.Name;

        try
        {
            deletingAction.Invoke();
            _logger.AddEventRecord(
                eventKind: EventKind.ViewpointTableDefinitionDeleted,
                parameters: new[]
                {
                    elementFactoryDisplayName
                },
                objectId: viewpointTableDefinition.ObjectId,
                typeId: viewpointTableDefinition.TypeId,
                referenceId: referenceId);
        }
        catch (Exception exception)
        {
            _logger.AddErrorRecord(
                errorEventKind: EventKind.ViewpointTableDefinitionDeletingError,
                parameters: new[]
                {
                    elementFactoryDisplayName,
                    exception.Message
                },
                objectId: viewpointTableDefinition.ObjectId,
                typeId: viewpointTableDefinition.TypeId,
                referenceId: referenceId);
            throw;
        }
    }

    /// <summary>
    /// Follows the same path as creation, but starts from the definition's element factory.
    /// </summary>
    private Guid GetReferenceId(IViewpointTableDefinition viewpointTableDefinition)
    {
        return viewpointTableDefinition.ElementFactory.Group.ParentCatalog.Reference.Id;
    }
}
