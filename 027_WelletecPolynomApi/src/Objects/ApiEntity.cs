/*
 * Base for client-side API objects that stand for server objects, identified by type and id. All
 * remote work goes through a proxy client that is attached after construction; ProxyClient throws
 * if none is attached. Object data is built lazily under its own lock, and derived classes can
 * replace it. The event helpers share one pattern: each event passes its own lock and its handler
 * set by ref. The set is null while there are no handlers, which lets callers know when to start
 * or stop a remote subscription.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Resources;

namespace Welletec.Polynom.Api.Objects;

internal abstract class ApiEntity : IApiEntity
{
    /// <summary>
    /// Implemented by each derived type to report whether it already holds a remote subscription.
    /// </summary>
    internal abstract bool AlreadySubscribed();

    private ApiObjectData _objectData;
    private readonly object _dataLocker = new();
    /// <summary>
    /// Exposed to other code in the assembly so it can serialize subscription work; it is separate
    /// from _dataLocker.
    /// </summary>
    internal object SubscriptionLocker = new();
    
    protected ApiEntity(int objectId, ObjectType objectType)
    {
        ObjectType = objectType;
        ObjectId = objectId;
    }

    protected ApiEntity(ApiObjectIdentifier identifier)
    {
        ObjectType = identifier.ObjectType;
        ObjectId = identifier.ObjectId;
    }
    
    public ApiObjectData ObjectData
    {
        get
        {
            lock (_dataLocker)
            {
                // GetObjectData runs once, on first read, unless it returns null, in which case
                // the next read calls it again.
                return _objectData ?? (_objectData = GetObjectData());
            }
        }
    }
    protected IProxyClient InnerProxyClient { get; private set; }
    internal IProxyClient ProxyClient
    {
        get
        {
            if (InnerProxyClient != null)
            {
                return InnerProxyClient;
            }
            else
            {
                // The resource text is formatted with the runtime type name and the identifier, in
                // the current UI culture.
                var message = string.Format(ErrorStrings.ResourceManager.GetString("WrongTargetObject", System.Threading.Thread.CurrentThread.CurrentUICulture), GetType().Name, Identifier);
                throw new FaultException<InvalidObjectFault>(new InvalidObjectFault(message), message);
            }
        }
    }

    public int ObjectId { get; }

    public ObjectType ObjectType { get; }

    /// <summary>
    /// A new identifier value is built on every read from the two read-only properties.
    /// </summary>
    public ApiObjectIdentifier Identifier => new(ObjectType, ObjectId);

    public virtual bool IsValid()
    {
        return InnerProxyClient != null;
    }

    protected virtual ApiObjectData GetObjectData()
    {
        return new ApiObjectData(ObjectType.InterfaceApiObject, Identifier);
    }

    protected void SetObjectData(ApiObjectData objectData)
    {
        lock (_dataLocker)
        {
            _objectData = objectData;
        }
    }

    protected SubscribeResult SubscribeHandler(object locker, ref HashSet<Delegate> delegates, Delegate handler)
    {
        lock (locker)
        {
            // The set is created only on the first subscription. FirstSubscribe tells the caller it is
            // the first subscriber and may need to start a subscription; a duplicate handler gives
            // AlreadySubscribed.
            var isInitial = delegates == null;

            if (isInitial)
            {
                delegates = [];
            }
            var added = delegates.Add(handler);
            return isInitial ? SubscribeResult.FirstSubscribe : added ? SubscribeResult.Success : SubscribeResult.AlreadySubscribed;
        }
    }

    /// <summary>
    /// Returns true only when this removal empties the set. The set is then reset to null so the
    /// caller can end the remote subscription. For example, removing a from {a} gives null and
    /// true, while removing a from {a, b} gives false.
    /// </summary>
    protected bool UnsubscribeHandler(object locker, ref HashSet<Delegate> delegates, Delegate handler)
    {
        lock (locker)
        {
            if (delegates == null)
            {
                return false;
            }
            delegates.Remove(handler);
            if (delegates.Count == 0)
            {
                delegates = null;
                return true;
            }
            return false;
        }
    }

    protected void InvokeHandler(object locker, ref HashSet<Delegate> delegates, EventArgs eventArgs)
    {
        Delegate[] delegatesToInvoke;

        lock (locker)
        {
            if (delegates == null)
            {
                return;
            }
            // Handlers are copied under the lock and run outside it. A handler can then subscribe
            // or unsubscribe without deadlocking or changing the set while it is being enumerated.
            delegatesToInvoke = [..delegates];
        }
        foreach (var @delegate in delegatesToInvoke)
        {
            try
            {
                // Each handler is called with two arguments, this entity as the sender and the
                // event args, so its signature must accept exactly those.
                @delegate.DynamicInvoke(this, eventArgs);
            }
            catch (TargetInvocationException ex)
            {
                // The reflection wrapper is removed so callers see the handler's own exception.
                // Any handlers after the failing one are not called.
                throw ex.InnerException ?? ex;
            }
        }
    }

    protected void DeleteThis()
    {
        // Deleting an object with no proxy attached does nothing.
        if (!IsValid())
        {
            return;
        }
        InnerProxyClient?.DeleteApiObject(this);
    }

    protected virtual bool SetValueManual(byte index, object value)
    {
        return false;
    }

    protected virtual bool SetValue(byte index, object value)
    {
        // The identifier index counts as handled but is not stored, because ObjectType and
        // ObjectId are fixed at construction.
        if (Meta.ApiObject.Identifier.Match(index))
        {
            return true;
        }
        return false;
    }

    protected virtual bool GetValueManual(byte index, out object value)
    {
        value = null;
        return false;
    }

    protected virtual bool GetValue(byte index, out object value)
    {
        if (Meta.ApiObject.Identifier.Match(index))
        {
            value = Identifier;
            return true;
        }
        value = null;
        return false;
    }

    internal virtual void InnerSetProxyClient(IProxyClient proxyClient)
    {
        // Overrides can extend attachment; DirectSetProxyClient stays available to set the
        // reference without going through them.
        DirectSetProxyClient(proxyClient);
    }

    internal void DirectSetProxyClient(IProxyClient proxyClient)
    {
        InnerProxyClient = proxyClient;
    }
    
    internal bool InnerIsRegistered()
    {
        return InnerProxyClient != null;
    }

    protected void DisposeProxyClient()
    {
        // The reference is kept after disposal, so IsValid and InnerIsRegistered still return
        // true.
        InnerProxyClient?.Dispose();
    }
}
