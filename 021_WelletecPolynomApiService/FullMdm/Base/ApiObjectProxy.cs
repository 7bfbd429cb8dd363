using System;
using System.ComponentModel;
using System.Reflection;
using Welletec.Polynom.Api;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.FullMdm.Registries;
using ApiObjectState = Welletec.Polynom.Api.Enums.ObjectState;

namespace Welletec.Polynom.Wrapper.FullMdm.Base
{
    /// <summary>
    /// The in-process API object: implements one API interface over a wrapper object (or a source
    /// object written for the API). The API object's own members (identifier, state, storage type,
    /// write access) come from the wrapper's state; every other member is called on the wrapper
    /// member of the same name.
    /// </summary>
    public class ApiObjectProxy : DispatchProxy, IWrapperHolder, IIdentificable, ICalculateable
    {
        private FullMdmFactory _factory = null!;
        private object _wrapper = null!;
        private ApiObjectIdentifier _identifier;
        private PropertyChangedEventHandler? _propertyChanged;

        public object Wrapper => _wrapper;

        public Type ApiInterface { get; private set; } = typeof(IApiObject);

        short IIdentificable.TypeId => (_wrapper as IIdentificable)?.TypeId ?? 0;

        int IIdentificable.ObjectId => (_wrapper as IIdentificable)?.ObjectId ?? _identifier.ObjectId;

        internal void Init(FullMdmFactory factory, object wrapper, Type apiInterface, ApiObjectIdentifier identifier)
        {
            _factory = factory;
            _wrapper = wrapper;
            ApiInterface = apiInterface;
            _identifier = identifier;
        }

        /// <summary>
        /// Alive while the wrapper is; objects that cannot die are always alive.
        /// </summary>
        public bool IsAlive => _wrapper is not IAbleToDie ableToDie || ableToDie.IsAlive;

        public ObjectState ObjectState => (_wrapper as IModelObject)?.ObjectState ?? (IsAlive ? ObjectState.Current : ObjectState.Deleted);

        public void Calculate()
        {
            switch (_wrapper)
            {
                case ICalculateable calculateable:
                    calculateable.Calculate();
                    break;
                case IModelObject modelObject:
                    modelObject.SignAllDerived();
                    break;
            }
        }

        internal T GetWrapperValue<T>(string name) => WrapperCalls.GetValue<T>(_factory, _wrapper, name);

        internal void SetWrapperValue(string name, object? value) => WrapperCalls.SetValue(_wrapper, name, value);

        internal T CallWrapper<T>(string name, object?[] args) => WrapperCalls.Call<T>(_factory, _wrapper, name, args);

        internal FullMdmFactory Factory => _factory;

        internal void RaisePropertyChanged(string propertyName) =>
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod == null)
                return null;

            switch (targetMethod.Name)
            {
                case "get_Identifier" when targetMethod.DeclaringType == typeof(IApiEntity):
                    return _identifier;
                case "get_ObjectId" when targetMethod.DeclaringType == typeof(IApiEntity):
                    return _identifier.ObjectId;
                case "get_Id" when targetMethod.DeclaringType == typeof(IAsyncOperation):
                    return _identifier;
                case "get_ObjectType" when targetMethod.DeclaringType == typeof(IApiEntity):
                    return _identifier.ObjectType;
                case "IsValid" when targetMethod.DeclaringType == typeof(IApiEntity):
                    return IsAlive;
                case "get_State" when targetMethod.DeclaringType == typeof(IApiObject):
                    return !IsAlive ? ApiObjectState.Deleted : ObjectState switch
                    {
                        ObjectState.None or ObjectState.Creating or ObjectState.Created => ApiObjectState.Created,
                        ObjectState.Modified => ApiObjectState.Modified,
                        ObjectState.Deleted => ApiObjectState.Deleted,
                        ObjectState.Disconnecting or ObjectState.Disconnected => ApiObjectState.Disconnected,
                        _ => ApiObjectState.Current
                    };
                case "get_StorageType" when targetMethod.DeclaringType == typeof(IApiObject):
                    return _wrapper is IStoreable storeable
                        ? storeable.StorageType switch
                        {
                            CoreObjectStorageType.Transient => ObjectStorageType.Transient,
                            CoreObjectStorageType.Permanent => ObjectStorageType.Permanent,
                            _ => ObjectStorageType.Persistent
                        }
                        : ObjectStorageType.Transient;
                case "get_WriteAccess" when targetMethod.DeclaringType == typeof(IApiObject):
                    return _wrapper is not IStoreable writeStoreable || writeStoreable.WriteAccess;
                case "GetProtectionMessage" when targetMethod.DeclaringType == typeof(IApiObject):
                    return _factory.GetProtectionMessage(_wrapper);
                case "add_PropertyChanged" when targetMethod.DeclaringType == typeof(INotifyPropertyChanged):
                    _propertyChanged += (PropertyChangedEventHandler?)args![0];
                    return null;
                case "remove_PropertyChanged" when targetMethod.DeclaringType == typeof(INotifyPropertyChanged):
                    _propertyChanged -= (PropertyChangedEventHandler?)args![0];
                    return null;
                case "Equals" when args?.Length == 1:
                    return ReferenceEquals(this, args[0]) || args[0] is IWrapperHolder holder && Equals(holder.Wrapper, _wrapper);
                case "GetHashCode" when args == null || args.Length == 0:
                    return _wrapper.GetHashCode();
                case "Delete" when targetMethod.DeclaringType == typeof(IDeleteableApiObject):
                    _factory.Registry.LogDeleting(_wrapper, () => WrapperCalls.Invoke(_factory, _wrapper, targetMethod, args, this));
                    return null;
                case "Dispose" when targetMethod.DeclaringType == typeof(IDisposable):
                    (_wrapper as IDisposable)?.Dispose();
                    return null;
            }

            return WrapperCalls.Invoke(_factory, _wrapper, targetMethod, args, this);
        }

        public override string ToString() => $"{ApiInterface.Name} {_identifier} over {_wrapper}";
    }
}
