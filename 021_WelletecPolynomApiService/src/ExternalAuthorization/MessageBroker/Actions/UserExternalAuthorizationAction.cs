/*
 * Applies user messages to the security registry, finding accounts by their external Id. Execute
 * dispatches on the action type to one handler. Each handler reads a UserDto and looks the account
 * up; apart from AddUser, it does nothing when the account is not found. AddUser and UpdateUser
 * share the private UpdateUser(IUser, UserDto), which copies profile fields, maps the status,
 * applies the password rule and sets the recognized attributes. ApplyPasswordState and
 * TryCreatePasswordHash decide whether the stored password is kept, reset to an empty hash for
 * external accounts or set from the received text. Unlike the unit actions, these handlers neither
 * catch nor log exceptions.
 */
namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions
{
    using System;
    using System.Collections.Generic;
    using Welletec.Common.Web.DataModels.Synchronization;
    using Welletec.Polynom.Api.Service.Resources;
    using Welletec.Polynom.Common.Security;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Tools.Log;
    using Welletec.Polynom.Wrapper.Security;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using ActionType = Welletec.Common.Web.DataModels.ActionType;
    using AttributeValueDto = Welletec.Common.Web.DataModels.AttributeValueDto;
    /// <summary>
    /// Предоставляет действия для управления пользователями.
    /// </summary>
    internal sealed class UserExternalAuthorizationAction : ExternalAuthorizationAction
    {
        /// <summary>
        /// Инициализирует действие выполнения действия.
        /// </summary>
        /// <param name="actionType">Тип вызываемого действия.</param>
        /// <param name="securityModelRegistry">Регистр объектов безопасности.</param>
        /// <param name="data">Данные для выполнения запроса.</param>
        public UserExternalAuthorizationAction(
            ActionType actionType, ISecurityModelRegistry securityModelRegistry, string data)
            : base(actionType, securityModelRegistry, data)
        {
        }

        /// <inheritdoc />
        public override void Execute()
        {
            // Unlisted action types are ignored.
            switch (ActionType)
            {
                case ActionType.AddUser:
                    AddUser();
                    break;
                case ActionType.DeleteUser:
                    DeleteUser();
                    break;
                case ActionType.UpdateUser:
                    UpdateUser();
                    break;
                case ActionType.UpdateUserAttributes:
                    UpdateUserAttributes();
                    break;
                case ActionType.UpdateUserPassword:
                    UpdateUserPassword();
                    break;
                case ActionType.UpdateUserStatus:
                    UpdateUserStatus();
                    break;
                case ActionType.UpdateUserPhoto:
                    UpdateUserPhoto();
                    break;
            }
        }

        /// <summary>
        /// Обновляет фото пользователя
        /// </summary>
        private void UpdateUserPhoto()
        {
            var model = GetModel<UserDto>();
            if (model == null)
                return;

            var user = SecurityModelRegistry.GetUserByExternalId(model.Id);
            if (user != null)
            {
                user.Photo = model.Photo;
            }
        }

        /// <summary>
        /// Обновляет статус пользователя
        /// </summary>
        private void UpdateUserStatus()
        {
            var model = GetModel<UserDto>();
            if (model == null)
                return;

            var user = SecurityModelRegistry.GetUserByExternalId(model.Id);
            if (user != null)
            {
                // GetUserStatus throws ArgumentOutOfRangeException for any status other than
                // Normal, Blocked and External, and the status is then left unchanged.
                user.Status = GetUserStatus(model.Status);
            }
        }

        /// <summary>
        /// Обновляет пароль пользователя
        /// </summary>
        private void UpdateUserPassword()
        {
            var model = GetModel<UserDto>();
            if (model == null)
                return;

            var user = SecurityModelRegistry.GetUserByExternalId(model.Id);
            if (user != null)
            {
                // Only the password rule runs here; other profile fields are untouched.
                ApplyPasswordState(user, model);
            }
        }

        /// <summary>
        /// Устанавливает атрибуты пользователя
        /// </summary>
        private void UpdateUserAttributes()
        {
            var model = GetModel<UserDto>();
            if (model == null)
                return;

            var user = SecurityModelRegistry.GetUserByExternalId(model.Id);
            // A message without an Attributes list changes nothing, even when the user exists.
            if (user != null && model.Attributes != null)
            {
                UpdateAttributes(user, model.Attributes);
            }
        }

        /// <summary>
        /// Обновляет пользователя
        /// </summary>
        private void UpdateUser()
        {
            var model = GetModel<UserDto>();
            if (model == null)
                return;

            var user = SecurityModelRegistry.GetUserByExternalId(model.Id);
            if (user != null)
            {
                UpdateUser(user, model);
            }
        }

        /// <summary>
        /// Добавляет пользователя
        /// </summary>
        private void AddUser()
        {
            var model = GetModel<UserDto>();
            if (model == null)
                return;

            // Lookup order matters. An account already linked by external Id wins; otherwise an
            // account with the same login is adopted; only if neither exists is a new account
            // created with the message login. So adding a user whose login matches a local account
            // binds that account to the external Id instead of creating a second one.
            var user = SecurityModelRegistry.GetUserByExternalId(model.Id)
                       ?? SecurityModelRegistry.GetUserByLogin(model.Login)
                       ?? SecurityModelRegistry.CreateUser(model.Login);

            // Permanent accounts are never altered by this action: the warning is logged, and
            // neither the external Id nor any field is written.
            if (user.StorageType == CoreObjectStorageType.Permanent)
            {
                //Ошибка при редактировании встроенных учетных записей
                var warningMessage = string.Format(InfoStrings.ExternalAuthorizationEditPermanentUserWarning,
                    user.Login);
                Logger.Current.Warn(warningMessage);
                return;
            }

            // Setting ExternalId before copying fields lets later update, delete and link messages
            // find this account.
            user.ExternalId = model.Id;
            UpdateUser(user, model);
        }

        /// <summary>
        /// Удаляет пользователя
        /// </summary>
        private void DeleteUser()
        {
            var model = GetModel<UserDto>();
            if (model == null)
                return;

            var user = SecurityModelRegistry.GetUserByExternalId(model.Id);
            // An unknown external Id deletes nothing.
            user?.Delete();
        }

        /// <summary>
        /// Обновляет атрибуты пользователя
        /// </summary>
        /// <param name="user">Пользователь, которому устанавливаются атрибуты</param>
        /// <param name="attributes">Атрибуты пользователя</param>
        private void UpdateAttributes(IUser user, IEnumerable<AttributeValueDto> attributes)
        {
            foreach (var attr in attributes)
            {
                // Only these two attribute names are recognized, and any other name is skipped; if
                // a name repeats, the last value wins.
                switch (attr.Name)
                {
                    case "Веб-страница":
                        user.Web = attr.Value;
                        break;
                    case "Служба мгновенных сообщений":
                        user.Im = attr.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Обновляет объект учетной записи
        /// </summary>
        /// <param name="user">Учетная запись, которую необходимо обновить</param>
        /// <param name="model">Модель пользователя</param>
        private void UpdateUser(IUser user, UserDto model)
        {
            // Every profile field is assigned from the message unconditionally, null values
            // included.
            user.Email = model.Email;
            user.FirstName = model.FirstName;
            user.Patronymic = model.MiddleName;
            user.LastName = model.LastName;
            user.AdditionalInfo = model.Description;
            user.Phone = model.Phone;
            user.Photo = model.Photo;
            // An unknown status throws here, after the fields above have already been assigned.
            user.Status = GetUserStatus(model.Status);
            // The login is reassigned only when the security manager's comparison treats the two
            // logins as different, so a login it considers equal keeps its stored form.
            if (!SecurityModelRegistry.SecurityManager.LoginsAreEqual(user.Login, model.Login))
            {
                user.Login = model.Login;
            }

            // The password rule runs after the login is settled and before attributes.
            ApplyPasswordState(user, model);
            if (model.Attributes != null)
            {
                UpdateAttributes(user, model.Attributes);
            }
        }

        /// <summary>
        /// Получает статус учетной записи
        /// </summary>
        /// <param name="modelStatus">Статус учетной записи во внешней системе</param>
        private static UserStatus GetUserStatus(Welletec.Common.Web.DataModels.UserStatus modelStatus)
        {
            switch (modelStatus)
            {
                case Welletec.Common.Web.DataModels.UserStatus.Normal:
                    return UserStatus.Normal;

                case Welletec.Common.Web.DataModels.UserStatus.Blocked:
                    return UserStatus.Blocked;

                case Welletec.Common.Web.DataModels.UserStatus.External:
                    return UserStatus.External;

                default:
                    throw new ArgumentOutOfRangeException(nameof(modelStatus), modelStatus, null);
            }
        }

        /// <summary>
        /// Применяет состояние пароля пользователя.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        /// <param name="model">Модель пользователя.</param>
        private void ApplyPasswordState(IUser user, UserDto model)
        {
            //Внешний пользователь который зашел в Полином, если поменяли его пароль.
            if (model.IsExternal && user.IsWindowsAutorization)
            {
                // An external account that signs in with Windows authorization keeps its current
                // password state.
                return;
            }

            //Хэша пароля может и не быть при создании локального пользователя
            if (!TryCreatePasswordHash(model, out var passwordHash))
            {
                // False means no password was received for a local account, so the existing
                // password is kept.
                return;
            }

            user.SetPassword(passwordHash);
        }

        /// <summary>
        /// Создание хеша пароля.
        /// </summary>
        /// <param name="model">Модель пользователя.</param>
        /// <param name="passwordHash">Хеш пароля.</param>
        /// <returns>true - пароль можно создать; false - пароль создать невозможно.</returns>
        private static bool TryCreatePasswordHash(UserDto model, out PasswordHash passwordHash)
        {
            // Every other external account gets an empty PasswordHash, which then replaces its
            // stored password.
            if(model.IsExternal)
            {
                passwordHash = new PasswordHash();
                return true;
            }
            // Both null and "" count as no password.
            if (string.IsNullOrEmpty(model.Password))
            {
                passwordHash = new PasswordHash();
                return false;
            }

            //Пришедший пароль всегда в виде текста.
            const PasswordHashAlgorithmType algorithm = PasswordHashAlgorithmType.Polynom1;
            const int iterationsCount = 0;
            // Hash holds the UTF-8 bytes of the received text, tagged Polynom1 with zero
            // iterations and an empty first array, and SetPassword receives that object as is.
            // Example: the password "abc" gives the three bytes 0x61 0x62 0x63.
            passwordHash = new PasswordHash(Array.Empty<byte>(), algorithm, iterationsCount) { Hash = System.Text.Encoding.UTF8.GetBytes(model.Password) };
            return true;
        }
    }
}
