using System;
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Заводская модели объектов системы администрирования.
    /// </summary>
	public interface ISecurityModelFactory : IModelObjectsFactory, IDisposable
    {
        /// <summary>
        /// Создание объекта работника по <see cref="IUserData"/>.
        /// </summary>
		IUser CreateUser(IUserData data);

        /// <summary>
        /// Создание роли пользователя по <see cref="IRoleData"/>.
        /// </summary>
		IRole CreateRole(IRoleData data);

        /// <summary>
        /// Создание подразделения по <see cref="IDepartmentData"/>.
        /// </summary>
		IDepartment CreateDepartment(IDepartmentData data);

        /// <summary>
        /// Создание должности по <see cref="IPositionData"/>.
        /// </summary>
		IPosition CreatePosition(IPositionData data);

        /// <summary>
        /// Создание параметров пользователя по <see cref="IUserOptionsData"/>.
        /// </summary>
        /// <param name="data">Данные об параметрах пользователя</param>
        /// <returns><see cref="IUserOptions"/></returns>
		IUserOptions CreateUserOptions(IUserOptionsData data);

        /// <summary>
        /// Создание разрешения по <see cref="IPermissionData"/>.
        /// </summary>
		IPermission CreatePermission(IPermissionData data);

        /// <summary>
        /// Создание элемента разрешения для роли.
        /// </summary>
		IPermissionItem CreatePermissionItem(IPermission permission, IRole role);

        /// <summary>
        /// Создание управляющий правами системы безопасности.
        /// </summary>
		ISecurityManager CreateSecurityManager(ISecurityModelRegistry registry, IAccessControlManager accessControlManager, IDomainUserExistsChecker domainUserExistsChecker);

        /// <summary>
        /// Создание объекта-настройки для внешней авторизации по <see cref="ExternalAuthorizationData"/>.
        /// </summary>
        IExternalAuthorization CreateExternalAuthorization(ExternalAuthorizationData data);

        /// <summary>
        /// Создание объекта-настройки пользователя для прочего по <see cref="IUserNotificationOptionsData"/>.
        /// </summary>
        IUserNotificationOptions CreateUserNotificationOptions(IUserNotificationOptionsData data);
	}
}
