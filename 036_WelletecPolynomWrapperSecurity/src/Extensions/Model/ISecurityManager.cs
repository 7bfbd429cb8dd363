using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Элемент данных системы управления доступом к объектам.
    /// </summary>
    public interface ISecurityManager : ISubscriber, IStoreable, IIdentificable, IDepartmentOwner, IPublisher
    {
        /// <summary>
        /// Пользователь, от имени которого осуществляется работа с данными.
        /// </summary>
        IUser CurrentUser { get; }

		/// <summary>
		/// Данные об всех существующих на текущий момент пользователях системы безопасности.
		/// </summary>
		IModelCollection<IUser> AllUsers { get; }

		/// <summary>
		/// Данные об всех ролях пользователей.
		/// </summary>
		IModelCollection<IRole> AllRoles { get; }

		/// <summary>
		/// Данные об всех существующих на текущий момент должностях системы безопасности.
		/// </summary>
		IModelCollection<IPosition> AllPositions { get; }

		/// <summary>
		/// Данные об всех существующих на текущий момент подразделениях системы безопасности.
		/// </summary>
		IModelCollection<IDepartment> AllDepartments { get; }

		/// <summary>
		/// Данные об всех разрешениях, полученных в результате работы модели.
		/// </summary>
		IModelCollection<IPermission> AllPermissions { get; }

		/// <summary>
		/// Текущая роль.
		/// </summary>
		IRole SelectedRole { get; set; }

		/// <summary>
		/// Может ли залогиненный пользователь вносить изменения в глобальную структуру системы безопасности:
		/// пользователей, роли, должности, подразделения, права ролей.
		/// </summary>
		bool CurrentUserCanEditGlobalStructure { get; }

        /// <summary>
        /// Объект конфигурации внешней авторизации.
        /// </summary>
        IExternalAuthorization ExternalAuthorization { get; }

        /// <summary>
        /// Осуществляет вход от имени пользователя по логину и PasswordHash-у.
        /// </summary>
		void Login(string login, PasswordHash hash);

		/// <summary>
		/// Осуществляет вход от имени пользователя по логину.
		/// </summary>
		void Login(string login);

        /// <summary>
        /// Осуществляет вход от имени пользователя по токену доступа.
        /// </summary>
        void LoginFromExternalAuthorization(string accessToken);

        /// <summary>
        /// Да, если можно залогиниться анонимно.
        /// </summary>
        bool CanLoginAnonymous();

		/// <summary>
		/// Осуществляет вход от имени анонимного пользователя.
		/// </summary>
		void LoginAnonymous();

		/// <summary>
		/// Возвращает пользователя системы по его входному имени.
		/// </summary>
        IUser GetUserByLogin(string login);

		/// <summary>
		/// Получение хэша пользователя.
		/// </summary>
        PasswordHash GetPasswordHashInfo(string login);

		/// <summary>
		/// Устанавливает объект системы управления доступом к метаданным.
		/// </summary>
		void SetMetadataSecurity(IMetadataSecurity metadataSecurity);

        /// <summary>
        /// Получает объект по внешнему GUID из переданной коллекции объектов.
        /// </summary>
        T GetByExternalId<T>(Guid externalId, IEnumerable<T> all) where T : IAbleToHaveExternalId;

        /// <summary>
        /// Флаг совпадения логина (регистронезависимая проверка).
        /// </summary>
        /// <param name="loginL">Логин слева.</param>
        /// <param name="loginR">Логин справа.</param>
        bool LoginsAreEqual(string loginL, string loginR);
    }
}
