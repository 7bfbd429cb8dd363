/*
 * Applies unit (department) messages to the security registry, matching units by their external
 * Id. Execute picks one private handler by action type. Each handler reads its DTO and looks the
 * department up with GetDepartmentByExternalId, and it only changes the department when the lookup
 * succeeds, so messages for unknown units mostly do nothing. Handlers that touch the registry log
 * any exception with the unit context and rethrow it, leaving the caller to decide how to treat
 * the failed message. CopyUnitDto carries the payload for copy messages.
 */
namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions
{
    using System;
    using System.Linq;
    using Welletec.Common.Web.DataModels.Synchronization;
    using Welletec.Polynom.Tools.Log;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using ActionType = Welletec.Common.Web.DataModels.ActionType;
    /// <summary>
    /// Выполнение действий по работе с подразделениями.
    /// </summary>
    internal sealed class UnitExternalAuthorizationAction : ExternalAuthorizationAction
    {
        /// <summary>
        /// Инициализирует действие выполнения действия.
        /// </summary>
        /// <param name="actionType">Тип вызываемого действия.</param>
        /// <param name="securityModelRegistry">Регистр объектов безопасности.</param>
        /// <param name="data">Данные для выполнения запроса.</param>
        public UnitExternalAuthorizationAction(
            ActionType actionType, ISecurityModelRegistry securityModelRegistry, string data)
            : base(actionType, securityModelRegistry, data)
        {
        }

        /// <inheritdoc />
        public override void Execute()
        {
            // Action types not listed here fall through, and the message is ignored without any
            // log entry.
            switch (ActionType)
            {
                case ActionType.AddUnit:
                    AddUnit();
                    break;
                case ActionType.DeleteUnit:
                    DeleteUnit();
                    break;
                case ActionType.UpdateUnit:
                    UpdateUnit();
                    break;
                case ActionType.SetUnitAttributes:
                    SetUnitAttributes();
                    break;
                case ActionType.MoveUnit:
                    MoveUnit();
                    break;
                case ActionType.CopyUnit:
                    CopyUnit();
                    break;
            }
        }

        /// <summary>
        ///     Копирует подразделение
        /// </summary>
        private void CopyUnit()
        {
            var model = GetModel<CopyUnitDto>();
            if (model == null)
                return;

            try
            {
                // A missing parent maps to Guid.Empty, and the copy then happens only if the
                // registry resolves that Guid to a department.
                var parentObjId = model.Unit.ParentId ?? Guid.Empty;
                var copiedUnit = SecurityModelRegistry.GetDepartmentByExternalId(model.Id);
                var dept = SecurityModelRegistry.GetDepartmentByExternalId(model.Unit.Id);
                var parent = SecurityModelRegistry.GetDepartmentByExternalId(parentObjId);

                // The copy is created only when the source unit exists, no department already has
                // the new external Id and the parent is found. A repeated copy message therefore
                // finds the existing copy and does nothing.
                if (copiedUnit != null && dept == null && parent != null)
                {
                    dept = SecurityModelRegistry.CreateDepartment(model.Unit.Id, parent, model.Unit.Name);
                    // Assigned after creation so that later lookups by model.Unit.Id find this
                    // department.
                    dept.ExternalId = model.Unit.Id;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Error("Failed to copy unit parent: " + ex.Message);

                throw;
            }
        }

        /// <summary>
        ///     Перемещает подразделение
        /// </summary>
        private void MoveUnit()
        {
            var model = GetModel<UnitDto>();
            if (model == null)
                return;

            try
            {
                // As in CopyUnit, a null ParentId becomes Guid.Empty for the lookup.
                var parentObjId = model.ParentId ?? Guid.Empty;
                var dept = SecurityModelRegistry.GetDepartmentByExternalId(model.Id);
                var parent = SecurityModelRegistry.GetDepartmentByExternalId(parentObjId);

                if (dept != null && parent != null)
                {
                    // CanMoveTo is checked first, so a refused move is logged as a warning instead
                    // of calling MoveTo; nothing is thrown in that case.
                    if (dept.CanMoveTo(parent))
                    {
                        dept.MoveTo(parent);
                    }
                    else
                    {
                        Logger.Current.Warn(
                            $"Не удалось переместить подразделение ({model.Name}) с ID = {dept.Id} в подразделение с ID = {model.ParentId}");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Error("Failed to move unit parent: " + ex.Message);

                throw;
            }
        }

        /// <summary>
        ///     Устанавливает атрибуты подразделения
        /// </summary>
        private void SetUnitAttributes()
        {
        }

        /// <summary>
        ///     Обновляет подразделения
        /// </summary>
        private void UpdateUnit()
        {
            var model = GetModel<UnitDto>();
            if (model == null)
                return;

            try
            {
                var dept = SecurityModelRegistry.GetDepartmentByExternalId(model.Id);
                if (dept != null)
                {
                    // Only the name is synchronized here; changing the parent is handled by
                    // MoveUnit.
                    dept.Name = model.Name;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Error($"Failed to update unit {model.Id}: {ex.Message}");

                throw;
            }
        }

        /// <summary>
        ///     Удаляет подразделения
        /// </summary>
        private void DeleteUnit()
        {
            var model = GetModel<UnitDto>();
            if (model == null)
                return;

            try
            {
                var dept = SecurityModelRegistry.GetDepartmentByExternalId(model.Id);
                // Deleting an unknown unit is a no-op.
                dept?.Delete();
            }
            catch (Exception ex)
            {
                Logger.Current.Error($"Failed to delete unit {model.Id}: {ex.Message}");

                throw;
            }
        }

        /// <summary>
        ///     Добавляет подразделение
        /// </summary>
        private void AddUnit()
        {
            var model = GetModel<UnitDto>();
            if (model == null)
                return;

            try
            {
                IDepartment parentDept = null;
                // A ParentId of null or Guid.Empty means the unit is top level. A parent Id that
                // the registry cannot resolve also leaves parentDept null, so the unit is then
                // matched or created at top level.
                if (model.ParentId != null && model.ParentId != Guid.Empty)
                    parentDept = SecurityModelRegistry.GetDepartmentByExternalId(model.ParentId.Value);

                var department = SecurityModelRegistry.GetDepartmentByExternalId(model.Id);
                // When no department carries this external Id, an existing one with the same name
                // is adopted before a new one is created. Example: parent P already has a child
                // named Sales with no external Id; AddUnit for Sales under P reuses that child and
                // stamps the external Id on it instead of creating a second Sales.
                if (department == null)
                {
                    if (parentDept != null)
                    {
                        department = parentDept.SubDepartments.FirstOrDefault(d => d.Name == model.Name) ??
                                     SecurityModelRegistry.CreateDepartment(parentDept, model.Name);
                    }
                    else
                    {
                        // At top level, only departments with no SuperDepartment and the same name
                        // are candidates for reuse.
                        department =
                            SecurityModelRegistry.AllDepartments.FirstOrDefault(x =>
                                x.Name == model.Name && x.SuperDepartment == null) ??
                            SecurityModelRegistry.CreateDepartment(null, model.Name);
                    }
                }

                // Reached only if the registry hands back null; the message is then logged and
                // dropped without throwing.
                if (department == null)
                {
                    Logger.Current.Error($"Не удалось создать подразделение с внешним идентификатором {model.Id} и именем {model.Name}");
                    return;
                }
                // Applied to found and adopted departments too, so sending AddUnit again also
                // refreshes the name.
                department.Name = model.Name;
                department.ExternalId = model.Id;
            }
            catch (Exception ex)
            {
                Logger.Current.Error($"Failed to add unit {model.Id}: {ex.Message}");

                throw;
            }
        }
    }

    /// <summary>
    /// Копирование подразделения.
    /// </summary>
    /// <param name="Id">Идентификатор копируемого объекта.</param>
    /// <param name="Unit">Копируемый объект.</param>
    internal record CopyUnitDto(
        Guid Id,
        UnitDto Unit);
}
