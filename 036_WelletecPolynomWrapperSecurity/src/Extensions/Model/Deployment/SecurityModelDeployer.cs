using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Deployment
{
    /// <summary>
    /// Installs the security model's built-in objects into a new storage: the four roles and the
    /// permissions, under the fixed ids the registry finds them by.
    /// </summary>
    public static class SecurityModelDeployer
    {
        public static RolesContainer Roles { get; } = new RolesContainer();

        public static PermissionContainer Permissions { get; } = new PermissionContainer();

        public static UsersContainer Users { get; } = new UsersContainer();

        public static void Deploy(ISecurityModelRegistry registry, IAccessControlManager accessControlManager)
        {
            // Rights are not calculated while the built-in objects are created.
            accessControlManager.BeginAdministrationSession();
            try
            {
                registry.CreateRole(Roles.AdministratorsId, "Администраторы");
                registry.CreateRole(Roles.TicketsAdministratorsId, "Ответственные за замечания");
                registry.CreateRole(Roles.ExpertsId, "Эксперты");
                registry.CreateRole(Roles.UsersId, "Пользователи");

                registry.CreatePermission(Permissions.EditRestrictedLists, "Редактирование ограничительных перечней", nameof(Permissions.EditRestrictedLists));
                registry.CreatePermission(Permissions.ObjectInAllRestrictedLists, "Объекты во всех ограничительных перечнях", nameof(Permissions.ObjectInAllRestrictedLists));
                registry.CreatePermission(Permissions.EditApplicabilityId, "Редактирование применяемости", nameof(Permissions.EditApplicabilityId));
                registry.CreatePermission(Permissions.AddLibraryComponentsId, "Добавление библиотечных компонентов", nameof(Permissions.AddLibraryComponentsId));
                registry.CreatePermission(Permissions.UseAllTicketsCategory, "Все категории замечаний", nameof(Permissions.UseAllTicketsCategory));
                registry.CreatePermission(Permissions.VerticalAdministrationId, "Администрирование Вертикали", nameof(Permissions.VerticalAdministrationId));
                registry.CreatePermission(Permissions.VerticalEditreportsId, "Редактирование отчётов Вертикали", nameof(Permissions.VerticalEditreportsId));
                registry.CreatePermission(Permissions.ObjectsWithoutRestrictiveLists, "Объекты без ограничительных перечней", nameof(Permissions.ObjectsWithoutRestrictiveLists));
                registry.CreatePermission(Permissions.CuttingModesAdministrationId, "Администрирование режимов резания", nameof(Permissions.CuttingModesAdministrationId));
                registry.CreatePermission(Permissions.WeldingAdministrationId, "Администрирование сварки", nameof(Permissions.WeldingAdministrationId));
                registry.CreatePermission(Permissions.ModnormAdministrationId, "Администрирование материальных норм", nameof(Permissions.ModnormAdministrationId));
                registry.CreatePermission(Permissions.WorknormAdministrationId, "Администрирование трудовых норм", nameof(Permissions.WorknormAdministrationId));
                registry.CreatePermission(Permissions.UseConstructorComponentsTab, "Вкладка компонентов конструктора", nameof(Permissions.UseConstructorComponentsTab));
                registry.CreatePermission(Permissions.UseAllTypesizesTabId, "Вкладка всех типоразмеров", nameof(Permissions.UseAllTypesizesTabId));
            }
            finally
            {
                accessControlManager.EndAdministrationSession();
            }
        }
    }
}
