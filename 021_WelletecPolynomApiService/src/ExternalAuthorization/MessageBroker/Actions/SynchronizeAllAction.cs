/*
 * Replays a full organization snapshot into the security registry by turning each of its parts
 * into the same single-object actions that separate messages would trigger. Users, roles, units
 * and posts are added first: each item is serialized back to JSON and the matching action runs on
 * it synchronously. While doing so, user-to-role, post-to-role and user-to-post references are
 * collected in three dictionaries keyed by the owner's Id. Only after every object pass do the
 * link passes run, so each link message refers to objects whose Add actions have already executed.
 * An exception from any nested action stops the whole sync and leaves the earlier steps applied.
 */
using System;
using System.Collections.Generic;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions
{
    /// <summary>
    /// Действие по синхронизации учетных записей
    /// </summary>
    internal sealed class SynchronizeAllAction : ExternalAuthorizationAction
    {
        /// <summary>
        /// Инициализирует действие выполнения действия.
        /// </summary>
        /// <param name="actionType">Тип вызываемого действия.</param>
        /// <param name="securityModelRegistry">Регистр объектов безопасности.</param>
        /// <param name="data">Данные для выполнения запроса.</param>
        public SynchronizeAllAction(
            ActionType actionType, ISecurityModelRegistry securityModelRegistry, string data)
            : base(actionType, securityModelRegistry, data)
        {
        }

        /// <inheritdoc />
        public override void Execute()
        {
            //Получение полной информации об организации
            var organization = GetModel<OrganizationDto>();
            // An unreadable or empty payload ends the sync before anything is logged or changed.
            if (organization == null)
                return;

            Logger.Current.Info(InfoStrings.ExternalAuthorizationExportAllStart);

            // Keyed by the owning object's Id; a duplicate Id in the snapshot makes Add throw and
            // stops the sync at that point.
            var roles = new Dictionary<Guid, List<string>>();
            var positions = new Dictionary<Guid, List<string>>();
            var users = new Dictionary<Guid, List<string>>();

            // Each collection is optional; a null one is skipped together with its completion log
            // entry.
            if (organization.Users != null)
            {
                foreach (var user in organization.Users)
                {
                    new UserExternalAuthorizationAction(ActionType.AddUser, SecurityModelRegistry,
                        GetJsonStringFromModel(user)).Execute();
                    // Each user feeds two maps: its role Ids go to roles, and its post Ids go to
                    // the map named users, which drives the user-to-post links.
                    roles.Add(user.Id, user.Roles);
                    users.Add(user.Id, user.Posts);
                }

                Logger.Current.Info(InfoStrings.ExternalAuthorizationExportAllUsersComplited);
            }

            if (organization.Roles != null)
            {
                foreach (var role in organization.Roles)
                {
                    new RoleExternalAuthorizationAction(ActionType.AddRole, SecurityModelRegistry,
                        GetJsonStringFromModel(role)).Execute();
                }

                Logger.Current.Info(InfoStrings.ExternalAuthorizationExportAllRolesComplited);
            }

            if (organization.Units != null)
            {
                foreach (var unit in organization.Units)
                {
                    new UnitExternalAuthorizationAction(ActionType.AddUnit, SecurityModelRegistry,
                        GetJsonStringFromModel(unit)).Execute();
                }

                Logger.Current.Info(InfoStrings.ExternalAuthorizationExportAllDepartmentsComplited);
            }

            if (organization.Posts != null)
            {
                foreach (var position in organization.Posts)
                {
                    new PostExternalAuthorizationAction(ActionType.AddUnitPost, SecurityModelRegistry,
                        GetJsonStringFromModel(position)).Execute();
                    positions.Add(position.Id, position.Roles);
                }

                Logger.Current.Info(InfoStrings.ExternalAuthorizationExportAllPositionsComplited);
            }

            foreach (var pair in roles)
            {
                var (utmId, values) = pair;
                // One DTO is reused for all of a user's roles; it is serialized inside the loop
                // before the next RoleId overwrites it, so each message carries its own role.
                var model = new RoleUserDto(Guid.Empty, utmId);
                foreach (var value in values)
                {
                    // Each stored value is a Guid in text form; Guid.Parse throws on any other
                    // text, which stops the sync.
                    model.RoleId = Guid.Parse(value);
                    new RoleExternalAuthorizationAction(ActionType.LinkUserWithRole, SecurityModelRegistry,
                        GetJsonStringFromModel(model)).Execute();
                }
            }

            foreach (var pair in positions)
            {
                var (utmId, values) = pair;
                var model = new PostRoleDto(utmId, Guid.Empty);
                foreach (var value in values)
                {
                    model.RoleId = Guid.Parse(value);
                    // Post-to-role links go through the role action, not the post action.
                    new RoleExternalAuthorizationAction(ActionType.LinkPostWithRole,
                        SecurityModelRegistry,
                        GetJsonStringFromModel(model)).Execute();
                }
            }

            foreach (var pair in users)
            {
                var (utmId, values) = pair;
                // Same reuse pattern: PostId is set for each value and serialized straight away.
                var model = new UserWithPost(Guid.Empty, utmId);
                foreach (var value in values)
                {
                    model.PostId = Guid.Parse(value);
                    new PostExternalAuthorizationAction(ActionType.LinkUserWithPost,
                        SecurityModelRegistry,
                        GetJsonStringFromModel(model)).Execute();
                }
            }

            Logger.Current.Info(InfoStrings.ExternalAuthorizationExportAllEnd);
        }
    }
}
