/*
 * Base for server-backed API objects that load attribute values lazily and push local edits back
 * through the proxy client. Two 64-bit masks track which attributes are loaded and which are
 * modified, with bit n standing for attribute index n. Reads go through RequestData: it returns
 * the cached field when its bits are loaded and otherwise passes only the missing bits to
 * ProxyClient.RequestApiObjectData. Incoming values arrive through InnerSetValues, which sets
 * fields through SetValue and marks their bits loaded. Writes go through SendData, which marks
 * bits modified, clears their loaded bits and sends what Update and GetValues gather, while
 * _eventLocker guards the handler sets behind PropertyChanged and Deleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class ApiObject : ApiEntity, IApiObject
    {
        /// <summary>
        /// Object meta information
        /// </summary>
        public readonly ApiObjectMeta ObjectMeta;

        /// <summary>
        /// Guards single reads and writes of the two attribute masks only.
        /// </summary>
        private readonly object _attrLocker = new object();

        private readonly object _eventLocker = new object();
        /// <summary>
        /// Serialises the request, send and collection-creation paths, so a field and its mask bits
        /// change together.
        /// </summary>
        private readonly object _rsLocker = new object();

        /// <summary>
        /// Handlers for Deleted; starts null and is guarded by _eventLocker.
        /// </summary>
        private HashSet<Delegate> _deletedDelegates;

        // To know what property is loaded
        private ulong _loadedAttributesMask;

        /// <summary>
        /// Bits of attributes changed locally and not yet sent; Update takes and clears them.
        /// </summary>
        private ulong _modifiedAttributesMask;

        private HashSet<Delegate> _propertyChangedDelegates;

        /// <summary>
        /// _protectionMessage is set from outside through InnerSetProtectionMessage; _writeAccess
        /// is filled by SetValue and read lazily through WriteAccess.
        /// </summary>
        private string _protectionMessage;
        private bool _writeAccess;

        protected ObjectState InnerState;

        protected ApiObject(ApiObjectMeta apiObjectMeta, int objectId) : base(objectId, apiObjectMeta.ObjectType)
        {
            ObjectMeta = apiObjectMeta;
            // Marks the identifier modified from the start, so the first Update after registration
            // includes it in the values sent.
            SetAttributeIsModified(Meta.ApiObject.Identifier.Mask);
        }

        public ObjectState State
        {
            get => InnerState;
            set
            {
                InnerState = value;
                // Assigning State also calls SetObjectData with null; SetValue writes InnerState
                // directly and so skips this call.
                SetObjectData(null);
            }
        }

        private ulong ModifiedAttributesMask
        {
            get
            {
                lock (_attrLocker)
                {
                    return _modifiedAttributesMask;
                }
            }
            set
            {
                lock (_attrLocker)
                {
                    _modifiedAttributesMask = value;
                }
            }
        }

        internal ulong LoadedAttributesMask
        {
            get
            {
                lock (_attrLocker)
                {
                    return _loadedAttributesMask;
                }
            }
            set
            {
                lock (_attrLocker)
                {
                    _loadedAttributesMask = value;
                }
            }
        }

        public ObjectStorageType StorageType { get; protected set; }

        /// <summary>
        /// Loaded on first read through RequestData, then served from _writeAccess while its bits
        /// stay marked loaded.
        /// </summary>
        public bool WriteAccess => this.RequestData(Meta.ApiObject.WriteAccess,
                                                    ref _writeAccess);

        public override bool IsValid()
        {
            if(!base.IsValid())
            {
                return false;
            }

            // Only Created, Current, Modified and Deleted count as valid; every other state,
            // including a default state, is invalid.
            switch(InnerState)
            {
                case ObjectState.Created:
                case ObjectState.Current:
                case ObjectState.Modified:
                case ObjectState.Deleted:
                    return true;
                default:
                    return false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => SubscribePropertyChanged(value);
            remove => UnsubscribePropertyChanged(value);
        }

        public event EventHandler Deleted
        {
            add => SubscribeDeleted(value);
            remove => UnsubscribeDeleted(value);
        }

        public string GetProtectionMessage()
        {
            return InnerGetProtectionMessage();
        }

        protected override ApiObjectData GetObjectData()
        {
            return new ApiObjectData(ObjectType, Identifier);
        }

        private bool TryRequestDataLocal<T>(ulong mask, ref T field, out T value)
        {
            // Every bit of the mask must be loaded: mask 0b0110 with loaded 0b0100 fails and
            // yields default.
            if((LoadedAttributesMask & mask) == mask)
            {
                value = field;
                return true;
            }

            value = default(T);
            return false;
        }

        private T RequestData<T>(ulong attributesMask, ref T field)
        {
            lock(_rsLocker)
            {
                if(TryRequestDataLocal(attributesMask, ref field, out var res))
                {
                    return res;
                }

                // Only the missing bits are requested: mask 0b0110 with loaded 0b0100 gives
                // 0b0010.
                ulong not = attributesMask & (~LoadedAttributesMask);
                ProxyClient.RequestApiObjectData(this, not);
                {
                    // Returns the field as it stands after the call, without rechecking the loaded
                    // mask, so it keeps its old or default value if the request did not set it.
                    return field;
                }
            }
        }

        /// <summary>
        /// Decides whether a read should fetch a block of attributes at once. In a Client session,
        /// an attribute flagged Enterprise or Regular widens the request to MaximalAttributesMask |
        /// attributesMask. In any other session, including a null ProxyClient or Session, Regular,
        /// or Enterprise without Base, widens it to DefaultAttributesMask | attributesMask.
        /// Otherwise the mask is returned unchanged, so a Base plus Enterprise attribute outside a
        /// client session fetches only its own bits.
        /// </summary>
        private ulong GetActualAttributeMask(AttributeMeta attributeMeta, ulong attributesMask)
        {
            var isClient = ProxyClient?.Session?.ClientType == ClientType.Client;
            var needMaximalAttributesMask =
                isClient
                    ? ((attributeMeta.Types & MetaAttributeType.Enterprise) != 0 ||
                       (attributeMeta.Types & MetaAttributeType.Regular) != 0)
                    : ((attributeMeta.Types & MetaAttributeType.Regular) != 0 ||
                       (attributeMeta.Types & MetaAttributeType.Enterprise) != 0 &&
                       (attributeMeta.Types & MetaAttributeType.Base) == 0);
            return needMaximalAttributesMask
                       ? (isClient ? ObjectMeta.MaximalAttributesMask : ObjectMeta.DefaultAttributesMask) |
                         attributesMask
                       : attributesMask;
        }

        internal T RequestData<T>(AttributeMeta attributeMeta, ref T field)
        {
            var attributesMask = GetActualAttributeMask(attributeMeta, attributeMeta.Mask);
            return RequestData(attributesMask, ref field);
        }

        internal T RequestData<T>(ClassMeta classMeta, AttributeMeta attributeMeta, ref T field)
        {
            var attributesMask = GetActualAttributeMask(attributeMeta, attributeMeta.GetMask(classMeta));
            return RequestData(attributesMask, ref field);
        }

        /// <summary>
        /// Unlike RequestData, any single loaded bit counts as loaded. If the weak target has been
        /// collected, its bits are cleared and the whole widened mask is requested again, not just
        /// missing bits. The result is null when the target still cannot be obtained.
        /// </summary>
        internal T RequestWeakData<T>(AttributeMeta attributeMeta, ref WeakMember<T> field) where T : class
        {
            var attributesMask = GetActualAttributeMask(attributeMeta, attributeMeta.Mask);
            lock(_rsLocker)
            {
                if((LoadedAttributesMask & attributesMask) != 0UL)
                {
                    if(field.TryGetTarget(out var res))
                    {
                        return res;
                    }

                    ResetAttributeLoaded(attributesMask);
                }

                ProxyClient.RequestApiObjectData(this, attributesMask);
                {
                    return field.TryGetTarget(out var res) ? res : default(T);
                }
            }
        }

        protected void SetAttributeIsModified(ulong attributeMask)
        {
            ModifiedAttributesMask |= attributeMask;
        }

        internal void SendData<T>(AttributeMeta attribute, ref T field, T value)
        {
            var mask = attribute.Mask;
            SendData(mask, ref field, value);
        }

        internal void SendData<T>(ClassMeta classMeta, AttributeMeta attribute, ref T field, T value)
        {
            var mask = attribute.GetMask(classMeta);
            SendData(mask, ref field, value);
        }

        /// <summary>
        /// Under _rsLocker the field is set, marked modified and marked not loaded, so the next
        /// read goes back to the proxy. Update then collects every pending modified attribute, not
        /// only this one.
        /// </summary>
        private void SendData<T>(ulong mask, ref T field, T value)
        {
            ApiObjectData modifiedData;
            lock(_rsLocker)
            {
                field = value;
                SetAttributeIsModified(mask);
                ResetAttributeLoaded(mask);
                modifiedData = Update();
            }

            // Sent outside the lock; modifiedData is null when nothing is modified or the object
            // is not registered, and is passed on as is.
            ProxyClient.SendApiObjectData(this, modifiedData);
        }

        /// <summary>
        /// Records a local change without locking, clearing the loaded bit or sending; it goes out
        /// with the next Update, for example from a later SendData.
        /// </summary>
        protected void UpdateData<T>(ulong mask, ref T field, T value)
        {
            field = value;
            SetAttributeIsModified(mask);
        }

        /// <summary>
        /// Base indexes are tried first; an index neither level knows returns false, which
        /// InnerSetValues turns into an exception.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if(base.SetValue(index, value))
            {
                return true;
            }

            if(Meta.ApiObject.ObjectInfo.Match(index))
            {
                StorageType = ApiObjectData.GetObjectStorageType(value);
                // Written straight to InnerState, so unlike the State setter this does not call
                // SetObjectData.
                InnerState = ApiObjectData.GetObjectState(value);

                return true;
            }

            if(Meta.ApiObject.WriteAccess.Match(index))
            {
                // The value must be a boxed bool; a null or non-bool value throws.
                _writeAccess = (bool)value;
                return true;
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if(base.GetValue(index, out value))
            {
                return true;
            }

            if(Meta.ApiObject.ObjectInfo.Match(index))
            {
                // Encodes only the storage type; the state part is always ObjectState.None, never
                // the current state.
                value = ApiObjectData.GetObjectInfo(StorageType, ObjectState.None);
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// For each attribute, manual handling is tried before SetValue. Each attribute is marked
        /// loaded right after it is set, so if a later index is unknown and throws, the earlier
        /// ones stay applied and loaded.
        /// </summary>
        internal void InnerSetValues(IEnumerable<ApiObjectAttribute> attributeValues)
        {
            if(attributeValues == null)
            {
                return;
            }

            foreach(var attribute in attributeValues)
            {
                byte index = attribute.Index;

                if(!SetValueManual(index, attribute.Value) && !SetValue(index, attribute.Value))
                {
                    throw new ArgumentOutOfRangeException($"{GetType().Name}.SetValues : unknown attribute index {index}.");
                }

                SetAttributeLoaded(attribute.Mask);
            }
        }

        /// <summary>
        /// Walks the mask from bit 0 upward, using bit position as attribute index, and stops once
        /// no required bits remain. For 0b101 it reads indexes 0 and 2 and skips 1. An index known
        /// to neither GetValueManual nor GetValue throws.
        /// </summary>
        protected IReadOnlyList<ApiObjectAttribute> GetValues(ulong requiredMask)
        {
            ulong mask = 1UL;
            byte index = 0;
            var values = new List<ApiObjectAttribute>(ApiObjectData.GetAttributeArrayCount(requiredMask));
            while(requiredMask != 0UL)
            {
                if((requiredMask & mask) == mask)
                {
                    if(GetValueManual(index, out var value) || GetValue(index, out value))
                    {
                        values.Add(new ApiObjectAttribute(index, value));
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"{GetType().Name}.GetValues : unknown attribute index {index}.");
                    }
                }

                // Clearing each visited bit is what ends the loop after the highest set bit.
                requiredMask &= ~mask;
                mask <<= 1;
                index++;
            }

            return values;
        }

        internal StrongApiEntity GetStrongApiEntity(IApiObject apiObject)
        {
            return new StrongApiEntity(apiObject);
        }

        internal void InnerSetProtectionMessage(string msg)
        {
            _protectionMessage = msg;
        }

        protected virtual void UpdateProtectionMessage()
        {
        }

        internal string InnerGetProtectionMessage()
        {
            // Lets a subclass refresh _protectionMessage before it is read; the base hook does
            // nothing.
            UpdateProtectionMessage();
            return _protectionMessage;
        }

        /// <summary>
        /// Returns null and keeps the modified bits when nothing is pending or the object is not
        /// registered, so a later Update can still send them. Otherwise the mask is taken and
        /// cleared before the values are read.
        /// </summary>
        private ApiObjectData Update()
        {
            if(ModifiedAttributesMask == 0UL || !InnerIsRegistered())
            {
                return null;
            }

            ulong mask = ModifiedAttributesMask;
            ModifiedAttributesMask = 0UL;
            return new ApiObjectData(ObjectType, GetValues(mask));
        }

        public override string ToString()
        {
            return $"[{GetType().Name}] [{Identifier}]";
        }

        public virtual void OnEvent(ApiEvent apiEvent)
        {
            if(apiEvent.EventType == ApiEventType.ObjectStateChanged)
            {
                // Goes through the State setter, so SetObjectData runs too.
                State = (ObjectState)((ObjectStateApiEvent)apiEvent).State;
            }
            else
            {
                // Every other event type is cast to PropertyApiEvent; an event of another class
                // throws InvalidCastException.
                OnPropertyChanged(((PropertyApiEvent)apiEvent).PropertyName);
            }
        }

        /// <summary>
        /// Each add stores the handler and passes what SubscribeHandler returned to
        /// InnerProxyClient, if any; removing a handler does not notify the proxy.
        /// </summary>
        private void SubscribePropertyChanged(PropertyChangedEventHandler eventHandler)
        {
            var subscribed = SubscribeHandler(_eventLocker, ref _propertyChangedDelegates, eventHandler);
            InnerProxyClient?.SubscribeApiObject(this, subscribed);
        }

        private void UnsubscribePropertyChanged(PropertyChangedEventHandler eventHandler)
        {
            UnsubscribeHandler(_eventLocker, ref _propertyChangedDelegates, eventHandler);
        }

        private void SubscribeDeleted(EventHandler eventHandler)
        {
            var subscribed = SubscribeHandler(_eventLocker, ref _deletedDelegates, eventHandler);
            InnerProxyClient?.SubscribeApiObject(this, subscribed);
        }

        private void UnsubscribeDeleted(EventHandler eventHandler)
        {
            UnsubscribeHandler(_eventLocker, ref _deletedDelegates, eventHandler);
        }

        /// <summary>
        /// True when either handler set holds a delegate; a set never created counts as empty.
        /// </summary>
        internal override bool AlreadySubscribed()
        {
            lock(_eventLocker)
            {
                return _propertyChangedDelegates?.Count > 0 || _deletedDelegates?.Count > 0;
            }
        }

        protected void OnPropertyChanged(string propertyName = null)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            InvokeHandler(_eventLocker, ref _propertyChangedDelegates, args);
        }

        public void OnDeleted()
        {
            // Passes null as the event arguments.
            InvokeHandler(_eventLocker, ref _deletedDelegates, null);
        }

        internal void SetAttributeLoaded(ulong mask)
        {
            LoadedAttributesMask |= mask;
        }

        /// <summary>
        /// Clearing loaded bits forces the next read of those attributes back to the proxy.
        /// </summary>
        internal void ResetAttributeLoaded(ulong mask)
        {
            LoadedAttributesMask &= ~mask;
        }

        /// <summary>
        /// Picks the constructor by whether the identifier is empty: (ApiObject) for an empty one,
        /// (ApiObject, ApiObjectIdentifier) otherwise. Type.GetConstructor with a type array finds
        /// only public constructors, so T must expose the matching one or InvalidOperationException
        /// is thrown.
        /// </summary>
        public static T CreateCollection<T>(ApiObject owner, ApiObjectIdentifier collectionIdentifier)
            where T : ApiCollection
        {
            var type = typeof(T);
            var args = collectionIdentifier.IsEmpty ? new[] { typeof(ApiObject) } : new[] { typeof(ApiObject), typeof(ApiObjectIdentifier) };
            var constructorInfo = type.GetConstructor(args);
            if(constructorInfo == null)
            {
                throw new InvalidOperationException(type.FullName + ": ctor(owner) not exists!");
            }

            var instanceArgs = collectionIdentifier.IsEmpty ? new object[] { owner } : new object[] { owner, collectionIdentifier };

            try
            {
                return (T)constructorInfo.Invoke(instanceArgs);
            }
            catch(TargetInvocationException e)
            {
                // Rethrows the exception thrown by the constructor itself rather than the
                // reflection wrapper.
                throw e.InnerException ?? e;
            }
        }

        protected T CreateMemberCollection<T>(ApiObjectIdentifier collectionIdentifier)
            where T : ApiCollection
        {
            var collection = CreateCollection<T>(this, collectionIdentifier);
            // The instance returned is the one ProxyClient.RegisterClientSideEntity gives back.
            return ProxyClient.RegisterClientSideEntity(collection);
        }

        /// <summary>
        /// Returns the live collection held weakly in field, or builds one when there is none or it
        /// has been collected. A rebuilt collection reuses the identifier saved in field; the first
        /// one gets an empty identifier and so the single-argument constructor. Either way it
        /// receives OperationData naming this object, CollectionGetter, the attribute index and the
        /// collection's identifier.
        /// </summary>
        internal TypedApiCollection<T> EnsureManagedCollection<T>(CollectionMeta attribute,
                                                                  ref ManagedApiCollection field)
            where T : class, IApiObject
        {
            lock(_rsLocker)
            {
                if(field != null && field.TryGetTarget(out var collection))
                {
                    return (TypedApiCollection<T>)collection;
                }

                // В данном случае, коллекция должна зарегистрироваться на той машине, где находится объект владелец
                collection = CreateMemberCollection<TypedApiCollection<T>>(field?.CollectionIdentifier ?? ApiObjectIdentifier.Empty);
                if(field == null)
                {
                    field = new ManagedApiCollection(collection);
                }
                else
                {
                    // Retargets the existing holder so its saved identifier is kept.
                    field.SetTarget(new WeakReference<ApiCollection>(collection));
                }

                var  operationData =
                    new OperationData(this,
                                      Meta.ApiObject.CollectionGetter,
                                      new object[] { attribute.Index, collection.Identifier });
                collection.SetOperationData(operationData);
                return (TypedApiCollection<T>)collection;
            }
        }
    }
}
