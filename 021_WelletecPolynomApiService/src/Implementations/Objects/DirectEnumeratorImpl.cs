/*
 * Base for server-side enumerators that hand items to the client in batches: a subclass's MoveNext
 * calls DoMoveNext on its enumerator, which converts each item to data, skips dead objects and
 * reports whether the end was reached, while Reset and DisposeEnum let the Reset operation and the
 * release paths restart or free it.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class DirectEnumeratorImpl : EntityImpl
{
    public const int DefaultMaxBufferSize = 256;

    protected DirectEnumeratorImpl(ObjectManager objectManager, ApiObjectIdentifier identifier)
        : base(objectManager, Meta.ApiObject, identifier)
    {
    }

    public virtual int MaxBufferSize => DefaultMaxBufferSize;

    public virtual object? GetItemData(object obj)
    {
        return ObjectManager.GetData(obj);
    }

    public override void OnRelease()
    {
        DisposeEnum();
        base.OnRelease();
    }

    public override void Detach()
    {
        base.Detach();
        DisposeEnum();
    }

    public abstract bool CanExpandBuffer();

    protected ApiDataCollection DoMoveNext<T>(IEnumerator<T> enumerator) where T : class
    {
        // Batches hold MaxBufferSize items (256 by default) when the buffer may grow, otherwise
        // one. With 300 items and a growing buffer, the first call returns 256 with endReached
        // false and the next returns 44 with true; with exactly 256 left, the following call
        // returns an empty batch with true.
        int maxBufferSize = CanExpandBuffer() ? MaxBufferSize : 1;

        List<object?> buffer = new List<object?>();
        bool endReached = false;
        do
        {
            if (enumerator.MoveNext())
            {
                object? itemData = GetItemData(enumerator.Current);
                // Items whose object implementation is no longer alive are skipped without
                // counting toward the batch.
                if (itemData is ApiObjectData data && !ObjectManager.GetObjectImpl<ObjectImpl>(data, true).IsAlive())
                    continue;
                buffer.Add(itemData);
                if (buffer.Count == maxBufferSize)
                    break;
            }
            else
                endReached = true;
        }
        while (!endReached);

        return new ApiDataCollection(Identifier, buffer, endReached);
    }

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        var meta = Meta.DirectEnumerator;
        if (meta.MoveNext.Match(index))
            return operationImpl.ReturnResult(MoveNext());
        if (meta.Reset.Match(index))
        {
            Reset();
            return operationImpl.ReturnVoid();
        }
        return false;
    }

    public abstract ApiDataCollection MoveNext();
    public abstract void Reset();
    public abstract void DisposeEnum();
}
