/*
 * Keeps a registry of entity implementations keyed by object identifier, guarded by a recursive
 * reader-writer lock, plus a per-object mask of attributes already sent to the client, guarded by
 * locking that mask dictionary. Lookups treat a disconnected implementation as missing and release
 * it under the upgraded write lock. Before a result is returned, PostprocessReturnValue walks it
 * recursively and refills each ApiObjectData with the attributes the client still lacks, recording
 * what was sent. ReleaseData walks the same shapes afterwards and disposes pooled attribute bags
 * and data collections. ResetExternMask clears mask bits so those attributes will be sent again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Internal;

internal class ImplementationManager
{
    #region Поля

    /// <summary>
    /// Identifier-to-implementation map; read and written only while holding _rwSlim.
    /// </summary>
    private readonly Dictionary<ApiObjectIdentifier, IEntityImpl> _objectImpls =
        new Dictionary<ApiObjectIdentifier, IEntityImpl>();

    /// <summary>
    /// Recursion support is required: GetOrMakeObjectImpl holds the upgradeable lock while
    /// GetObjectImpl enters it again, and RemoveObjectImpls holds the write lock while
    /// RemoveObjectImpl enters it again. Without recursion these nested entries would throw
    /// LockRecursionException.
    /// </summary>
    private readonly ReaderWriterLockSlim _rwSlim =
        new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    /// <summary>
    /// Per identifier, the attribute bits regarded as already delivered to the client. It is
    /// guarded by locking this dictionary itself, not by _rwSlim, so mask updates never wait on
    /// registry writers.
    /// </summary>
    private readonly Dictionary<ApiObjectIdentifier, ulong> _externMasks = new Dictionary<ApiObjectIdentifier, ulong>();

    /// <summary>
    /// Read in RecursivePostprocessApiObjectData; Designer clients additionally get the object's
    /// maximal attribute mask.
    /// </summary>
    private ClientType _clientType;

    #endregion Поля

    public void SetClientType(ClientType clientType)
    {
        _clientType = clientType;
    }

    #region Работа с последовательностями EntityImpl

    /// <summary>
    /// Получить EntityImpl объекта. 
    /// Если EntityImpl не найден или полностью отключен, то возвращает null. 
    /// Метод использовать в местах, когда возвращаемый объект может быть отключен и это не нарушает логику.
    /// </summary>
    /// <typeparam name="T">Тип EntityImpl.</typeparam>
    /// <param name="objectId">Идентификатор объекта.</param>
    /// <returns>EntityImpl объекта. null если не найден объект.</returns>
    public T GetObjectImpl<T>(ApiObjectIdentifier objectId) where T : class, IEntityImpl
    {
        // An empty identifier returns null without taking the lock.
        if (objectId.IsEmpty)
            return null;

        // The upgradeable read lets plain readers proceed in parallel, and is upgraded to a write
        // lock only when a disconnected entry has to be released.
        using (UpgradeableLockReleaser lockReleaser = _rwSlim.EnterUpgradeableRead())
        {
            if (!_objectImpls.TryGetValue(objectId, out IEntityImpl entityImpl))
                return null;

            // The as-cast also yields null when the stored implementation is of another type than
            // T.
            if (!entityImpl.IsDisconnected())
                return entityImpl as T;

            // A disconnected implementation is released under the write lock and reported as not
            // found, so callers never receive one.
            lockReleaser.Upgrade();
            entityImpl.Release();

            return null;
        }
    }

    public T GetOrMakeObjectImpl<T>(ApiObjectIdentifier objectId, Func<T> makeFunc)
        where T : class, IEntityImpl
    {
        // The upgradeable lock is held across both the lookup and the creation, and only one
        // thread can hold it at a time, so concurrent calls for the same identifier cannot both
        // reach makeFunc. makeFunc runs under the write lock; if it calls AddObjectImpl, the
        // recursive policy lets that call re-enter.
        using (UpgradeableLockReleaser lockReleaser = _rwSlim.EnterUpgradeableRead())
        {
            T entityImpl = GetObjectImpl<T>(objectId);

            if (entityImpl != null)
                return entityImpl;

            lockReleaser.Upgrade();
            return makeFunc();
        }
    }

    public void AddObjectImpl<T>(ApiObjectIdentifier objectId, T entityImpl) where T : class, IEntityImpl
    {
        // Empty identifiers are rejected; Dictionary.Add also throws ArgumentException if the
        // identifier is already registered.
        if (objectId.IsEmpty)
            throw new ArgumentOutOfRangeException();

        using (_rwSlim.EnterWrite())
            _objectImpls.Add(objectId, entityImpl);
    }

    public void RemoveObjectImpl(IEntityImpl entityImpl)
    {
        // Static implementations are never removed here, and null is ignored.
        if (entityImpl == null || entityImpl.IsStatic)
            return;

        // A failing OnRelease is only logged, so the entry is still removed from both maps.
        try
        {
            entityImpl.OnRelease();
        }
        catch (Exception e)
        {
            GlobalServiceData.LogError(e);
        }

        using (_rwSlim.EnterWrite())
            _objectImpls.Remove(entityImpl.Identifier);

        // Dropping the mask means an object registered later under the same identifier starts with
        // no attributes counted as sent.
        lock (_externMasks)
        {
            _externMasks.Remove(entityImpl.Identifier);
        }
    }

    /// <summary>
    /// Returns the identifiers that were not registered; for example, with [A, B] where only A
    /// exists, A is removed and [B] is returned. Null input gives null.
    /// </summary>
    public IReadOnlyList<ApiObjectIdentifier> RemoveObjectImpls(IReadOnlyList<ApiObjectIdentifier> objectIds)
    {
        if (objectIds == null)
            return null;

        // The whole batch runs under one write lock, which RemoveObjectImpl re-enters for each
        // item; OnRelease therefore runs while the lock is held.
        using (_rwSlim.EnterWrite())
        {
            var notFound = new List<ApiObjectIdentifier>(objectIds.Count);

            foreach (ApiObjectIdentifier objectId in objectIds)
            {
                if (_objectImpls.TryGetValue(objectId, out IEntityImpl entityImpl))
                    RemoveObjectImpl(entityImpl);
                else
                    notFound.Add(objectId);
            }

            return notFound;
        }
    }

    public void Clear()
    {
        using (_rwSlim.EnterWrite())
        {
            // Values are copied to a list first, so the loop does not enumerate the live
            // dictionary while Release runs.
            foreach (IEntityImpl entityImpl in _objectImpls.Values.ToList())
                entityImpl.Release();

            _objectImpls.Clear();
        }
    }

    #endregion Работа с последовательностями EntityImpl

    #region Постпроцессинг

    /// <summary>
    /// Attributes are replaced in place, so the same object is returned.
    /// </summary>
    public object PostprocessReturnValue(object retVal)
    {
        RecursivePostprocessReturnValue(retVal);
        return retVal;
    }

    private void PostprocessAttributes(IReadOnlyList<ApiObjectAttribute> apiObjectAttributes)
    {
        for (int i = 0; i < apiObjectAttributes.Count; i++)
        {
            ApiObjectAttribute apiObjectAttribute = apiObjectAttributes[i];

            // Only attributes carrying nested object data, object data sequences or property
            // values can hold further objects that need refilling.
            if (apiObjectAttribute.IsApiObjectData)
                RecursivePostprocessApiObjectData((ApiObjectData)apiObjectAttribute.Value);
            else if (apiObjectAttribute.IsApiObjectDatas)
                RecursivePostprocessReturnValue(apiObjectAttribute.Value);
            else if (apiObjectAttribute.IsApiPropValueData)
                RecursivePostprocessReturnValue(((ApiPropValueData)apiObjectAttribute.Value).ValueData);
        }
    }

    private void RecursivePostprocessReturnValue(object retVal)
    {
        // Strings are enumerable, so without this check they would be walked character by
        // character.
        if (retVal == null || retVal is string)
            return;

        if (retVal is ApiObjectData apiObjectData)
        {
            RecursivePostprocessApiObjectData(apiObjectData);
            return;
        }

        switch (retVal)
        {
            // More specific shapes are tested before the general IEnumerable case at the end,
            // which catches any other sequence.
            case ApiDataCollection apiObjectDataCollection:
                foreach (object apiObject in apiObjectDataCollection.Objects.Where(t => t != null))
                    RecursivePostprocessReturnValue(apiObject);
                break;

            case IEnumerable<ApiObjectData> apiObjectDatas:
                foreach (ApiObjectData objectData in apiObjectDatas.Where(t => t != null))
                    RecursivePostprocessApiObjectData(objectData);
                break;

            case IReadOnlyList<ApiObjectAttribute> apiObjectAttributes:
                PostprocessAttributes(apiObjectAttributes);
                break;

            case Dictionary<object, object> dictionary:
                foreach (KeyValuePair<object, object> kvp in dictionary)
                {
                    RecursivePostprocessReturnValue(kvp.Key);
                    RecursivePostprocessReturnValue(kvp.Value);
                }

                break;

            // A boxed KeyValuePair is not a sequence, so both halves are visited explicitly.
            case KeyValuePair<object, object> pair: // value type
                RecursivePostprocessReturnValue(pair.Key);
                RecursivePostprocessReturnValue(pair.Value);
                break;

            case IEnumerable enumerable:
                foreach (object obj in enumerable)
                    RecursivePostprocessReturnValue(obj);
                break;
        }
    }

    private void RecursivePostprocessApiObjectData(ApiObjectData data)
    {
        ApiObjectIdentifier apiObjectIdentifier = data.Identifier;
        ulong requiredMask = Api.Metadata.Meta.Meta.ApiObject.DefaultAttributesMask;
        // Objects that are unknown or disconnected keep their data unchanged.
        var itemImpl = GetObjectImpl<ObjectImpl>(apiObjectIdentifier);

        if (itemImpl == null)
            return;

        // Example: default mask 0b0011 and an object RequiredMask of 0b0100 give newMask 0b0111.
        ulong newMask = requiredMask | itemImpl.RequiredMask;

        if (_clientType == ClientType.Designer)
            newMask |= itemImpl.ObjectMeta.MaximalAttributesMask;

        // If the data already carries exactly newMask, nothing is reloaded.
        if (data.Mask == newMask)
            return; // атрибуты уже получены

        // The old attribute list is disposed before being replaced, so a pooled bag is returned
        // rather than dropped.
        if (data.InnerAttributes is IDisposable disposable)
            disposable.Dispose();

        data.InnerAttributes = GetApiObjectAttributes(itemImpl, newMask);

        // The new attributes may contain nested objects, which are refilled the same way.
        if (data.InnerAttributes != null)
            PostprocessAttributes(data.InnerAttributes);
    }

    #endregion Постпроцессинг

    #region Атрибуты для объекта

    /// <summary>
    /// Requests the default attributes plus any required ones not yet delivered, then records all
    /// of them as delivered. Example: default D=0b0001, required R=0b0110, recorded M=0b0010 gives
    /// usedMask 0b0100, a request for 0b0101, and a stored mask of 0b0111. Default attributes are
    /// always requested again, and with no recorded entry M is 0, so all of R is requested.
    /// </summary>
    public IReadOnlyList<ApiObjectAttribute> GetApiObjectAttributes(ObjectImpl objectImpl,
        ulong requiredMask)
    {
        ulong defaultMask = Api.Metadata.Meta.Meta.ApiObject.DefaultAttributesMask;
        ulong usedMask = requiredMask;

        IReadOnlyList<ApiObjectAttribute> retVal;

        // Reading, requesting and recording happen under one lock, so two concurrent calls for the
        // same object cannot both send the same attributes.
        lock (_externMasks)
        {
            // надо убрать часть уже загруженных атрибутов
            if (_externMasks.TryGetValue(objectImpl.Identifier, out ulong mask))
                usedMask &= ~mask;

            retVal = objectImpl.GetApiObjectAttributes(defaultMask | usedMask);

            _externMasks[objectImpl.Identifier] = mask | requiredMask | defaultMask;
        }

        return retVal;
    }

    #endregion Атрибуты для объекта

    #region Высвобождение и хранение данных

    public List<ApiObjectAttribute> EnsureAttributesList(int attributesCount)
    {
        // Returns a new, plain list with the given capacity; nothing is pooled here.
        return new List<ApiObjectAttribute>(attributesCount);
    }

    public void ReleaseAttributesList(ManagedBag<ApiObjectAttribute> apiObjectAttributes)
    {
        // Null is tolerated.
        apiObjectAttributes?.Dispose();
    }

    /// <summary>
    /// Обновить регламент высвобождения атрибутов для объекта.
    /// Атрибуты которые соответствуют mask больше не считаются полученными клиентом и при необходимости будут переданы снова.
    /// </summary>
    public void ResetExternMask(ApiObjectIdentifier id, ulong mask)
    {
        lock (_externMasks)
        {
            // Example: recorded 0b0111 reset with 0b0110 leaves 0b0001. Identifiers with no
            // recorded entry are ignored.
            if (_externMasks.TryGetValue(id, out ulong oldExternMask))
                _externMasks[id] = oldExternMask & ~mask;
        }
    }

    #endregion Высвобождение и хранение данных

    /// <summary>
    /// Mirrors the postprocessing walk so that every pooled attribute bag and data collection
    /// reached during postprocessing is disposed once the data is no longer needed.
    /// </summary>
    public void ReleaseData(object data)
    {
        if (data == null)
            return;

        switch (data)
        {
            // Strings and byte lists hold nothing to release, and enumerating them element by
            // element would only waste time.
            case string _:
            case IReadOnlyList<byte> _:
                return;

            // A response carries releasable data both in its return value and in its events.
            case ApiResponse apiResponse:
                ReleaseData(apiResponse.RetVal);
                ReleaseData(apiResponse.Events);
                break;

            case CollectionApiEvent apiEvent:
                ReleaseData(apiEvent.OldItems);
                ReleaseData(apiEvent.NewItems);
                break;

            case ApiObjectData apiObjectData:
                ReleaseApiObjectData(apiObjectData);
                break;

            case ApiDataCollection apiObjectDataCollection:
                // Items are released before their collection is disposed.
                foreach (object apiObject in apiObjectDataCollection.Objects.Where(t => t != null))
                    ReleaseData(apiObject);

                ReleaseApiDataCollection(apiObjectDataCollection);
                break;

            case IEnumerable<ApiObjectData> apiObjectDatas:
                foreach (ApiObjectData objectData in apiObjectDatas.Where(t => t != null))
                    ReleaseApiObjectData(objectData);

                break;

            // Attribute sequences are handed to ReleaseApiObjectAtributes, which disposes only
            // ManagedBag instances.
            case IEnumerable<ApiObjectAttribute> attributes:
                ReleaseApiObjectAtributes(attributes);
                break;

            case Dictionary<object, object> dictionary:
                foreach (KeyValuePair<object, object> kvp in dictionary)
                {
                    ReleaseData(kvp.Key);
                    ReleaseData(kvp.Value);
                }

                break;

            case KeyValuePair<object, object> pair: // value type
                ReleaseData(pair.Key);
                ReleaseData(pair.Value);
                break;

            case IEnumerable enumerable:
                foreach (object obj in enumerable)
                    ReleaseData(obj);
                break;
        }
    }

    private static void ReleaseApiDataCollection(ApiDataCollection apiObjectDataCollection)
    {
        apiObjectDataCollection.Dispose();
    }

    /// <summary>
    /// Nested object data inside the attributes is released depth-first, before the bag that
    /// contains it is disposed.
    /// </summary>
    private void ReleaseApiObjectData(ApiObjectData apiObjectData)
    {
        if (apiObjectData.InnerAttributes == null)
            return;

        for (int i = 0; i < apiObjectData.InnerAttributes.Count; i++)
        {
            ApiObjectAttribute apiObjectAttribute = apiObjectData.InnerAttributes[i];

            if (apiObjectAttribute.IsApiObjectData)
                ReleaseApiObjectData((ApiObjectData)apiObjectAttribute.Value);
        }

        ReleaseApiObjectAtributes(apiObjectData.InnerAttributes);
    }

    /// <summary>
    /// Only ManagedBag lists are disposed; any other sequence is left to the garbage collector.
    /// </summary>
    private void ReleaseApiObjectAtributes(IEnumerable<ApiObjectAttribute> attributes)
    {
        if (attributes is ManagedBag<ApiObjectAttribute> apiObjectAttributes)
            ReleaseAttributesList(apiObjectAttributes);
    }
}
