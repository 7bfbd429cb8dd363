/*
 * Represents a user whose scalar properties are read through RequestData and written through
 * SendData. Each of those calls passes a Meta.User entry and a ref to the matching backing field.
 * The role, position and toast lists are obtained through EnsureManagedCollection. Role and
 * position changes and the password operations go to ProxyClient.Execute with this object as the
 * target, and deletion goes to DeleteThis. The SetValue and GetValue overrides map a byte index
 * onto the same backing fields by asking each metadata entry whether it matches, after the base
 * class has had the first try.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Extends SecurityAccessSubject, so any index that the base SetValue or GetValue accepts is
    /// handled there before the user-specific fields are checked.
    /// </summary>
    internal class User : SecurityAccessSubject, IUser
    {
        #region Поля

        /// <summary>
        /// Every scalar backing field from here to _options is assigned directly by SetValue when
        /// its Meta.User entry matches an incoming index. The same fields are also handed by ref to
        /// RequestData or SendData.
        /// </summary>
        private string _email;
        private string _im;
        private string _phone;
        private byte[] _photo;
        private string _additionalInfo;
        private string _web;
        private string _firstName;
        private string _lastName;
        private string _patronymic;
        private bool _isAdministrator;
        private UserStatus _status;
        /// <summary>
        /// FullName, DisplayName, ShortDisplayName, Login, IsWindowsAutorization, HasPhoto and
        /// Options have no setters. SetValue is therefore the only code in this class that assigns
        /// these fields by name, and GetValue does not return them.
        /// </summary>
        private string _fullName;
        private string _displayName;
        private string _shortDisplayName;
        private string _login;
        private bool _isWindowsAutorization;
        private bool _hasPhoto;
        private IUserOptions _options;

        /// <summary>
        /// These collection holders are passed by ref to EnsureManagedCollection. SetValue and
        /// GetValue never touch them, so they are not part of the index mapping.
        /// </summary>
        private ManagedApiCollection _roles;
        private ManagedApiCollection _allRoles;
        private ManagedApiCollection _positions;
        private ManagedApiCollection _toasts;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Hands the metadata and object id straight to the base class and loads nothing itself.
        /// Every field starts at its default: null for references, false for bools, and the zero
        /// value for the enum.
        /// </summary>
        public User(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        { }

        #endregion

        #region Свойства

        /// <inheritdoc/>
        public string Email
        {
            get => RequestData(Meta.User.Email, ref _email);
            set => SendData(Meta.User.Email, ref _email, value);
        }

        /// <inheritdoc/>
        public string Im
        {
            get => RequestData(Meta.User.Im, ref _im);
            set => SendData(Meta.User.Im, ref _im, value);
        }

        /// <inheritdoc/>
        public string Phone
        {
            get => RequestData(Meta.User.Phone, ref _phone);
            set => SendData(Meta.User.Phone, ref _phone, value);
        }

        /// <inheritdoc/>
        public byte[] Photo
        {
            get => RequestData(Meta.User.Photo, ref _photo);
            set => SendData(Meta.User.Photo, ref _photo, value);
        }

        /// <inheritdoc/>
        public string AdditionalInfo
        {
            get => RequestData(Meta.User.AdditionalInfo, ref _additionalInfo);
            set => SendData(Meta.User.AdditionalInfo, ref _additionalInfo, value);
        }

        /// <inheritdoc/>
        public string Web
        {
            get => RequestData(Meta.User.Web, ref _web);
            set => SendData(Meta.User.Web, ref _web, value);
        }

        /// <inheritdoc/>
        public string FirstName
        {
            get => RequestData(Meta.User.FirstName, ref _firstName);
            set => SendData(Meta.User.FirstName, ref _firstName, value);
        }

        /// <inheritdoc/>
        public string LastName
        {
            get => RequestData(Meta.User.LastName, ref _lastName);
            set => SendData(Meta.User.LastName, ref _lastName, value);
        }

        /// <inheritdoc/>
        public string Patronymic
        {
            get => RequestData(Meta.User.Patronymic, ref _patronymic);
            set => SendData(Meta.User.Patronymic, ref _patronymic, value);
        }

        /// <inheritdoc/>
        public bool IsAdministrator
        {
            get => RequestData(Meta.User.IsAdministrator, ref _isAdministrator);
            set => SendData(Meta.User.IsAdministrator, ref _isAdministrator, value);
        }

        /// <inheritdoc/>
        public UserStatus Status
        {
            // Status is stored as the UserStatus enum here, but GetValue hands it out as an int.
            // Callers of GetValue therefore see the numeric value.
            get => RequestData(Meta.User.Status, ref _status);
            set => SendData(Meta.User.Status, ref _status, value);
        }

        /// <inheritdoc/>
        public string FullName
        {
            // Read-only: with no setter, _fullName can only change through RequestData or
            // SetValue.
            get => RequestData(Meta.User.FullName, ref _fullName);
        }

        /// <inheritdoc/>
        public string DisplayName
        {
            get => RequestData(Meta.User.DisplayName, ref _displayName);
        }

        /// <inheritdoc/>
        public string ShortDisplayName
        {
            get => RequestData(Meta.User.ShortDisplayName, ref _shortDisplayName);
        }

        /// <inheritdoc/>
        public string Login
        {
            get => RequestData(Meta.User.Login, ref _login);
        }

        /// <inheritdoc/>
        public bool IsWindowsAutorization
        {
            get => RequestData(Meta.User.IsWindowsAutorization, ref _isWindowsAutorization);
        }

        /// <inheritdoc/>
        public bool HasPhoto
        {
            get => RequestData(Meta.User.HasPhoto, ref _hasPhoto);
        }

        /// <inheritdoc/>
        public IUserOptions Options
        {
            get => RequestData(Meta.User.Options, ref _options);
        }

        /// <inheritdoc/>
        public IApiReadOnlyCollection<IRole> Roles
        {
            // Roles and AllRoles use separate metadata entries and separate fields, so each keeps
            // its own collection instance.
            get => EnsureManagedCollection<IRole>(Meta.User.Roles, ref _roles);
        }

        /// <inheritdoc/>
        public IApiReadOnlyCollection<IRole> AllRoles
        {
            get => EnsureManagedCollection<IRole>(Meta.User.AllRoles, ref _allRoles);
        }

        /// <inheritdoc/>
        public IApiReadOnlyCollection<IPosition> Positions
        {
            get => EnsureManagedCollection<IPosition>(Meta.User.Positions, ref _positions);
        }

        /// <inheritdoc/>
        public IApiReadOnlyCollection<IToastMessage> Toasts
        {
            // Keyed by Meta.IntfToastOwner.Toasts rather than by a Meta.User entry, so this list's
            // metadata comes from the toast owner group.
            get => EnsureManagedCollection<IToastMessage>(Meta.IntfToastOwner.Toasts, ref _toasts);
        }

        #endregion

        #region Методы

        /// <inheritdoc/>
        public void AddRole(IRole role) => ProxyClient.Execute<IUser>(this, Meta.User.AddRoleByRole, role);

        /// <inheritdoc/>
        public bool RemoveRole(IRole role) => ProxyClient.Execute<bool, IUser>(this, Meta.User.RemoveRoleByRole, role);

        /// <inheritdoc/>
        public void AddPosition(IPosition position) => ProxyClient.Execute<IUser>(this, Meta.User.AddPositionByPosition, position);

        /// <inheritdoc/>
        public bool RemovePosition(IPosition position) => ProxyClient.Execute<bool, IUser>(this, Meta.User.RemovePositionByPosition, position);

        /// <inheritdoc/>
        public void SetPassword(string password) => ProxyClient.Execute<IUser>(this, Meta.User.SetPasswordByPassword, password);

        /// <inheritdoc/>
        public void RestorePasswordFromSqlServer() => ProxyClient.Execute<IUser>(this, Meta.User.RestorePasswordFromSqlServer);

        /// <inheritdoc/>
        public void Delete() => DeleteThis();

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object value)
        {
            // The base class is asked first. If it claims the index, none of the user checks below
            // run, so an index shared with a base-class entry is never stored in a user field.
            if (base.SetValue(index, value))
                return true;
            // Each cast assumes the value already has the field's type, for example a string for
            // Email. A value of any other type throws InvalidCastException. A null value for a
            // bool or enum field throws NullReferenceException when it is unboxed.
            if (Meta.User.Email.Match(index)) { _email = (string)value; return true; }
            if (Meta.User.Im.Match(index)) { _im = (string)value; return true; }
            if (Meta.User.Phone.Match(index)) { _phone = (string)value; return true; }
            if (Meta.User.Photo.Match(index)) { _photo = (byte[])value; return true; }
            if (Meta.User.AdditionalInfo.Match(index)) { _additionalInfo = (string)value; return true; }
            if (Meta.User.Web.Match(index)) { _web = (string)value; return true; }
            if (Meta.User.FirstName.Match(index)) { _firstName = (string)value; return true; }
            if (Meta.User.LastName.Match(index)) { _lastName = (string)value; return true; }
            if (Meta.User.Patronymic.Match(index)) { _patronymic = (string)value; return true; }
            if (Meta.User.IsAdministrator.Match(index)) { _isAdministrator = (bool)value; return true; }
            // The boxed value must be a UserStatus or its underlying integral type for this
            // unboxing cast to succeed.
            if (Meta.User.Status.Match(index)) { _status = (UserStatus)value; return true; }
            if (Meta.User.FullName.Match(index)) { _fullName = (string)value; return true; }
            if (Meta.User.DisplayName.Match(index)) { _displayName = (string)value; return true; }
            if (Meta.User.ShortDisplayName.Match(index)) { _shortDisplayName = (string)value; return true; }
            if (Meta.User.Login.Match(index)) { _login = (string)value; return true; }
            if (Meta.User.IsWindowsAutorization.Match(index)) { _isWindowsAutorization = (bool)value; return true; }
            if (Meta.User.HasPhoto.Match(index)) { _hasPhoto = (bool)value; return true; }
            if (Meta.User.Options.Match(index)) { _options = (IUserOptions)value; return true; }
            // False tells the caller that neither the base class nor this class recognises the
            // index.
            return false;
        }

        /// <inheritdoc/>
        protected override bool GetValue(byte index, out object value)
        {
            // Uses the same precedence as SetValue: indexes known to the base class are answered
            // there.
            if (base.GetValue(index, out value))
                return true;
            if (Meta.User.Email.Match(index)) { value = _email; return true; }
            if (Meta.User.Im.Match(index)) { value = _im; return true; }
            if (Meta.User.Phone.Match(index)) { value = _phone; return true; }
            if (Meta.User.Photo.Match(index)) { value = _photo; return true; }
            if (Meta.User.AdditionalInfo.Match(index)) { value = _additionalInfo; return true; }
            if (Meta.User.Web.Match(index)) { value = _web; return true; }
            if (Meta.User.FirstName.Match(index)) { value = _firstName; return true; }
            if (Meta.User.LastName.Match(index)) { value = _lastName; return true; }
            if (Meta.User.Patronymic.Match(index)) { value = _patronymic; return true; }
            if (Meta.User.IsAdministrator.Match(index)) { value = _isAdministrator; return true; }
            // The enum is converted to int, so callers receive a boxed number rather than a
            // UserStatus.
            if (Meta.User.Status.Match(index)) { value = (int)_status; return true; }
            // Only Email through Status are covered here. An index for FullName, DisplayName,
            // ShortDisplayName, Login, IsWindowsAutorization, HasPhoto or Options falls through to
            // false, even though SetValue accepts it.
            return false;
        }

        #endregion
    }
}
