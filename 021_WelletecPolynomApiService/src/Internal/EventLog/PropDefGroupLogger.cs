/*
 * Logs operations on catalog groups of property definitions. Each method runs the caller's
 * delegate and then adds a success record through the shared EventLogger. If the delegate throws,
 * the method adds an error record and rethrows the exception. The generic methods accept any node
 * type constrained to IBaseGroup, so the typed node reaches the delegate while its Name, ObjectId
 * and TypeId feed the records. Node names are read before the delegate runs, so the records show
 * them as they were. The class implements IBaseGroupLogger.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using System;
    public class PropDefGroupLogger: IBaseGroupLogger
    {
        /// <summary>
        /// Shared sink for every record, set once in the constructor.
        /// </summary>
        private readonly EventLogger _logger;

        public PropDefGroupLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// TValue is unconstrained, so ?. gives null for a null reference and the ToString text
        /// otherwise. For example, renaming a group from "Pipes" to "Valves" logs
        /// {displayPropertyName, "Pipes", "Pipes", "Valves"}, because nodeName was captured before
        /// the edit.
        /// </summary>
        public void LogPropertyEditing<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName, 
            TValue oldValue, TValue newValue) where TCatalogNode : IBaseGroup
        {
            string nodeName = catalogNode.Name;
            try
            {
                propertyEditingAction(catalogNode, oldValue, newValue);
                _logger.AddEventRecord(EventKind.CatalogPropertyEditingGroupEdited, 
                    new string[] { displayPropertyName, nodeName, oldValue?.ToString(), newValue?.ToString() }, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.CatalogPropertyEditingGroupEditingError, 
                    new string[] { displayPropertyName, nodeName, oldValue?.ToString(), newValue?.ToString(), e.Message }, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as LogPropertyEditing, but the records leave out the values. They
        /// are only passed to the delegate.
        /// </summary>
        public void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName, 
            TValue oldValue, TValue newValue) where TCatalogNode : IBaseGroup
        {
            string nodeName = catalogNode.Name;
            try
            {
                propertyEditingAction(catalogNode, oldValue, newValue);
                _logger.AddEventRecord(EventKind.CatalogPropertyEditingGroupEditedWithoutValues, 
                    new string[] { displayPropertyName, nodeName }, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.CatalogPropertyEditingGroupEditingWithoutValuesError, 
                    new string[] { displayPropertyName, nodeName, e.Message }, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The method is virtual, so a derived logger can change how deletion is recorded. The name
        /// is read first because the group may not be readable once it is deleted.
        /// </summary>
        public virtual void LogDeleting(Action deletingAction, IBaseGroup baseGroup)
        {
            string nodeName = baseGroup.Name;
            try
            {
                deletingAction();
                _logger.AddEventRecord(EventKind.CatalogPropertyEditingGroupDeleted, 
                    new string[] { nodeName }, baseGroup.ObjectId, baseGroup.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.CatalogPropertyEditingGroupDeletedError, 
                    new string[] {nodeName, e.Message }, baseGroup.ObjectId, baseGroup.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The parent names are strings from the caller and are logged as passed.
        /// </summary>
        public void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName, string newParentName) where TCatalogNode : IBaseGroup
        {
            string nodeName = catalogNode.Name;
            try
            {
                action(catalogNode);
                _logger.AddEventRecord(EventKind.CatalogGroupMoved,
                    new string[] { nodeName, oldParentName, newParentName }, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.CatalogGroupMovingError,
                    new string[] {nodeName, oldParentName, newParentName, e.Message }, catalogNode.ObjectId, catalogNode.TypeId, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// Returns the node from creatingFunc with its concrete type kept. On failure there is no
        /// node, so the error record uses ids 0 and 0 and carries only the message.
        /// </summary>
        public TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, IReference reference) where TCatalogNode : IBaseGroup
        {
            try
            {
                TCatalogNode node = creatingFunc();
                _logger.AddEventRecord(EventKind.CatalogPropDefGroupCreated, new string[] { node.Name }, node.ObjectId, node.TypeId, Guid.Empty);
                return node;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.CatalogPropDefGroupCreatingError, new string[] { e.Message }, 0, 0, Guid.Empty);
                throw;
            }
        }

        /// <summary>
        /// The success record names both the source and the copy and is filed under the copy's ids.
        /// On failure no copy exists, so the error record is filed under the source's ids.
        /// </summary>
        public IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup)
        {
            try
            {
                IBaseGroup copyNode = copyingFunc(baseGroup);
                _logger.AddEventRecord(EventKind.CatalogPropDefGroupCopied, new string[] { baseGroup.Name, copyNode.Name }, 
                    copyNode.ObjectId, copyNode.TypeId, Guid.Empty);
                return copyNode;
            }
            catch (Exception e)
            {
                _logger.AddErrorRecord(EventKind.CatalogPropDefGroupCopyingError, 
                    new string[] { baseGroup.Name, e.Message }, baseGroup.ObjectId, baseGroup.TypeId, Guid.Empty);
                throw;
            }
        }

        public IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> func, IMultiGroup multiGroup, IGroupPropertyOwner groupPropertyOwner)
        {
            return null;
        }

        public void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup, IGroupPropertyOwner groupPropertyOwner)
        {
            
        }

        public void LogRecursivePropertiesEvaluating(Action action, IBaseGroup baseGroup)
        {
        }
    }
}
