/*
 * Logs catalog operations on link definition groups through IBaseGroupLogger. It uses the same
 * run-then-log pattern: each method invokes the supplied delegate, writes a success record to
 * EventLogger, and on an exception writes an error record with the message and rethrows. Every
 * record here passes Guid.Empty where the security logger passes a structure item id. Node names
 * are read before the delegate runs in the editing, deleting and moving methods. In the creating
 * and copying methods, the names and ids of the resulting node are read from the delegate's return
 * value.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

/// <inheritdoc />
public class LinkDefGroupLogger : IBaseGroupLogger
{
	/// <summary>
	/// This is the single sink for all records written by this class; it is assigned in the
	/// constructor.
	/// </summary>
	private readonly EventLogger _logger;

	public LinkDefGroupLogger(EventLogger logger)
	{
		_logger = logger;
	}

	/// <inheritdoc />
	public void LogPropertyEditing<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction,
			TCatalogNode       catalogNode, string displayPropertyName, TValue oldValue, TValue newValue)
			where TCatalogNode : IBaseGroup
	{
		var catalogNodeName = catalogNode.Name;
		try
		{
			propertyEditingAction(catalogNode, oldValue, newValue);
			_logger.AddEventRecord(EventKind.EditCatalogItemProperty, new[]
			{
					displayPropertyName, catalogNodeName, oldValue?.ToString(), newValue?.ToString()
			}, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.EditingCatalogItemPropertyWithError, parameters: new[]
			{
					displayPropertyName, catalogNodeName, oldValue?.ToString(), newValue?.ToString(), e.Message
			}, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
			throw;
		}
	}

	/// <inheritdoc />
	public void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction,
			TCatalogNode       catalogNode, string displayPropertyName, TValue oldValue, TValue newValue)
			where TCatalogNode : IBaseGroup
	{
		var catalogNodeName = catalogNode.Name;
		try
		{
			propertyEditingAction(catalogNode, oldValue, newValue);
			_logger.AddEventRecord(EventKind.EditCatalogItem, new[]
			{
					displayPropertyName, catalogNodeName
			}, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.EditingCatalogItemWithError, parameters: new[]
			{
					displayPropertyName, catalogNodeName, e.Message
			}, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
			throw;
		}
	}

	/// <inheritdoc />
	public void LogDeleting(Action deletingAction, IBaseGroup baseGroup)
	{
		// The name is captured before deletingAction runs, so the record holds the name the node
		// had before it was removed.
		var name = baseGroup.Name;
		try
		{
			deletingAction();
			_logger.AddEventRecord(EventKind.RemoveCatalogItem, new[]
			{
					name
			}, baseGroup.ObjectId, baseGroup.TypeId, Guid.Empty);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.RemovingCatalogItemWithError, parameters: new[]
			{
					name, e.Message
			}, baseGroup.ObjectId, baseGroup.TypeId, Guid.Empty);
			throw;
		}
	}

	/// <inheritdoc />
	public void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName, string newParentName)
			where TCatalogNode : IBaseGroup
	{
		var catalogNodeName = catalogNode.Name;
		try
		{
			action(catalogNode);
			_logger.AddEventRecord(EventKind.MoveCatalogItemToParent, new[]
			{
					catalogNodeName, oldParentName, newParentName
			}, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.MovingCatalogItemToParentWithError, parameters: new[]
			{
					catalogNodeName, oldParentName, newParentName, e.Message
			}, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
			throw;
		}
	}

	/// <inheritdoc />
	public TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, IReference reference)
			where TCatalogNode : IBaseGroup
	{
		try
		{
			var createdNode = creatingFunc();
			_logger.AddEventRecord(EventKind.CreateCatalogItem, new[]
			{
					createdNode.Name
			}, createdNode.ObjectId, createdNode.TypeId, Guid.Empty);
			return createdNode;
		}
		catch (Exception e)
		{
			// No node exists when creation fails, so the error record carries only the message,
			// with zero for the object and type ids.
			_logger.AddErrorRecord(EventKind.CreatingCatalogItemWithError, parameters: new[]
			{
					e.Message
			}, 0, 0, Guid.Empty);
			throw;
		}
	}

	/// <inheritdoc />
	public IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup)
	{
		try
		{
			var copiedGroup = copyingFunc(baseGroup);
			_logger.AddEventRecord(EventKind.CopyCatalogItem, new[]
			{
					baseGroup.Name, copiedGroup.Name
			}, copiedGroup.ObjectId, copiedGroup.TypeId, Guid.Empty);
			return copiedGroup;
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.CopyingCatalogItemWithError, parameters: new[]
			{
					baseGroup.Name, e.Message
			}, baseGroup.ObjectId, baseGroup.TypeId, Guid.Empty);
			throw;
		}
	}

	/// <inheritdoc />
	public IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> func, IMultiGroup multiGroup, IGroupPropertyOwner groupPropertyOwner)
	{
		return null;
	}

	/// <inheritdoc />
	public void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup, IGroupPropertyOwner groupPropertyOwner)
	{
	}

	/// <inheritdoc />
	public void LogRecursivePropertiesEvaluating(Action action, IBaseGroup baseGroup)
	{
	}
}
