/*
 * Applies role-related synchronization messages to the security model. Execute dispatches on
 * ActionType to a handler, which reads the payload through GetModel, resolves roles, users and
 * positions by external Guid via SecurityModelRegistry, and acts only when every object it needs
 * is found. Null payloads and unknown ids end a handler without logging, while exceptions are
 * logged with the role name or link ids and rethrown. RoleUserDto and PostRoleDto carry the
 * membership messages, and role add, update and delete use the shared RoleDto.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System;
using System.Linq;
using RoleDto = Welletec.Common.Web.DataModels.Synchronization.RoleDto;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions
{
    /// <summary>
    /// Действие по добавлению или изменению данных о роли
    /// </summary>
    internal sealed class RoleExternalAuthorizationAction : ExternalAuthorizationAction
    {
        /// <summary>
        /// Создает новый экземпляр класса
        /// </summary>
        /// <param name="actionType">Тип действия</param>
        /// <param name="securityModelRegistry">Реестр</param>
        /// <param name="data">Строка с данными по роли</param>
        public RoleExternalAuthorizationAction(
            ActionType actionType,
            ISecurityModelRegistry securityModelRegistry,
            string data)
            : base(actionType, securityModelRegistry, data)
        {
        }

        /// <summary>
        /// Выполняет действие по синхронизации данных о роли
        /// </summary>
        public override void Execute()
        {
            // Action types not listed here, including the position actions, fall through the
            // switch with no effect.
            switch (ActionType)
            {
                case ActionType.AddRole:
                    AddRole();
                    break;
                case ActionType.DeleteRole:
                    DeleteRole();
                    break;
                case ActionType.UpdateRole:
                    UpdateRole();
                    break;
                case ActionType.SetRoleAttributes:
                    SetRoleAttributes();
                    break;
                case ActionType.LinkUserWithRole:
                    LinkUserWithRole();
                    break;
                case ActionType.UnlinkUserWithRole:
                    UnlinkUserWithRole();
                    break;
                case ActionType.LinkPostWithRole:
                    LinkPostWithRole();
                    break;
                case ActionType.UnlinkPostWithRole:
                    UnlinkPostWithRole();
                    break;
            }
        }

        /// <summary>
        /// Устанавливает атрибуты для роли
        /// </summary>
        private void SetRoleAttributes()
        {
        }

        /// <summary>
        /// Обновляет информацию о роли
        /// </summary>
        private void UpdateRole()
        {
            var message = GetModel<RoleDto>();
            if (message is null)
            {
                return;
            }

            try
            {
                // Only the role name is updated; an unknown external Id leaves the model unchanged
                // and logs nothing.
                var role = SecurityModelRegistry.GetRoleByExternalId(message.Id);
                if (role != null)
                {
                    role.Name = message.Name;
                }
            }
            catch (Exception e)
            {
                // The error identifies the role by the name from the payload, not by its external
                // Id.
                Logger.Current.Error($"Failed to update role {message.Name}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Удаляет информацию о роли
        /// </summary>
        private void DeleteRole()
        {
            var message = GetModel<RoleDto>();
            if (message is null)
            {
                return;
            }

            try
            {
                var role = SecurityModelRegistry.GetRoleByExternalId(message.Id);
                // The null-conditional call makes deleting an unknown role a no-op instead of an
                // error.
                role?.Delete();
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to delete role {message.Name}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Добавляет информацию о роли
        /// </summary>
        private void AddRole()
        {
            var model = GetModel<RoleDto>();
            if (model is null)
            {
                return;
            }

            try
            {
                // Resolution order is external Id, then any role with the same name in AllRoles,
                // then a new role. Unlike positions, the name match is global rather than per
                // department, so a payload whose Id is not found but whose name matches an
                // existing role takes that role over and replaces its ExternalId.
                var role = SecurityModelRegistry.GetRoleByExternalId(model.Id) ??
                           SecurityModelRegistry.AllRoles.FirstOrDefault(r => r.Name == model.Name) ??
                           SecurityModelRegistry.CreateRole(model.Name);
                // Name and ExternalId are assigned in all three cases, so repeated AddRole
                // messages for the same Id act as updates.
                role.Name = model.Name;
                role.ExternalId = model.Id;

            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to add role {model.Name}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Делает указанного пользователя членом указанной роли
        /// </summary>
        private void LinkUserWithRole()
        {
            var message = GetModel<RoleUserDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                // Membership changes only when both the role and the user resolve; otherwise the
                // message is dropped with no log entry.
                var role = SecurityModelRegistry.GetRoleByExternalId(message.RoleId);
                var user = SecurityModelRegistry.GetUserByExternalId(message.UserId);
                if (role != null && user != null)
                {
                    role.AddUser(user);
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to link user {message.UserId} with role {message.RoleId}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Делает указанного пользователя не членом указанной роли
        /// </summary>
        private void UnlinkUserWithRole()
        {
            var message = GetModel<RoleUserDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                var role = SecurityModelRegistry.GetRoleByExternalId(message.RoleId);
                var user = SecurityModelRegistry.GetUserByExternalId(message.UserId);
                if (role != null && user != null)
                {
                    // RemoveUser is called on the role, mirroring AddUser in LinkUserWithRole.
                    role.RemoveUser(user);
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to unlink user {message.UserId} from role {message.RoleId}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Делает указанную должность членом указанной роли
        /// </summary>
        private void LinkPostWithRole()
        {
            var message = GetModel<PostRoleDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                var role = SecurityModelRegistry.GetRoleByExternalId(message.RoleId);
                var post = SecurityModelRegistry.GetPositionByExternalId(message.PostId);
                // The link is applied from the position side with AddRole, and only when both the
                // role and the position resolve.
                if (role != null && post != null)
                {
                    post.AddRole(role);
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to link post {message.PostId} with role {message.RoleId}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Делает указанную должность не членом указанной роли
        /// </summary>
        private void UnlinkPostWithRole()
        {
            var message = GetModel<PostRoleDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                var role = SecurityModelRegistry.GetRoleByExternalId(message.RoleId);
                var post = SecurityModelRegistry.GetPositionByExternalId(message.PostId);
                if (role != null && post != null)
                {
                    // Removal also goes through the position, so position-to-role changes in both
                    // directions are made on the position object.
                    post.RemoveRole(role);
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to unlink post {message.PostId} from role {message.RoleId}: {e.Message}");
                throw;
            }
        }
    }

    /// <summary>
    /// Данные по вхождению пользователя в роль
    /// </summary>
    /// <param name="RoleId">Идентификатор роли</param>
    /// <param name="UserId">Идентификатор пользователя</param>
    internal record RoleUserDto(Guid RoleId, Guid UserId)
    {
        /// <summary>
        /// Both ids are external Guids that the handlers resolve with GetRoleByExternalId and
        /// GetUserByExternalId.
        /// </summary>
        public Guid UserId { get; init; } = UserId;
        public Guid RoleId { get; set; } = RoleId;
    }

    /// <summary>
    /// Данные по вхождению должности в роль
    /// </summary>
    /// <param name="PostId">Идентификатор должности</param>
    /// <param name="RoleId">Идентификатор роли</param>
    internal record PostRoleDto(Guid PostId, Guid RoleId)
    {
        /// <summary>
        /// Both ids are external Guids that the handlers resolve with GetPositionByExternalId and
        /// GetRoleByExternalId.
        /// </summary>
        public Guid PostId { get; init; } = PostId;
        public Guid RoleId { get; set; } = RoleId;
    }
}
