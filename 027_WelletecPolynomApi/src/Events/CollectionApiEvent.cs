using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Interfaces;

namespace Welletec.Polynom.Api.Events;

/// <summary>
/// API events for the collections of business objects.
/// </summary>
[DebuggerDisplay("{Action}")]
public class CollectionApiEvent : ApiEvent, IEquatable<CollectionApiEvent>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="collectionIdentifier">Identifier of the collection that generated the event.</param>
    /// <param name="action">Action that occurred with the collection.</param>
    /// <param name="newItems">New items.</param>
    /// <param name="oldItems">Old items.</param>
    public CollectionApiEvent(ApiObjectIdentifier collectionIdentifier, NotifyCollectionChangedActionEnum action, IReadOnlyList<ApiObjectData> newItems, IReadOnlyList<ApiObjectData> oldItems)
        : base(collectionIdentifier, ApiEventType.CollectionChanged)
    {
        Action = action;
        NewItems = newItems;
        OldItems = oldItems;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="collectionIdentifier">Identifier of the collection that generated the event.</param>
    /// <param name="newItems">New items.</param>
    /// <param name="index">Index where the items should be moved in the collection.</param>
    /// <param name="oldIndex">Initial index of the first moved item in the collection.</param>
    public CollectionApiEvent(ApiObjectIdentifier collectionIdentifier, IReadOnlyList<ApiObjectData> newItems, int index, int oldIndex)
        : base(collectionIdentifier, ApiEventType.CollectionChanged)
    {
        Action = NotifyCollectionChangedActionEnum.Move;
        NewItems = newItems;
        // A move carries the same items as both new and old, so OldItems is the very list passed
        // as NewItems.
        OldItems = newItems;
        NewIndex = index;
        OldIndex = oldIndex;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="collectionIdentifier">Identifier of the collection that generated the event.</param>
    /// <param name="action">Action that occurred with the collection.</param>
    /// <param name="newItems">New items.</param>
    /// <param name="oldItems">Old items.</param>
    /// <param name="newIndex">Item current index.</param>
    /// <param name="oldIndex">First item starting index.</param>
    public CollectionApiEvent(ApiObjectIdentifier collectionIdentifier, NotifyCollectionChangedActionEnum action, IReadOnlyList<ApiObjectData> newItems, IReadOnlyList<ApiObjectData> oldItems, int newIndex, int oldIndex)
        : base(collectionIdentifier, ApiEventType.CollectionChanged)
    {
        Action = action;
        NewItems = newItems;
        OldItems = oldItems;
        NewIndex = newIndex;
        OldIndex = oldIndex;
    }

    /// <summary>
    /// Action that occurred with the collection.
    /// </summary>
    public NotifyCollectionChangedActionEnum Action { get; }
    /// <summary>
    /// New items.
    /// </summary>
    public IReadOnlyList<ApiObjectData> NewItems { get; }
    /// <summary>
    /// Old items.
    /// </summary>
    public IReadOnlyList<ApiObjectData> OldItems { get; }
    /// <summary>
    /// List of new items.
    /// </summary>
    public IApiObject[]? NewObjects { get; set; }
    /// <summary>
    /// List of olds items.
    /// </summary>
    public IApiObject[]? OldObjects { get; set; }
    /// <summary>
    /// Item current index.
    /// </summary>
    public int NewIndex { get; set; }
    /// <summary>
    /// First item starting index.
    /// </summary>
    public int OldIndex { get; set; }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(CollectionApiEvent? other)
    {
        if (other == null)
        {
            return false;
        }
        // Equality covers the identifier, the action, both indexes and the item lists. NewObjects
        // and OldObjects are not compared.
        if (!Identifier.Equals(other.Identifier)
            || Action != other.Action || OldIndex != other.OldIndex || NewIndex != other.NewIndex)
        {
            return false;
        }
        // A null list equals only another null list, and an empty list is not equal to null.
        if (NewItems != null)
        {
            if (other.NewItems == null)
            {
                return false;
            }
            // SequenceEqual is order-sensitive and uses the items' own equality, so the same items
            // in another order are unequal.
            if (!NewItems.SequenceEqual(other.NewItems))
            {
                return false;
            }
        }
        else
        {
            if (other.NewItems != null)
            {
                return false;
            }
        }
        if (OldItems != null)
        {
            if (other.OldItems == null)
            {
                return false;
            }
            if (!OldItems.SequenceEqual(other.OldItems))
            {
                return false;
            }
        }
        else
        {
            if (other.OldItems != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object? obj) => Equals(obj as CollectionApiEvent);

    /// <summary>
    /// Returns hash-code.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Hashing only the identifier agrees with Equals, since equal events share an identifier.
        // All events of one collection share one hash.
        return Identifier.GetHashCode();
    }

    /// <summary>
    /// Turns the raw item data into registered objects through the proxy client. A null item list
    /// leaves the matching object array null.
    /// </summary>
    internal override void RegisterObjects(ProxyClient proxyClient)
    {
        if (NewItems != null)
        {
            // Items that RegisterObject returns as null are dropped, so NewObjects can be shorter
            // than NewItems and its positions need not match.
            NewObjects = NewItems.Select(proxyClient.RegisterObject).Where(t => t != null).ToArray()!;
        }
        if (OldItems != null)
        {
            OldObjects = OldItems.Select(proxyClient.RegisterObject).Where(t => t != null).ToArray()!;
        }
    }
}
