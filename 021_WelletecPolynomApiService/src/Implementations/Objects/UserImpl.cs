/*
 * Exposes a wrapped IUser through the API object model, on top of the security-subject base class.
 * Each entry point gives the base class the first chance at the byte index before matching
 * Meta.User members here. Operations add and remove roles and positions, set or restore the
 * password, and delete the user. The role, all-roles, position and toast collections are wrapped
 * in a new CollectionImpl on every request. Most contact and name properties can be read and
 * written. Read-only properties such as FullName, Login and HasPhoto are served by GetValue only.
 * Property-changed names from the wrapped user are turned into queued property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class UserImpl : SecurityAccessSubjectImpl, IUserImpl
    {
        internal UserImpl(ObjectManager objectManager, IUser fullMdmUser) :
            base(objectManager, Meta.User, fullMdmUser)
        {
            User = fullMdmUser;
        }

        public IUser User { get; }

        /// <summary>
        /// This is the same User instance seen through the deletion interface, so the Delete
        /// operation below is routed through it.
        /// </summary>
        public IDeleteableApiObject DeleteableApiObject => User;

        /// <summary>
        /// This is the same User instance seen through the toast interface, which supplies the
        /// Toasts collection.
        /// </summary>
        public IToastOwner ToastOwner => User;

        /// <summary>
        /// A false return means the index matched neither the base class nor any user or
        /// deletable-object operation.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.User.AddRoleByRole.Match(index))
            {
                // If no role object is passed, roleImpl is null and a null role reaches AddRole,
                // because roleImpl?.Role yields null.
                RoleImpl? roleImpl = operationImpl.GetParamImpl<RoleImpl>(0);
                roleImpl.EnsureValidOrNull();
                IRole? role = roleImpl?.Role;
                User.AddRole(role);
                return operationImpl.ReturnVoid();
            }
            if (Meta.User.RemoveRoleByRole.Match(index))
            {
                RoleImpl? roleImpl = operationImpl.GetParamImpl<RoleImpl>(0);
                roleImpl.EnsureValidOrNull();
                IRole? role = roleImpl?.Role;
                // Unlike AddRole, RemoveRole yields a result, and that result is returned to the
                // caller instead of a void reply.
                return operationImpl.ReturnResult(User.RemoveRole(role));
            }
            if (Meta.User.AddPositionByPosition.Match(index))
            {
                PositionImpl? positionImpl = operationImpl.GetParamImpl<PositionImpl>(0);
                positionImpl.EnsureValidOrNull();
                IPosition? position = positionImpl?.Position;
                User.AddPosition(position);
                return operationImpl.ReturnVoid();
            }
            if (Meta.User.RemovePositionByPosition.Match(index))
            {
                PositionImpl? positionImpl = operationImpl.GetParamImpl<PositionImpl>(0);
                positionImpl.EnsureValidOrNull();
                IPosition? position = positionImpl?.Position;
                return operationImpl.ReturnResult(User.RemovePosition(position));
            }
            if (Meta.User.SetPasswordByPassword.Match(index))
            {
                // The password is a plain string parameter, so no wrapper object is unpacked and
                // no validity check runs before SetPassword.
                string? password = operationImpl.GetParam<string>(0);
                User.SetPassword(password);
                return operationImpl.ReturnVoid();
            }

            if (Meta.User.RestorePasswordFromSqlServer.Match(index))
            {
                User.RestorePasswordFromSqlServer();
                return operationImpl.ReturnVoid();
            }

            // Delete is matched against the deletable-object interface's metadata rather than
            // Meta.User, so it is served from the interface member.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                DeleteableApiObject.Delete();
                return operationImpl.ReturnVoid();
            }
            return false;
        }

        /// <summary>
        /// Unlike the cached tree node children, each request here builds a fresh CollectionImpl
        /// over the live User collection. The result is whether that new instance is alive.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            if (Meta.User.Roles.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry,
                    this, User.Roles, collectionId).IsAlive();
            }
            // AllRoles is a separate source on User from Roles, so the two collections are created
            // independently.
            if (Meta.User.AllRoles.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry,
                    this, User.AllRoles, collectionId).IsAlive();
            }
            if (Meta.User.Positions.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry,
                    this, User.Positions, collectionId).IsAlive();
            }
            // Toasts is matched against the toast-owner interface metadata and read through
            // ToastOwner rather than User.
            if (Meta.IntfToastOwner.Toasts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry,
                    this, ToastOwner.Toasts, collectionId).IsAlive();
            }
            return false;
        }

        /// <summary>
        /// Most values are passed through unchanged. Status is cast to int, and Options is an
        /// object reference that is converted through ObjectManager.GetApiObjectData.
        /// </summary>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.User.Email.Match(index))
            {
                value = User.Email;
                return true;
            }
            if (Meta.User.Im.Match(index))
            {
                value = User.Im;
                return true;
            }
            if (Meta.User.Phone.Match(index))
            {
                value = User.Phone;
                return true;
            }
            if (Meta.User.Photo.Match(index))
            {
                value = User.Photo;
                return true;
            }
            if (Meta.User.AdditionalInfo.Match(index))
            {
                value = User.AdditionalInfo;
                return true;
            }
            if (Meta.User.Web.Match(index))
            {
                value = User.Web;
                return true;
            }
            if (Meta.User.FirstName.Match(index))
            {
                value = User.FirstName;
                return true;
            }
            if (Meta.User.LastName.Match(index))
            {
                value = User.LastName;
                return true;
            }
            if (Meta.User.Patronymic.Match(index))
            {
                value = User.Patronymic;
                return true;
            }
            if (Meta.User.IsAdministrator.Match(index))
            {
                value = User.IsAdministrator;
                return true;
            }
            if (Meta.User.Status.Match(index))
            {
                // The enum is sent as its integer form. For example, a status whose numeric value
                // is 2 is returned as the boxed int 2.
                value = (int)User.Status;
                return true;
            }
            if (Meta.User.FullName.Match(index))
            {
                value = User.FullName;
                return true;
            }
            if (Meta.User.DisplayName.Match(index))
            {
                value = User.DisplayName;
                return true;
            }
            if (Meta.User.ShortDisplayName.Match(index))
            {
                value = User.ShortDisplayName;
                return true;
            }
            if (Meta.User.Login.Match(index))
            {
                value = User.Login;
                return true;
            }
            if (Meta.User.IsWindowsAutorization.Match(index))
            {
                value = User.IsWindowsAutorization;
                return true;
            }
            if (Meta.User.HasPhoto.Match(index))
            {
                value = User.HasPhoto;
                return true;
            }
            if (Meta.User.Options.Match(index))
            {
                value = ObjectManager.GetApiObjectData(User.Options);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each writable property is assigned only when the new value differs from the current one,
        /// so writing the same value again leaves the wrapped user untouched. Properties not listed
        /// here, such as FullName or Login, are not writable at this level.
        /// </summary>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.User.Email.Match(index))
            {
                var oldValue = User.Email;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.Email = newValue;
                }
                return true;
            }
            if (Meta.User.Im.Match(index))
            {
                var oldValue = User.Im;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.Im = newValue;
                }
                return true;
            }
            if (Meta.User.Phone.Match(index))
            {
                var oldValue = User.Phone;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.Phone = newValue;
                }
                return true;
            }
            if (Meta.User.Photo.Match(index))
            {
                var oldValue = User.Photo;
                // A byte array compared with != is compared by reference. A new array holding
                // identical bytes therefore still counts as different and is assigned.
                var newValue = (byte[]?)value;
                if (oldValue != newValue)
                {
                    User.Photo = newValue;
                }
                return true;
            }
            if (Meta.User.AdditionalInfo.Match(index))
            {
                var oldValue = User.AdditionalInfo;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.AdditionalInfo = newValue;
                }
                return true;
            }
            if (Meta.User.Web.Match(index))
            {
                var oldValue = User.Web;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.Web = newValue;
                }
                return true;
            }
            if (Meta.User.FirstName.Match(index))
            {
                var oldValue = User.FirstName;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.FirstName = newValue;
                }
                return true;
            }
            if (Meta.User.LastName.Match(index))
            {
                var oldValue = User.LastName;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.LastName = newValue;
                }
                return true;
            }
            if (Meta.User.Patronymic.Match(index))
            {
                var oldValue = User.Patronymic;
                var newValue = (string?)value;
                if (oldValue != newValue)
                {
                    User.Patronymic = newValue;
                }
                return true;
            }
            if (Meta.User.IsAdministrator.Match(index))
            {
                var oldValue = User.IsAdministrator;
                // The value is unboxed directly, so a null or non-bool value throws here instead
                // of being ignored.
                var newValue = (bool)value!;
                if (oldValue != newValue)
                {
                    User.IsAdministrator = newValue;
                }
                return true;
            }
            if (Meta.User.Status.Match(index))
            {
                var oldValue = User.Status;
                // The value must unbox to UserStatus, and a null value throws. GetValue sends
                // Status as an int, so a client echoing that value back depends on this unboxing
                // accepting it.
                var newValue = (UserStatus)value!;
                if (oldValue != newValue)
                {
                    User.Status = newValue;
                }
                return true;
            }
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // FullName, DisplayName and similar names are read-only here, but their change events
            // are still forwarded whenever the wrapped user reports them.
            switch (propertyName)
            {
                case nameof(User.Email):
                    EnqueuePropertyEvent(Meta.User.Email);
                    break;
                case nameof(User.Im):
                    EnqueuePropertyEvent(Meta.User.Im);
                    break;
                case nameof(User.Phone):
                    EnqueuePropertyEvent(Meta.User.Phone);
                    break;
                case nameof(User.Photo):
                    EnqueuePropertyEvent(Meta.User.Photo);
                    break;
                case nameof(User.AdditionalInfo):
                    EnqueuePropertyEvent(Meta.User.AdditionalInfo);
                    break;
                case nameof(User.Web):
                    EnqueuePropertyEvent(Meta.User.Web);
                    break;
                case nameof(User.FirstName):
                    EnqueuePropertyEvent(Meta.User.FirstName);
                    break;
                case nameof(User.LastName):
                    EnqueuePropertyEvent(Meta.User.LastName);
                    break;
                case nameof(User.Patronymic):
                    EnqueuePropertyEvent(Meta.User.Patronymic);
                    break;
                case nameof(User.IsAdministrator):
                    EnqueuePropertyEvent(Meta.User.IsAdministrator);
                    break;
                case nameof(User.Status):
                    EnqueuePropertyEvent(Meta.User.Status);
                    break;
                case nameof(User.FullName):
                    EnqueuePropertyEvent(Meta.User.FullName);
                    break;
                case nameof(User.DisplayName):
                    EnqueuePropertyEvent(Meta.User.DisplayName);
                    break;
                case nameof(User.ShortDisplayName):
                    EnqueuePropertyEvent(Meta.User.ShortDisplayName);
                    break;

                case nameof(User.Login):
                    EnqueuePropertyEvent(Meta.User.Login);
                    break;
                case nameof(User.IsWindowsAutorization):
                    EnqueuePropertyEvent(Meta.User.IsWindowsAutorization);
                    break;
                case nameof(User.HasPhoto):
                    EnqueuePropertyEvent(Meta.User.HasPhoto);
                    break;
                case nameof(User.Options):
                    EnqueuePropertyEvent(Meta.User.Options);
                    break;
            }
        }
    }
}
