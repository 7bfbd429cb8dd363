using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Заводская модели объектов системы администрирования.
	/// </summary>
	public interface ISecurityModelRegistry : IModelRegistry
	{
		/// <summary>
		/// Заводская модели объектов системы администрирования.
		/// </summary>
		ISecurityModelFactory ModelObjectsFactory { get; }

		/// <summary>
		/// Модель данных, которая зависит от данной
		/// </summary>
		ICommonModelRegistry CommonModelRegistry { get; }

		/// <summary>
		/// Модель данных уведомлений
		/// </summary>
		INotificationsModelRegistry NotificationsModelRegistry { get; }

		/// <summary>
		/// Модель данных внешней авторизации
		/// </summary>
		IExternalAuthorizationModelRegistry ExternalAuthorizationModelRegistry { get; }

		/// <summary>
		/// Данные об всех существующих на текущий момент пользователях системы.
		/// </summary>
		IModelCollection<IUser> AllUsers { get; }

		/// <summary>
		/// Данные об всех существующих на текущий момент должностях системы.
		/// </summary>
		IModelCollection<IPosition> AllPositions { get; }

		/// <summary>
		/// Данные об всех существующих на текущий момент подразделениях системы.
		/// </summary>
		IModelCollection<IDepartment> AllDepartments { get; }

		/// <summary>
		/// Данные об всех существующих на текущий момент ролях пользователей системы.
		/// </summary>
		IModelCollection<IRole> AllRoles { get; }

		/// <summary>
		/// Данные об всех разрешениях, полученных в результате работы модели.
		/// </summary>
		IModelCollection<IPermission> AllPermissions { get; }

		/// <summary>
		/// Элемент данных, управляющий правами.
		/// </summary>
		ISecurityManager SecurityManager { get; }

		/// <summary>
		/// Данные о роли администраторов системы.
		/// </summary>
		IRole AdministratorsRole { get; }

		/// <summary>
		/// Роль администраторов билетов.
		/// </summary>
		IRole TicketsAdministratorsRole { get; }

		/// <summary>
		/// Роль Эксперты.
		/// </summary>
		IRole ExpertsRole { get; }

		/// <summary>
		/// Роль сотрудников.
		/// </summary>
		IRole UsersRole { get; }

		/// <summary>
		/// Разрешение на возможность добавления новых компонентов библиотеки.
		/// </summary>
		IPermission AddLibraryComponentsPermission { get; }

		/// <summary>
		/// Разрешение на возможность редактирования применяемости конструкторских элементов (с областями видимости).
		/// </summary>
		IPermission EditApplicabilityPermission { get; }

		/// <summary>
		/// Разрешение на возможность администирования вертикальной модели.
		/// </summary>
		IPermission VerticalAdministrationPermission { get; }

		/// <summary>
		/// Право возможность редактирования отчетов с предварительным просмотром.
		/// </summary>
		IPermission VerticalEditreportsPermission { get; }

		/// <summary>
		/// Возможность работы с базой режимов резания и редактирования обслуживаемых режимов резания.
		/// </summary>
		IPermission CuttingModesAdministrationPermission { get; }

		/// <summary>
		/// Возможность администрирования справочника сварки.
		/// </summary>
		IPermission WeldingAdministrationPermission { get; }

		/// <summary>
		/// Возможность администрирования справочников модифицированных норм.
		/// </summary>
		IPermission ModnormAdministrationPermission { get; }

		/// <summary>
		/// Возможность администрирования справочников рабочих норм.
		/// </summary>
		IPermission WorknormAdministrationPermission { get; }

		/// <summary>
		/// Возможность отображения вкладки типоразмеров на закладке Свойств только в режиме «Все».
		/// </summary>
		IPermission UseAllTypesizesTabPermission { get; }

		/// <summary>
		/// Возможность редактирования справочников ограниченных списков.
		/// </summary>
		IPermission EditRestrictiveLists { get; }

		/// <summary>
		/// Разрешение на добавление объекта во все ограниченные списков.
		/// </summary>
		IPermission ObjectInAllRestrictiveLists { get; }

		/// <summary>
		/// Разрешение на использование всех категорий замечаний.
		/// </summary>
		IPermission UseAllTicketsCategory { get; }

		/// <summary>
		/// Разрешение на редактирование перечня объектов, на которые не распространяется действие ограниченных списков.
		/// </summary>
		IPermission ObjectsWithoutRestrictiveLists { get; }

		/// <summary>
		/// Разрешение на открытие вкладки "Компоненты".
		/// </summary>
		IPermission UseConstructorComponentsTab { get; }

		/// <summary>
		/// Данные о сотруднике по его ID.
		/// </summary>
		IUser GetUser(Guid id);

		/// <summary>
		/// Отдает объект сотрудника по <see cref="IUserData"/>.
		/// </summary>
		IUser GetUser(IUserData userData);

		/// <summary>
		/// Возвращает пользователя <see cref="IUser"/> по id из oracle
		/// </summary>
		/// <param name="userId">id пользователя из oracle</param>
		IUser GetUser(int userId);

		/// <summary>
		/// Данные о роли пользователя по его идентификатору.
		/// </summary>
		IRole GetRole(Guid id);

		/// <summary>
		/// Отдает объект роли по <see cref="IRoleData"/>.
		/// </summary>
		IRole GetRole(IRoleData roleData);

		/// <summary>
		/// Данные о подразделении.
		/// </summary>
		IDepartment GetDepartment(Guid id);

		/// <summary>
		/// Отдает объект подразделения по <see cref="IDepartmentData"/>.
		/// </summary>
		IDepartment GetDepartment(IDepartmentData departmentData);

		/// <summary>
		/// Данные о должности по ее идентификатору.
		/// </summary>
		IPosition GetPosition(Guid id);

		/// <summary>
		/// Отдает объект должности по <see cref="IPositionData"/>.
		/// </summary>
		IPosition GetPosition(IPositionData positionData);

		/// <summary>
		/// Данные для описания разрешений.
		/// </summary>
		IPermission GetPermission(Guid id);

		/// <summary>
		/// Отдает объект разрешения по <see cref="IPermissionData"/>.
		/// </summary>
		IPermission GetPermission(IPermissionData data);

		/// <summary>
		/// Отдает объект "Объект, для которого необходимо вести список недавно использованных объектов" по идентификатору.
		/// </summary>
		IAbleToBeRecent GetAbleToBeRecent(Guid id);

		/// <summary>
		/// Отдает объект "Объект, для которого необходимо вести список недавно использованных объектов" по <see cref="IAbleToBeRecentData"/>.
		/// </summary>
		IAbleToBeRecent GetAbleToBeRecent(IAbleToBeRecentData data);

		/// <summary>
		/// Возвращает пользователя системы по его входному имени.
		/// </summary>
		IUser GetUserByLogin(string login);

		/// <summary>
		/// Получение субъекта доступа по guid
		/// </summary>
		ISecurityAccessSubject GetSecuritySubject(Guid id);

		/// <summary>
		/// Получение субъекта доступа по строковому представлению userid
		/// </summary>
		ISecurityAccessSubject GetSecuritySubject(string id);

		/// <summary>
		/// Получить должность по коду.
		/// </summary>
		IPosition GetPositionByCode(string code);

		/// <summary>
		/// Создает новый объект сотрудника без пароля. Идентификатор создаваемого объекта совпадает с идентификатором, который был создан Oracle в таблице наследников <see cref="IUserData" />.
		/// Прежде чем использовать этот объект нужно вызвать метод <see cref="IUser.Save()" />.
		/// </summary>
		/// <param name="login">Логин</param>
		IUser CreateUser(string login);

		/// <summary>
		/// Создает новый объект сотрудника без пароля. Прежде чем использовать этот объект нужно вызвать метод <see cref="IUser.Save()" />.
		/// </summary>
		/// <param name="login">Логин</param>
		IUser CreateUser(Guid userId, string login);

		/// <summary>
		/// Создает объект сотрудника с паролем. Прежде чем использовать этот объект нужно вызвать метод <see cref="IUser.Save()" />
		/// или Set/HashValueEx.
		/// </summary>
		IUser CreateUser(string login, PasswordHash passwordHash);

		/// <summary>
		/// Создает объект сотрудника с паролем. Прежде чем использовать этот объект нужно вызвать метод <see cref="IUser.Save()" /> или Set/HashValueEx.
		/// </summary>
		IUser CreateUser(Guid userId, string login, PasswordHash passwordHash);

		/// <summary>
		/// Creates a position inside the given department. The identifier is not passed in, so it
		/// is assigned at creation.
		/// </summary>
		IPosition CreatePosition(IDepartment department, string name);

		/// <summary>
		/// Overload that takes an explicit identifier instead of having one assigned.
		/// </summary>
		IPosition CreatePosition(Guid id, IDepartment department, string name);

		/// <summary>
		/// Creates a permission with an explicit identifier, a display name and a code. Positions
		/// have GetPositionByCode for lookup by code, but no such lookup is declared for
		/// permissions here.
		/// </summary>
		IPermission CreatePermission(Guid id, string name, string code);

		/// <summary>
		/// Overload without an identifier, so the identifier is assigned at creation.
		/// </summary>
		IPermission CreatePermission(string name, string code);

		/// <summary>
		/// Creates a department with an explicit identifier under superDepartment. On IDepartment,
		/// a department with no super-department is the top of the hierarchy.
		/// </summary>
		IDepartment CreateDepartment(Guid id, IDepartment superDepartment, string name);

		/// <summary>
		/// Создает новое подразделение. Идентификатор создаваемого объекта совпадает с идентификатором, который был создан Oracle в таблице наследников <see cref="ISecurityElementData"/>.
		/// </summary>
		IDepartment CreateDepartment(IDepartment superDepartment, string name);

		/// <summary>
		/// Creates a role with an explicit identifier. IRole declares CompleteCreate as the step
		/// used when an object is created.
		/// </summary>
		IRole CreateRole(Guid id, string name);

		/// <summary>
		/// Возможно создает новую роль пользователя. Идентификатор создаваемого объекта совпадает с идентификатором, который был создан Oracle в таблице наследников <see cref="IRoleData"/>.
		/// </summary>
		IRole CreateRole(string name);

		/// <summary>
		/// Создает набор параметров пользователя. Прежде чем использовать этот объект нужно вызвать метод <see cref="IUserOptions.Save()" />.
		/// </summary>
		IUserOptions CreateUserOptions();

		/// <summary>
		/// Данные о всех пользователях, которые могут задавать дополнительные атрибуты безопасности.
		/// </summary>
		IEnumerable<IUser> GetAllPersistentAdmins();

		/// <summary>
		/// Создает объект каталога избранного для пользователя. Прежде чем использовать этот объект нужно вызвать метод <see cref="IFavoritesCatalogFromSecurity.Save()" />.
		/// </summary>
		IFavoritesCatalogFromSecurity CreateFavoritesCatalog(IUserOptions userOptions);

		/// <summary>
		/// Импортирует объект сотрудника из входной базы. 
		/// </summary>
		IUser ImportFromDb(string login, Guid? id);

		/// <summary>
		/// Makes the given run-time class permanent in this model.
		/// </summary>
		void MakePermanent(IRunTimeClass runTimeClass);

		/// <summary>
		/// Deploys the security model. IExternalAuthorizationModelRegistry declares its own Deploy
		/// for its system-area objects.
		/// </summary>
		void Deploy();

		/// <summary>
		/// Возвращает всех "объектов, ожидающих события создания роли в системе".
		/// </summary>
		IList<IAwaiterOfRoleCreationEvent> GetAllAwaiterOfRoleCreationEvent();

		/// <summary>
		/// Возвращает объекты сотрудников, уже созданных относительно данной модели данных.
		/// ВНИМАНИЕ: Нужно использовать с осторожностью: когда данной модели создаются пользователи, -
		/// метод возвращает только те пользователи, которые были созданы ранее относительно данной модели данных.
		/// Пример 1:
		/// Есть ранее созданные пользоввател, и есть создаваемые сейчас. При этом, модель данной области видимости
		/// не запрашивала напрямую у oracle объекты пользователей, тогда данный метод вернет коллекцию объектов
		/// только ранее созданных пользователей.
		/// </summary>
		IEnumerable<IUser> GetCreatedUsers(Func<IUserData, bool> filterFunc);

		/// <summary>
		/// Finds a user by the identifier assigned outside the security system
		/// (IAbleToHaveExternalId.ExternalId), not by the internal Guid used by GetUser.
		/// </summary>
		IUser GetUserByExternalId(Guid externalId);

		/// <summary>
		/// Finds a role by its external identifier. GetRole(Guid) looks up the internal identifier
		/// instead.
		/// </summary>
		IRole GetRoleByExternalId(Guid externalId);

		/// <summary>
		/// Finds a department by its external identifier. GetDepartment(Guid) looks up the internal
		/// identifier instead.
		/// </summary>
		IDepartment GetDepartmentByExternalId(Guid externalId);

		/// <summary>
		/// Finds a position by its external identifier. GetPosition(Guid) looks up the internal
		/// identifier instead.
		/// </summary>
		IPosition GetPositionByExternalId(Guid externalId);
		
		/// <summary>
		/// В случае существования пользователя с переданным логином кидает исключение.
		/// </summary>
		void CheckUserIsNotExists(string login);

		/// <summary>
		/// Создает новый объект <see cref="IUserNotificationOptions"/>
		/// </summary>
		IUserNotificationOptions CreateUserNotificationOptions();

		/// <summary>
		/// Создает новый объект всплывающего сообщения <see cref="IToastMessage"/>
		/// </summary>
		/// <param name="message">Всплывающее сообщение интернт клиента</param>
		/// <param name="userToGetMessage">Получатель всплвающего сообщения</param>
		/// <param name="publisher">Менеджер всплывающих сообщений</param>
		IToastMessage CreateToastMessage(NotificationMessage message, IUser userToGetMessage, IToastMessagesPublisher publisher);

		/// <summary>
		/// Возвращает дополнительные данные о "Редактирование перечня объектов, на которые не распространяется действие ограниченных списков"
		/// для параметров пользователя из коллекции.
		/// </summary>
		IAdditionalUserOptions GetRestrictedListUserOptions(IModelCollection<IAdditionalUserOptions> additionalUserOptions);

		/// <summary>
		/// Возвращает дополнительные данные о замечаниях
		/// для параметров пользователя из коллекции.
		/// </summary>
		IAdditionalUserOptions GetTicketUserOptions(IModelCollection<IAdditionalUserOptions> additionalUserOptions);

		/// <summary>
		/// Возвращает дополнительные данные о "Настройка планирования задач"
		/// для параметров пользователя из коллекции.
		/// </summary>
		IAdditionalUserOptions GetUserNotificationOptions(IModelCollection<IAdditionalUserOptions> additionalUserOptions);
	}
}
