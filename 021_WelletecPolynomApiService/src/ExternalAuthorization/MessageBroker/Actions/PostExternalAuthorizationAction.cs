/*
 * Applies position-related synchronization messages from the message broker to the security model.
 * Execute picks a handler by ActionType, and each handler turns the payload into a DTO with
 * GetModel, looks up positions, departments and users by external Guid through
 * SecurityModelRegistry, and changes the model only when the objects it needs are found. A null
 * payload ends a handler quietly, and most missing objects are skipped without any log entry.
 * Exceptions are logged with the action's ids and rethrown so the caller still sees the failure.
 * UserWithPost and CopyPostDto are the payload shapes for the link and copy messages.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System;
using System.Linq;
using PostDto = Welletec.Common.Web.DataModels.Synchronization.PostDto;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions
{
    /// <summary>
    /// Действие по добавлению или изменению данных о должности
    /// </summary>
    internal sealed class PostExternalAuthorizationAction : ExternalAuthorizationAction
    {
        /// <summary>
        /// Создает новый экземпляр класса
        /// </summary>
        /// <param name="actionType">Тип действия</param>
        /// <param name="securityModelRegistry">Реестр</param>
        /// <param name="data">Строка с данными по должности</param>
        public PostExternalAuthorizationAction(
            ActionType actionType,
            ISecurityModelRegistry securityModelRegistry,
            string data)
            : base(actionType, securityModelRegistry, data)
        {
        }

        /// <summary>
        /// Routes to one handler per ActionType value; a value not listed here, such as a role
        /// action, falls through the switch and the message has no effect and leaves no log entry.
        /// </summary>
        public override void Execute()
        {
            switch (ActionType)
            {
                case ActionType.AddUnitPost:
                    AddUnitPost();
                    break;
                case ActionType.DeleteUnitPost:
                    DeleteUnitPost();
                    break;
                case ActionType.UpdateUnitPost:
                    UpdateUnitPost();
                    break;
                case ActionType.SetPostAttributes:
                    SetPostAttributes();
                    break;
                case ActionType.UpdateUserPrimaryPost:
                    UpdateUserPrimaryPost();
                    break;
                case ActionType.LinkUserWithPost:
                    LinkUserWithPost();
                    break;
                case ActionType.UnlinkUserWithPost:
                    UnlinkUserWithPost();
                    break;
                case ActionType.LinkPostWithDeputyPost:
                    LinkPostWithDeputyPost();
                    break;
                case ActionType.UnlinkPostWithDeputyPost:
                    UnlinkPostWithDeputyPost();
                    break;
                case ActionType.MoveUnitPost:
                    MoveUnitPost();
                    break;
                case ActionType.CopyUnitPost:
                    CopyUnitPost();
                    break;
            }
        }


        /// <summary>
        /// Копирует пост.
        /// </summary>
        private void CopyUnitPost()
        {
            // GetModel parses the message data into the requested DTO; a null result means there
            // is nothing to apply, so the handler returns without logging.
            var message = GetModel<CopyPostDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                // The source position is only checked for existence; the new position is built
                // from message.Post, so its name and department come from the payload rather than
                // from the source.
                var post = SecurityModelRegistry.GetPositionByExternalId(message.Id);//copyFrom
                var department = SecurityModelRegistry.GetDepartmentByExternalId(message.Post.UnitId);
                // If either the source position or the target department is unknown, nothing is
                // created and nothing is logged.
                if (post != null && department != null)
                {
                    // CreatePosition also receives the payload Id, and ExternalId is then set to
                    // that same Id so later messages can find the copy through
                    // GetPositionByExternalId.
                    var newPost = SecurityModelRegistry.CreatePosition(message.Post.Id, department, message.Post.Name);
                    newPost.ExternalId = message.Post.Id;
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to copy position: {e.Message}");
                // A bare throw keeps the original stack trace after logging, so the code that runs
                // the action still learns it failed.
                throw;
            }
        }

        /// <summary>
        /// Перемещает пост в другое подразделение
        /// </summary>
        private void MoveUnitPost()
        {
            var message = GetModel<PostDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                var post = SecurityModelRegistry.GetPositionByExternalId(message.Id);
                var newDepartment = SecurityModelRegistry.GetDepartmentByExternalId(message.UnitId);

                if (post != null && newDepartment != null)
                {
                    // A move that CanMoveTo rejects is only logged as a warning and the handler
                    // returns normally, so the message counts as handled.
                    if (post.CanMoveTo(newDepartment))
                    {
                        post.MoveTo(newDepartment);
                    }
                    else
                    {
                        // The warning pairs the position's internal Id with the department's
                        // external UnitId taken from the message.
                        Logger.Current.Warn(
                            $"Не удалось переместить должность ({message.Name}) с ID = {post.Id} в подразделение с ID = {message.UnitId}");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to move position: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Разобщает должность и её заместительскую должность
        /// </summary>
        private void UnlinkPostWithDeputyPost()
        {
        }

        /// <summary>
        /// Связывает должность с её заместительской должностью
        /// </summary>
        private void LinkPostWithDeputyPost()
        {
        }

        /// <summary>
        /// Разобщает пользователя и должность
        /// </summary>
        private void UnlinkUserWithPost()
        {
            var message = GetModel<UserWithPost>();
            if (message is null)
            {
                return;
            }
            try
            {
                var user = SecurityModelRegistry.GetUserByExternalId(message.UserId);
                var post = SecurityModelRegistry.GetPositionByExternalId(message.PostId);

                // Unlinking is skipped with no log entry when either the user or the position is
                // unknown by external Id.
                if (user != null && post != null)
                {
                    post.RemoveUser(user);
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to unlink user {message.UserId} from post {message.PostId}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Связывает пользователя и должность
        /// </summary>
        private void LinkUserWithPost()
        {
            var message = GetModel<UserWithPost>();
            if (message is null)
            {
                return;
            }
            try
            {
                var user = SecurityModelRegistry.GetUserByExternalId(message.UserId);
                var post = SecurityModelRegistry.GetPositionByExternalId(message.PostId);

                // Linking needs both ends to resolve; otherwise the message is dropped with no log
                // entry.
                if (user != null && post != null)
                {
                    post.AddUser(user);
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to link user {message.UserId} with post {message.PostId}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Получение должности, которая указывается по умолчанию (первая должность).
        /// </summary>
        private void UpdateUserPrimaryPost()
        {
        }

        /// <summary>
        /// Установка атрибутов для должности
        /// </summary>
        private void SetPostAttributes()
        {
        }

        /// <summary>
        /// Обновляет информацию о должности в подразделении
        /// </summary>
        private void UpdateUnitPost()
        {
            var message = GetModel<PostDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                var post = SecurityModelRegistry.GetPositionByExternalId(message.Id);
                // Only the name is synchronized here; the payload's UnitId is not read, and
                // department changes go through MoveUnitPost.
                if (post != null)
                {
                    post.Name = message.Name;
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to update post {message.Id}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Удаляет информацию о должности из подразделения
        /// </summary>
        private void DeleteUnitPost()
        {
            var message = GetModel<PostDto>();
            if (message is null)
            {
                return;
            }
            try
            {
                var post = SecurityModelRegistry.GetPositionByExternalId(message.Id);
                // An unknown external Id makes this a no-op, so a repeated delete message does not
                // raise an error.
                post?.Delete();
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to delete post {message.Id}: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Добавляет информацию о должности в подразделение
        /// </summary>
        private void AddUnitPost()
        {
            var model = GetModel<PostDto>();
            if (model is null)
            {
                return;
            }
            try
            {
                // The department has to be found first because it scopes the name lookup and owns
                // any newly created position; without it the message is dropped with a warning.
                var department = SecurityModelRegistry.GetDepartmentByExternalId(model.UnitId);
                if (department is null)
                {
                    Logger.Current.Warn($"Отсутствует подразделение с внешним идентификатором {model.UnitId}");
                    return;
                }
                // Lookup order is by external Id, then by a position of the same name in this
                // department, then a new position. Example: a payload with Id A and Name
                // "Engineer", where no position carries A but the department already has an
                // "Engineer", reuses that position and stamps A on it instead of creating a
                // duplicate.
                var position = SecurityModelRegistry.GetPositionByExternalId(model.Id) ??
                               department.Positions.FirstOrDefault(r => r.Name == model.Name) ??
                               SecurityModelRegistry.CreatePosition(department, model.Name);

                // Name and ExternalId are assigned in all three cases, so a repeated AddUnitPost
                // message acts as an update of the same position.
                position.Name = model.Name;
                position.ExternalId = model.Id;
            }
            catch (Exception e)
            {
                Logger.Current.Error($"Failed to add post {model.Id}: {e.Message}");
                throw;
            }
        }
    }

    /// <summary>
    /// Payload for LinkUserWithPost and UnlinkUserWithPost; both Guids are external ids resolved
    /// through the registry.
    /// </summary>
    internal record UserWithPost(Guid PostId, Guid UserId)
    {
        public Guid UserId { get; init; } = UserId;
        public Guid PostId { get; set; } = PostId;
    }


    /// <summary>
    /// Payload for CopyUnitPost: Id is the external id of the source position, while Post carries
    /// the new position's external Id, name and department UnitId.
    /// </summary>
    internal record CopyPostDto(Guid Id, PostDto Post)
    {
        public Guid Id { get; init; } = Id;
        public PostDto Post { get; init; } = Post;
    }
}
