
namespace Welletec.Polynom.Api.Objects
{
	using System;
	using System.Collections.Generic;

	using Welletec.Polynom.Api.Collections;
	using Welletec.Polynom.Api.Metadata;
	using Welletec.Polynom.Api.Metadata.Metas;
	using Welletec.Polynom.Api.Metadata.Meta;
	using Welletec.Polynom.Tools.User;
	
	/// <summary>
	/// Менеджер безопасности системы
	/// </summary>
	internal class SecurityManager : ApiObject, ISecurityManager
	{
		#region Конструкторы
		/// <summary>
		/// Both arguments go straight to ApiObject; this proxy adds only cached attribute fields
		/// and remote calls on top of it.
		/// </summary>
		public SecurityManager(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
		{}
		#endregion Конструкторы
		#region Методы
		/// <summary>
		/// Создает новое подразделение
		/// </summary>
		/// <param name="name">Наименование подразделения</param>
		/// <param name="code">Код подразделения</param>
		/// <param name="description">Описание</param>
		/// <param name="phone">Телефон</param>
		/// <param name="web">Сайт</param>
		/// <param name="superDepartment">Вышестоящее подразделение</param>
		/// <param name="id">Id нового объекта</param>
		public IDepartment CreateDepartment( 
			string name, 
			string code = null, 
			string description = null, 
			string phone = null, 
			string web = null, 
			IDepartment superDepartment = null, 
			Guid? id = null)
		{
			// The array order must match the parameter order of the CreateDepartment method
			// descriptor, because arguments are passed by position rather than by name.
			return ProxyClient.Execute<IDepartment, ISecurityManager>(this, Meta.SecurityManager.CreateDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndSuperDepartmentAndId, 
				new object[] 
				{ 
					name, 
					code, 
					description, 
					phone, 
					web, 
					superDepartment, 
					id
				});
		}
		/// <summary>
		/// Создает новую роль
		/// </summary>
		/// <param name="name">Наименование роли</param>
		/// <param name="description">Описание роли</param>
		/// <param name="id">Id нового объекта</param>
		public IRole CreateRole( 
			string name, 
			string description = null, 
			Guid? id = null)
		{
			// Optional arguments left null are still sent in their slots, so the array always has
			// three entries and positions never shift.
			return ProxyClient.Execute<IRole, ISecurityManager>(this, Meta.SecurityManager.CreateRoleByNameAndDescriptionAndId, 
				new object[] 
				{ 
					name, 
					description, 
					id
				});
		}
		/// <summary>
		/// Создает нового пользователя
		/// </summary>
		/// <param name="login">Логин</param>
		/// <param name="password">Пароль</param>
		/// <param name="isWindowsAuthorization">Windows-аутентификация</param>
		/// <param name="description">Описание</param>
		/// <param name="email">Адрес электронной почты</param>
		/// <param name="firstname">Имя</param>
		/// <param name="lastname">Фамилия</param>
		/// <param name="im">Номер ICQ</param>
		/// <param name="phone">Телефон</param>
		/// <param name="photo">Фото</param>
		/// <param name="additionalInfo">Доп.информация</param>
		/// <param name="web">Сайт</param>
		/// <param name="id">Id нового объекта</param>
		public IUser CreateUser( 
			string login, 
			string password, 
			bool isWindowsAuthorization, 
			string description = null, 
			string email = null, 
			string firstname = null, 
			string lastname = null, 
			string im = null, 
			string phone = null, 
			byte[] photo = null, 
			string additionalInfo = null, 
			string web = null, 
			Guid? id = null)
		{
			// Thirteen positional arguments; inserting or reordering a parameter here without
			// changing the descriptor sends values into the wrong server fields.
			return ProxyClient.Execute<IUser, ISecurityManager>(this, Meta.SecurityManager.CreateUserByLoginAndPasswordAndIsWindowsAuthorizationAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId, 
				new object[] 
				{ 
					login, 
					password, 
					isWindowsAuthorization, 
					description, 
					email, 
					firstname, 
					lastname, 
					im, 
					phone, 
					photo, 
					additionalInfo, 
					web, 
					id
				});
		}
		/// <summary>
		/// Создает нового пользователя доменной сететй
		/// </summary>
		/// <param name="login">Логин</param>
		/// <param name="description">Описание</param>
		/// <param name="email">Адрес электронной почты</param>
		/// <param name="firstname">Имя</param>
		/// <param name="lastname">Фамилия</param>
		/// <param name="im">Номер ICQ</param>
		/// <param name="phone">Телефон</param>
		/// <param name="photo">Фото</param>
		/// <param name="additionalInfo">Доп.информация</param>
		/// <param name="web">Сайт</param>
		/// <param name="id">Id нового объекта</param>
		public IUser CreateDomainUser( 
			string login, 
			string description = null, 
			string email = null, 
			string firstname = null, 
			string lastname = null, 
			string im = null, 
			string phone = null, 
			byte[] photo = null, 
			string additionalInfo = null, 
			string web = null, 
			Guid? id = null)
		{
			// Unlike CreateUser, no password or Windows flag is sent; the descriptor for domain
			// users takes eleven arguments starting with login.
			return ProxyClient.Execute<IUser, ISecurityManager>(this, Meta.SecurityManager.CreateDomainUserByLoginAndDescriptionAndEmailAndFirstnameAndLastnameAndImAndPhoneAndPhotoAndAdditionalInfoAndWebAndId, 
				new object[] 
				{ 
					login, 
					description, 
					email, 
					firstname, 
					lastname, 
					im, 
					phone, 
					photo, 
					additionalInfo, 
					web, 
					id
				});
		}
		/// <summary>
		/// Создает нового пользователя, авторизация на основании хэша пароля. Процедура должна быть исключительной, без трюкачества типа
		/// импорта пользователей и прочих
		/// </summary>
		/// <param name="login">Логин</param>
		/// <param name="hash">Хэш пароля</param>
		/// <param name="salt">Cоль, используемая для вычисления хэша пароля</param>
		/// <param name="algorithmCode">Код алгоритма идентификации</param>
		/// <param name="iterationsCount">Количество итераций алгоритма</param>
		/// <param name="id">Id нового объекта</param>
		public IUser CreateUser( 
			string login, 
			byte[] hash, 
			byte[] salt, 
			int algorithmCode, 
			int iterationsCount, 
			Guid? id = null)
		{
			// Hash, salt, algorithm code and iteration count are sent as given and are not checked
			// or computed on the client.
			return ProxyClient.Execute<IUser, ISecurityManager>(this, Meta.SecurityManager.CreateUserByLoginAndHashAndSaltAndAlgorithmCodeAndIterationsCountAndId, 
				new object[] 
				{ 
					login, 
					hash, 
					salt, 
					algorithmCode, 
					iterationsCount, 
					id
				});
		}
		/// <summary>
		/// Импортирует пользователя из базы данных
		/// </summary>
		/// <param name="login">Логин пользователя,данные которого необходимо импортировать</param>
		/// <param name="id">Id нового объекта</param>
		public IUser ImportUserFromDb( 
			string login, 
			Guid? id = null)
		{
			// Only the login and optional id are sent; the user data itself is read on the server
			// side.
			return ProxyClient.Execute<IUser, ISecurityManager>(this, Meta.SecurityManager.ImportUserFromDbByLoginAndId, 
				new object[] 
				{ 
					login, 
					id
				});
		}
		/// <summary>
		/// Создает новое право доступа
		/// </summary>
		/// <param name="name">Наименование права</param>
		/// <param name="code">Код права</param>
		/// <param name="description">Описание права</param>
		/// <param name="id">Id нового объекта</param>
		public IPermission CreatePermission( 
			string name, 
			string code = null, 
			string description = null, 
			Guid? id = null)
		{
			// Code and description may be null; the array still keeps four slots in descriptor
			// order.
			return ProxyClient.Execute<IPermission, ISecurityManager>(this, Meta.SecurityManager.CreatePermissionByNameAndCodeAndDescriptionAndId, 
				new object[] 
				{ 
					name, 
					code, 
					description, 
					id
				});
		}
		/// <summary>
		/// Возвращает объект доступа по его идентификатору
		/// </summary>
		/// <param name="id">Идентификатор объекта</param>
		public ISecurityAccessSubject GetSecurityAccessSubject(string id)
		{
			// The id is passed as a string here, unlike the Guid lookups below, so it is sent
			// without any client-side parsing.
			return ProxyClient.Execute<ISecurityAccessSubject, ISecurityManager>(this, Meta.SecurityManager.GetSecurityAccessSubjectById, new object[]{id});
		}
		/// <summary>
		/// Возвращает пользователя по логину
		/// </summary>
		/// <param name="login">Логин пользователя</param>
		public IUser GetUser(string login)
		{
			// Overloaded with GetUser(Guid); the two use different descriptors, so the static type
			// of the argument picks the server call.
			return ProxyClient.Execute<IUser, ISecurityManager>(this, Meta.SecurityManager.GetUserByLogin, new object[]{login});
		}
		/// <summary>
		/// Возвращает пользователя по Id
		/// </summary>
		/// <param name="userId">Происходит поиск пользователя с данным Id</param>
		public IUser GetUser(Guid userId)
		{
			return ProxyClient.Execute<IUser, ISecurityManager>(this, Meta.SecurityManager.GetUserByUserId, new object[]{userId});
		}
		/// <summary>
		/// Возвращает роль по Id
		/// </summary>
		/// <param name="roleId">Происходит поиск роли с данным Id</param>
		public IRole GetRole(Guid roleId)
		{
			return ProxyClient.Execute<IRole, ISecurityManager>(this, Meta.SecurityManager.GetRoleByRoleId, new object[]{roleId});
		}
		/// <summary>
		/// Возвращает подразделение по Id
		/// </summary>
		/// <param name="departmentId">Происходит поиск подразделения с данным Id</param>
		public IDepartment GetDepartment(Guid departmentId)
		{
			return ProxyClient.Execute<IDepartment, ISecurityManager>(this, Meta.SecurityManager.GetDepartmentByDepartmentId, new object[]{departmentId});
		}
		/// <summary>
		/// Возвращает должность по Id
		/// </summary>
		/// <param name="positionId">Происходит поиск должности с данным Id</param>
		public IPosition GetPosition(Guid positionId)
		{
			return ProxyClient.Execute<IPosition, ISecurityManager>(this, Meta.SecurityManager.GetPositionByPositionId, new object[]{positionId});
		}
		/// <summary>
		/// Возвращает список различных аккаунтов
		/// </summary>
		public IEnumerable<UserAccount> GetUserAccounts(UserAccount userAccount)
		{
			// The given account is sent as the only argument and the server returns the matching
			// list.
			return ProxyClient.Execute<IEnumerable<UserAccount>, ISecurityManager>(this, Meta.SecurityManager.GetUserAccountsByUserAccount, new object[]{userAccount});
		}
		#endregion Методы
		#region Свойства
		/// <summary>
		/// Значения запрошенных атрибутов.
		/// Если не запрошено, возращает null для вещественных и ссылочных типов и 0 для числовых.
		/// </summary>
		/// <param name="index">Индекс атрибута</param>
		protected override bool SetValue(byte index, object value)
		{
			// The base class handles shared attributes first; only indexes it does not claim reach
			// the checks below.
			if (base.SetValue(index, value))
				return true;
			// Each branch casts the incoming value to the field type, so a server value of a
			// different type throws InvalidCastException instead of being ignored.
			if (Meta.SecurityManager.CurrentUser.Match(index))
			{
				_currentUser = (IUser)value;
				return true;
			}
			if (Meta.SecurityManager.CurrentUserCanEditGlobalStructure.Match(index))
			{
				_currentUserCanEditGlobalStructure = (bool)value;
				return true;
			}
			if (Meta.SecurityManager.SelectedRole.Match(index))
			{
				_selectedRole = (IRole)value;
				return true;
			}
			if (Meta.SecurityManager.ExternalAuthorization.Match(index))
			{
				_externalAuthorization = (IExternalAuthorization)value;
				return true;
			}
			// False tells the caller that this class does not know the index.
			return false;
		}
		/// <summary>
		/// Значения запрошенных атрибутов.
		/// Если не запрошено, возращает null для вещественных и ссылочных типов и 0 для числовых.
		/// </summary>
		/// <param name="index">Индекс атрибута</param>
		protected override bool GetValue(byte index, out object value)
		{
			// Only SelectedRole is readable through this path because it is the only writable
			// attribute SendData needs to read back.
			if (base.GetValue(index, out value))
				return true;
			if (Meta.SecurityManager.SelectedRole.Match(index))
			{
				// The cached role is wrapped with GetStrongApiEntity rather than returned as the
				// raw field.
				value = GetStrongApiEntity(_selectedRole);
				return true;
			}
			return false;
		}
		#endregion Свойства
		#region Текущие значения запрошенных атрибутов
		/// <summary>Текущий пользователь</summary>
		private IUser _currentUser;
		/// <summary>Все подразделения</summary>
		private ManagedApiCollection _allDepartments;
		/// <summary>Все права доступа</summary>
		private ManagedApiCollection _allPermissions;
		/// <summary>Возвращает true, если текущий пользователь обладает правом редактирования глобальной структуры компании, т.е. классов документов и их состояний.</summary>
		private bool _currentUserCanEditGlobalStructure;
		/// <summary>Выбранная роль</summary>
		private IRole _selectedRole;
		/// <summary>Все должности</summary>
		private ManagedApiCollection _allPositions;
		/// <summary>Все роли</summary>
		private ManagedApiCollection _allRoles;
		/// <summary>Все пользователи</summary>
		private ManagedApiCollection _allUsers;
		/// <summary>Свойства внешней авторизации</summary>
		private IExternalAuthorization _externalAuthorization;
		#endregion Текущие значения запрошенных атрибутов
		#region Запрос значений атрибутов
		/// <summary>Текущий пользователь</summary>
		public IUser CurrentUser
		{
			get
			{
				// RequestData fetches from the server on demand and caches the result in the
				// referenced field; SetValue fills the same field.
				return RequestData(Meta.SecurityManager.CurrentUser, ref _currentUser);
			}
		}
		/// <summary>Все подразделения</summary>
		public IApiReadOnlyCollection<IDepartment> AllDepartments
		{
			get
			{
				// The collection is created on first access and then reused through the field.
				return EnsureManagedCollection<IDepartment>(Meta.SecurityManager.AllDepartments, ref _allDepartments);
			}
		}
		/// <summary>Все права доступа</summary>
		public IApiReadOnlyCollection<IPermission> AllPermissions
		{
			get
			{
				return EnsureManagedCollection<IPermission>(Meta.SecurityManager.AllPermissions, ref _allPermissions);
			}
		}
		/// <summary>Возвращает true, если текущий пользователь обладает правом редактирования глобальной структуры компании, т.е. классов документов и их состояний.</summary>
		public bool CurrentUserCanEditGlobalStructure
		{
			get
			{
				// Until a value is received the field stays false, the default for bool.
				return RequestData(Meta.SecurityManager.CurrentUserCanEditGlobalStructure, ref _currentUserCanEditGlobalStructure);
			}
		}
		/// <summary>Выбранная роль</summary>
		public IRole SelectedRole
		{
			get
			{
				return RequestData(Meta.SecurityManager.SelectedRole, ref _selectedRole);
			}
			set
			{
				// SendData takes the field by reference, so the local cache and the server value
				// are updated through the same call.
				SendData(Meta.SecurityManager.SelectedRole, ref _selectedRole, value);
			}
		}
		/// <summary>Все должности</summary>
		public IApiReadOnlyCollection<IPosition> AllPositions
		{
			get
			{
				return EnsureManagedCollection<IPosition>(Meta.SecurityManager.AllPositions, ref _allPositions);
			}
		}
		/// <summary>Все роли</summary>
		public IApiReadOnlyCollection<IRole> AllRoles
		{
			get
			{
				return EnsureManagedCollection<IRole>(Meta.SecurityManager.AllRoles, ref _allRoles);
			}
		}
		/// <summary>Все пользователи</summary>
		public IApiReadOnlyCollection<IUser> AllUsers
		{
			get
			{
				return EnsureManagedCollection<IUser>(Meta.SecurityManager.AllUsers, ref _allUsers);
			}
		}
		/// <summary>Свойства внешней авторизации</summary>
		public IExternalAuthorization ExternalAuthorization
		{
			get
			{
				// Read-only here: there is no setter, although SetValue still accepts the value
				// from the server.
				return RequestData(Meta.SecurityManager.ExternalAuthorization, ref _externalAuthorization);
			}
		}
		#endregion Запрос значений атрибутов
	}
}
