/*
 * Wraps a full-MDM user task for the API layer. Its one addition to the business-process-item base
 * is a member collection of stored display items. Collection requests go to the base first. If the
 * base declines and the index is that member, a collection object is built over the wrapped task's
 * items. Value reads, writes and property events are left to the base.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class UserTaskImpl : BusinessProcessItemImpl, IUserTaskImpl
{
    /// <summary>
    /// Конструктор для объекта архитектурной модели.
    /// </summary>
    internal UserTaskImpl(ObjectManager objectManager, IUserTask fullMdmUserTask)
        : base(objectManager, Meta.UserTask, fullMdmUserTask)
    {
        // Keeps the typed wrapper so the collection request can reach
        // BusinessProcessDisplayStoredItems.
        UserTask = fullMdmUserTask;
    }
    
    public IUserTask UserTask { get; }

    /// <inheritdoc />
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        // Inherited collections take precedence; the own member is tried only when the base
        // declines.
        if (base.GetMemberCollection(operationImpl, index, collectionId))
        {
            return true;
        }
        
        if (Meta.UserTask.BusinessProcessDisplayStoredItems.Match(index))
        {
            // Builds a fresh CollectionImpl on each request, owned by this object and bound to the
            // caller's collectionId. The result is whether that collection reports itself alive,
            // not merely that the index matched.
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, UserTask.BusinessProcessDisplayStoredItems, collectionId).IsAlive();
        }

        return false;
    }
    
    /// <inheritdoc />
    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }
        
        return false;
    }

    /// <inheritdoc />
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        // Nothing is queued here because the user task adds no value members of its own.
        base.ProcessPropertyChangedEvent(publisher, propertyName);
    }
}
