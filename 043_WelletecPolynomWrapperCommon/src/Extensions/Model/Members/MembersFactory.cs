/*
 * Builds the member objects that expose stored and calculated properties, and reuses them where it
 * can. Each Ensure method treats a caller-owned weak reference field as a lazy slot. It creates
 * the WeakReference when the field is null, returns its target while that target is alive, and
 * otherwise builds a new member and stores it there. The Create methods build a fresh member on
 * every call. Init must run before stored-collection or weak model object members are built,
 * because they read the registry. Two calculated collection overloads also record the new member
 * in a cache.
 */
using System.Runtime.CompilerServices;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using HashCode = System.HashCode;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

public class MembersFactory : IMembersFactory, IDisposable
{
    #region Fields, Constructor, Init

    private readonly ISubscriptionsManager _subscriptionsManager;
    private IModelRegistry _modelRegistry;
    /// <summary>
    /// Keyed by MemberIdentifier; created with a one-minute TimeSpan and disposed along with the
    /// factory.
    /// </summary>
    private readonly ObjectCache<MemberIdentifier, object> _calculatedMembersCache;

    public MembersFactory(ISubscriptionsManager subscriptionsManager)
    {
        _subscriptionsManager = subscriptionsManager;

        _calculatedMembersCache = new ObjectCache<MemberIdentifier, object>(TimeSpan.FromMinutes(1));
    }

    /// <summary>
    /// The registry is null until this runs. Until then, EnsureStoredCollectionMember throws
    /// NullReferenceException on ModelObjectsFactory, and weak model object members receive null.
    /// </summary>
    public void Init(IModelRegistry registry)
    {
        _modelRegistry = registry;
    }

    #endregion



    #region Methods

    /// <summary>
    /// Because the field is passed by ref, the new WeakReference is written back into the caller's
    /// field. Example: the first call, with a null field, creates an empty reference, finds no
    /// target, builds the member and stores it. Later calls return that same instance until it is
    /// collected.
    /// </summary>
    public IStoredCollectionMember<TModel> EnsureStoredCollectionMember<TData, TModel>(ref WeakReference<IStoredCollectionMember<TModel>> weakReference, IPublisherEnumerable<TData> collection, object owner, string propertyName)
        where TData : ICoreObject
    {
        weakReference ??= new WeakReference<IStoredCollectionMember<TModel>>(null);

        if (weakReference.TryGetTarget(out var storedCollectionMember))
        {
            return storedCollectionMember;
        }

        storedCollectionMember = new StoredCollectionMember<TData, TModel>(
            collection,
            _modelRegistry.ModelObjectsFactory,
            _subscriptionsManager,
            owner,
            propertyName);
        weakReference.SetTarget(storedCollectionMember);
        return storedCollectionMember;
    }

    /// <summary>
    /// Like the overload above, but collectionFunc is invoked only when a new member must be built.
    /// A live member therefore avoids fetching the collection.
    /// </summary>
    public IStoredCollectionMember<TModel> EnsureStoredCollectionMember<TData, TModel>(ref WeakReference<IStoredCollectionMember<TModel>> weakReference, Func<IPublisherEnumerable<TData>> collectionFunc, object owner, string propertyName)
        where TData : ICoreObject
        where TModel : IModelObject
    {
        weakReference ??= new WeakReference<IStoredCollectionMember<TModel>>(null);

        if (weakReference.TryGetTarget(out var storedCollectionMember))
        {
            return storedCollectionMember;
        }

        storedCollectionMember = new StoredCollectionMember<TData, TModel>(
            collectionFunc(), 
            _modelRegistry.ModelObjectsFactory,
            _subscriptionsManager,
            owner,
            propertyName);
        weakReference.SetTarget(storedCollectionMember);
        return storedCollectionMember;
    }

    /// <summary>
    /// Items come from getItemsFunc and source publishers from getPublishersFunc. Besides filling
    /// the weak slot, the member is stored in the cache under the owner and propertyName.
    /// </summary>
    public ICalculatedCollectionMember<T> EnsureCalculatedCollectionMember<T>(ref WeakReference<ICalculatedCollectionMember<T>> weakReference, IPublisher owner, Func<IEnumerable<T>> getItemsFunc, Func<IList<IPublisher>> getPublishersFunc = null, string propertyName = null)
    {
        weakReference ??= new WeakReference<ICalculatedCollectionMember<T>>(null);

        if (weakReference.TryGetTarget(out var calculatedCollectionMember))
        {
            return calculatedCollectionMember;
        }

        calculatedCollectionMember = new CalculatedCollectionMember<T>(owner, _subscriptionsManager, propertyName, getPublishersFunc, getItemsFunc);
        weakReference.SetTarget(calculatedCollectionMember);
        _calculatedMembersCache.Set(new MemberIdentifier(owner,  propertyName), calculatedCollectionMember);
        return calculatedCollectionMember;
    }

    public ICalculatedCollectionMember<T> EnsureCalculatedCollectionMember<T>(ref WeakReference<ICalculatedCollectionMember<T>> weakReference, IPublisher owner, Func<IEnumerable<T>> getItemsFunc, Func<IPublisher> getPublisherFunc = null, string propertyName = null)
    {
        weakReference ??= new WeakReference<ICalculatedCollectionMember<T>>(null);

        if (weakReference.TryGetTarget(out var calculatedCollectionMember))
        {
            return calculatedCollectionMember;
        }

        calculatedCollectionMember = new CalculatedCollectionMember<T>(owner, _subscriptionsManager, propertyName, getPublisherFunc, getItemsFunc);
        weakReference.SetTarget(calculatedCollectionMember);
        // The cache value here is a closure that returns the member, not the member itself. A
        // reader of this key gets a Func<ICalculatedCollectionMember<T>>.
        _calculatedMembersCache.Set(new MemberIdentifier(owner, propertyName), (Func<ICalculatedCollectionMember<T>>)(() => calculatedCollectionMember));
        return calculatedCollectionMember;
    }

    /// <summary>
    /// The item function takes an IEnumerable&lt;T&gt; argument. This overload does not write to
    /// the cache.
    /// </summary>
    public ICalculatedCollectionMember<T> EnsureCalculatedCollectionMember<T>(ref WeakReference<ICalculatedCollectionMember<T>> weakReference, IPublisher owner, Func<IEnumerable<T>, IEnumerable<T>> getItemsFunc, Func<IList<IPublisher>> getPublishersFunc = null, string propertyName = null)
    {
        weakReference ??= new WeakReference<ICalculatedCollectionMember<T>>(null);

        if (weakReference.TryGetTarget(out var calculatedCollectionMember))
        {
            return calculatedCollectionMember;
        }

        calculatedCollectionMember = new CalculatedCollectionMember<T>(owner, _subscriptionsManager, propertyName, getPublishersFunc, getItemsFunc);
        weakReference.SetTarget(calculatedCollectionMember);
        return calculatedCollectionMember;
    }


    /// <summary>
    /// The two overloads differ only in taking a single publisher function or a list function.
    /// </summary>
    public ICalculatedMember<T> CreateCalculatedMemberWeakObject<T>(IPublisher owner, Func<T> getValueFunc, string propertyName = null, Func<IPublisher> getPublisherFunc = null) where T : class
    {
        return new CalculatedMemberWeakObject<T>(owner, _subscriptionsManager, propertyName, getValueFunc, getPublisherFunc);
    }

    public ICalculatedMember<T> CreateCalculatedMemberWeakObject<T>(IPublisher owner, Func<T> getValueFunc, string propertyName = null, Func<IList<IPublisher>> getPublishersFunc = null) where T : class
    {
        return new CalculatedMemberWeakObject<T>(owner, _subscriptionsManager, propertyName, getValueFunc, getPublishersFunc);
    }

    /// <summary>
    /// Also passes the model registry, which is null if Init has not run.
    /// </summary>
    public ICalculatedMember<T> CreateCalculatedMemberWeakModelObject<T>(IPublisher owner, Func<T> getValueFunc, Func<IList<IPublisher>> getPublishersFunc = null, string propertyName = null, Func<T, bool> setValueFunc = null) where T : class, IModelObject
    {
        return new CalculatedMemberWeakModelObject<T>(owner, _subscriptionsManager, propertyName, getPublishersFunc, getValueFunc, setValueFunc, _modelRegistry);
    }

    public ICalculatedMember<T> CreateCalculatedMemberWeakModelObject<T>(IPublisher owner, Func<T> getValueFunc, Func<IPublisher> getPublisherFunc = null, string propertyName = null, Func<T, bool> setValueFunc = null) where T : class, IModelObject
    {
        return new CalculatedMemberWeakModelObject<T>(owner, _subscriptionsManager, propertyName, getPublisherFunc, getValueFunc, setValueFunc, _modelRegistry);
    }

    public ICalculatedMember<T> CreateCalculatedMember<T>(IPublisher owner, Func<T> getValueFunc, string propertyName, Func<IList<IPublisher>> getPublishersFunc, Func<T, bool> setValueFunc)
    {
        return new CalculatedMember<T>(owner, _subscriptionsManager, propertyName, getPublishersFunc, getValueFunc, setValueFunc);
    }

    public ICalculatedMember<T> CreateCalculatedMember<T>(IPublisher owner, Func<T> getValueFunc, string propertyName, Func<IPublisher> getPublisherFunc, Func<T, bool> setValueFunc)
    {
        return new CalculatedMember<T>(owner, _subscriptionsManager, propertyName, getPublisherFunc, getValueFunc, setValueFunc);
    }

    public void Dispose()
    {
        _calculatedMembersCache?.Dispose();
    }

    /// <summary>
    /// Cache key that matches the host by identity, ignoring any Equals override, and the name by
    /// ordinal string equality. Two equal but distinct owners get separate keys, and a null name is
    /// allowed.
    /// </summary>
    private readonly struct MemberIdentifier(object hostObject, string memberName) : IEquatable<MemberIdentifier>
    {
        private readonly object _hostObject = hostObject;
        private readonly string _memberName = memberName;

        public bool Equals(MemberIdentifier other) => ReferenceEquals(_hostObject, other._hostObject) && _memberName == other._memberName;

        public override int GetHashCode()
        {
            // RuntimeHelpers.GetHashCode ignores overridden GetHashCode, keeping the hash
            // consistent with ReferenceEquals. A null name contributes 0.
            return HashCode.Combine(RuntimeHelpers.GetHashCode(_hostObject), _memberName?.GetHashCode() ?? 0);
        }
    }

    #endregion
}
