using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;
using Welletec.Polynom.Wrapper.Security.Resources;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.DataLayer;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	public class SecurityManager : ISecurityManager
	{
		private readonly IAccessControlManager _accessControlManager;
		private readonly IDomainUserExistsChecker _checker;
		private readonly ISecurityModelRegistry _registry;
		private IMetadataSecurity _metadataSecurity;

		#region Initialization and constructors

		public SecurityManager(ISecurityModelRegistry registry, IAccessControlManager accessControlManager, ISubscriptionsManager subscriptionsManager,
			IDomainUserExistsChecker checker)
		{
			_registry = registry;

			var id = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(SecurityManager));
			TypeId = id.TypeId;
			ObjectId = id.Id;
			_accessControlManager = accessControlManager;
			_checker = checker;
			SubscriptionsManager = subscriptionsManager;
			EventProcessing = new EventProcessing(EventProcessingHandler);
		}

		#endregion

		#region Implementation of ISecurityManager

		public IModelCollection<IUser> AllUsers
		{
			get { return _registry.AllUsers; }
		}

		public IModelCollection<IRole> AllRoles
		{
			get { return _registry.AllRoles; }
		}

		public IModelCollection<IPosition> AllPositions
		{
			get { return _registry.AllPositions; }
		}

		public IModelCollection<IDepartment> AllDepartments
		{
			get { return _registry.AllDepartments; }
		}

		public IModelCollection<IPermission> AllPermissions
		{
			get { return _registry.AllPermissions; }
		}

		public IRole SelectedRole { get; set; }

		public bool CurrentUserCanEditGlobalStructure
		{
			get { return _metadataSecurity.WriteAccess; }
		}

		public IExternalAuthorization ExternalAuthorization
		{
			get { return _registry.ExternalAuthorizationModelRegistry.ExternalAuthorization; }
		}

		public void Login(string login, PasswordHash hash)
		{
			LoginAspect(() =>
			{
				var user = CheckUserExists(login);
				if (!user.PasswordHash.SequenceEqual(hash.Hash))
					throw new LoginOrPasswordAreIncorrectException(StringResources.SecurityLoginOrPasswordAreIncorrectException);

				return user;
			});
		}

		/// <summary>
		/// Формирует запрос на получение сессии пользователя из внешней АИС
		/// </summary>
		/// <param name="accessToken">Токен внешней АИС для входа в ЕКМ</param>
		/// <param name="url">Адрес внешней АИС</param>
		/// <param name="cancellationToken">Токен отмены запроса</param>
		/// <returns>Сессия пользователя</returns>
		private async Task<UserSessionDto> GetExternalAuthorizationSession(string accessToken, string url, CancellationToken cancellationToken)
		{
			using var httpClient = new
#if NETFULL
			HttpClient
#else
																System.Net.Http.HttpClient
#endif
				();
			httpClient.Timeout = TimeSpan.FromSeconds(15);
			var baseUrl = new Uri(url.EndsWith('/') ? url : url + "/");
			httpClient.BaseAddress = baseUrl;
			httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

			try
			{
				using var response = await httpClient.PostAsync($"api/auth/get-session", null, cancellationToken);

				if (!response.IsSuccessStatusCode)
					throw await response.ToWebApiClientExceptionAsync(cancellationToken: cancellationToken);

				var session = await response.Content.ReadFromJsonAsync<UserSessionDto>(new JsonSerializerOptions(JsonSerializerDefaults.Web), cancellationToken);
				if (session == null)
					throw new JsonException("Server returned empty response");

				return session;
			}
			catch (HttpRequestException ex)
			{
				throw new ExternalAuthorizationException(string.Format(ErrorStrings.ExternalAuthorizationHttpRequestException, ex.Message));
			}
		}

		public void LoginFromExternalAuthorization(string accessToken)
		{
			var externalAuthorization = _registry.ExternalAuthorizationModelRegistry.ExternalAuthorization;
			ValidateExternalAuthorizationSettings(externalAuthorization);
			var externalSession = GetExternalAuthorizationSession(accessToken, externalAuthorization.Url, CancellationToken.None).GetAwaiter().GetResult();
			LoginAspect(() => CheckUserExists(externalSession.User.Login));
		}

		private static void ValidateExternalAuthorizationSettings(IExternalAuthorization externalAuthorization)
		{
			if (!externalAuthorization.Usage)
				throw new ExternalAuthorizationException(ErrorStrings.ExternalAuthorizationDisable);

			if (string.IsNullOrEmpty(externalAuthorization.Url))
				throw new ExternalAuthorizationException(ErrorStrings.ExternalAuthorizationUriIsNotSpecified);

			if (!IsValidHttpOrHttpsUrl(externalAuthorization.Url))
				throw new ExternalAuthorizationException(ErrorStrings.NotValidExternalAuthorizationUri);

			if (!IsUrlReachable(externalAuthorization.Url))
				throw new ExternalAuthorizationException(ErrorStrings.ExternalAuthorizationUriIsNotAvailable);
		}

		private static bool IsValidHttpOrHttpsUrl(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uriResult))
				return uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps;

			return false;
		}

		private static bool IsUrlReachable(string url)
		{
			try
			{
				using var client = new
				#if NETFULL
									HttpClient
				#else
															System.Net.Http.HttpClient
				#endif
					();
				client.Timeout = TimeSpan.FromSeconds(5);
				var request = new HttpRequestMessage(HttpMethod.Head, url);
				using var response = client.SendAsync(request).GetAwaiter().GetResult();
				return response.IsSuccessStatusCode;
			}
			catch
			{
				return false;
			}
		}

		public void Login(string login)
		{
			LoginAspect(() =>
			{
				var user = GetDomainUserByLogin(login);

				if (user == null)
					throw new UserIsNotRegisteredException(StringResources.SecurityUserIsNotRegisteredException, login);

				try
				{
					_checker.CheckDomainUserExists(login);
				}
				catch (Exception ex)
				{
					Logger.Current.Error(ex);
					throw new LoginOrPasswordAreIncorrectException(StringResources.SecurityLoginOrPasswordAreIncorrectException);
				}

				return user;
			});
		}

		public IUser GetUserByLogin(string login)
		{
			var user = _registry.GetCreatedUsers(data => LoginsAreEqual(data.Login, login)).FirstOrDefault();
			if (user != null)
				return user;

			var query = _registry.CreateSearchQuery(UserData.RunTimeClass());
			if (login is null)
				query.Where(typeof(UserData), "Login", ComparisonMethod.IsNull, null);
			else if (login.Contains("@"))
			{
				var auth = login.Split('@');
				query.Where(typeof(UserData), "Login", ComparisonMethod.Like, $"%\\{auth[0]}");
			}
			else
				query.Where(typeof(UserData), "Login", ComparisonMethod.Equal, login);

			user = query.IgnoreCase()
				.Execute<UserData>(DataObjectLoadType.AllFields)
				.Select(_registry.GetUser)
				.FirstOrDefault(processingUser => LoginsAreEqual(processingUser.Login, login));
			return user;
		}

		public T GetByExternalId<T>(Guid externalId, IEnumerable<T> all) where T : IAbleToHaveExternalId
		{
			return all.FirstOrDefault(d => d.ExternalId == externalId);
		}

		public PasswordHash GetPasswordHashInfo(string login)
		{
			var result = default(PasswordHash);
			try
			{
				if (!_registry.GetCreatedUsers(_ => true).Any() && _registry.CreateSearchQuery(UserData.RunTimeClass()).Count() == 0)
					return result;

				var user = GetUserByLogin(login);
				if (user == null)
					throw new UserIsNotRegisteredException(StringResources.SecurityUserIsNotRegisteredException, login);

				result = new PasswordHash(user.PasswordSalt, (PasswordHashAlgorithmType) user.PasswordAlgorithm,
					user.PasswordIterationsCount);
			}
			catch (Exception ex)
			{
				Logger.Current.Error(ex);
				throw new LoginOrPasswordAreIncorrectException(StringResources.SecurityLoginOrPasswordAreIncorrectException);
			}

			return result;
		}

		public void SetMetadataSecurity(IMetadataSecurity metadataSecurity)
		{
			_metadataSecurity = metadataSecurity;
			this.SubscribeTo(_metadataSecurity, SubscriptionInfo.SelfSubscriptionInfo);
		}

		#endregion

		#region Implementation of IMetadataSecurity

		public bool WriteAccess
		{
			get { return true; }
		}

		#endregion

		#region Implementation of ISecurityManager

		public void LoginAnonymous()
		{
			if (CanLoginAnonymous())
				UpdateCorePrivilege();
			else
				throw new CannotLoginAnonymousWhenIsSomeUserException(StringResources.SecurityCannotLoginAnonymousWhenIsSomeUserException);
		}

		public bool CanLoginAnonymous()
		{
			return !_registry.GetAllPersistentAdmins().Any();
		}

		public IUser CurrentUser { get; private set; }

		#endregion

		#region Implementation of ICoreObject

		public int ObjectId { get; }
		public short TypeId { get; }

		public CoreObjectStorageType StorageType
		{
			get { return CoreObjectStorageType.Transient; }
		}

		#endregion

		#region Private methods

		private void CheckUserShouldBeThrownOut()
		{
			try
			{
				IUser newUser = null;
				try
				{
					newUser = CheckUserExists(((IAbleToDie) CurrentUser).IsAlive ? CurrentUser.Login : null);
				}
				catch (UserIsNotRegisteredException)
				{
					if (!CanLoginAnonymous())
						throw;
					LoginAnonymous();
				}

				if (newUser != null)
					CheckUserHasRolesOrIsAdministrator(newUser);
			}
			catch (Exception ex)
			{
				throw new ObjectSpaceShouldBeClosedException(ex);
			}
		}

		private IUser CheckUserExists(string login)
		{
			var result = GetUserByLogin(login);
			if (result == null)
				throw new UserIsNotRegisteredException(StringResources.SecurityUserIsNotRegisteredException, login);

			return result;
		}

		private IUser GetDomainUserByLogin(string login)
		{
			return AllUsers.FirstOrDefault(processingUser => LoginsAreEqual(processingUser.Login, login) && processingUser.IsWindowsAutorization);
		}

		public bool LoginsAreEqual(string loginL, string loginR)
		{
			if (string.IsNullOrEmpty(loginR) || !loginR.Contains("@"))
				return string.Equals(loginL, loginR, StringComparison.CurrentCultureIgnoreCase);

			var auth = loginR.Split('@');
			return !string.IsNullOrEmpty(loginL) && loginL.EndsWith($"\\{auth[0]}", StringComparison.InvariantCultureIgnoreCase);
		}

		private void Login(IUser user)
		{
			CheckUserStatus(user);
			CheckUserHasRolesOrIsAdministrator(user);

			CurrentUser = user;
			this.SubscribeTo(CurrentUser, new SubscriptionInfo(SubscriptionPriority.HightSubscribe));

			this.SubscribeTo(CurrentUser.AllRoles, new SubscriptionInfo(SubscriptionPriority.HightSubscribe));

			UpdateCorePrivilege();
		}

		private void CheckUserHasRolesOrIsAdministrator(IUser user)
		{
			if (!user.IsAdministrator && !user.AllRoles.Any())
				throw new CannotLoginByUserWithoutRolesException(StringResources.SecurityCannotLoginByUserWithoutRolesException);
		}

		private void CheckUserStatus(IUser user)
		{
			if (user.IsAdministrator)
				return;

			if (user.Status != UserStatus.Normal)
				throw new UserStatusAuthorizationException(StringResources.UserStatusAuthorizationException);
		}

		private void UpdateCorePrivilege()
		{
			if (CurrentUser == null)
			{
				_accessControlManager.BeginAdministrationSession();
				return;
			}

			if (CurrentUser.IsAdministrator)
				_accessControlManager.BeginAdministrationSession();
			else
				_accessControlManager.EndAdministrationSession();

			_accessControlManager.AssignSubjects(CurrentUser.AllRoles.Cast<IAccessControlSubject>().ToList());
		}

		private void LoginAspect(Func<IUser> getUserForAuthorizationFunc)
		{
			try
			{
				var user = getUserForAuthorizationFunc.Invoke();
				Login(user);
			}
			catch (UserIsNotRegisteredException)
			{
				throw;
			}
			catch (LoginOrPasswordAreIncorrectException)
			{
				throw;
			}
			catch (CannotLoginByUserWithoutRolesException)
			{
				throw;
			}
			catch (UserStatusAuthorizationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Logger.Current.Error(ex);
				throw new LoginOrPasswordAreIncorrectException(StringResources.SecurityLoginOrPasswordAreIncorrectException);
			}
		}

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			EmitEvent(new PropertyChangedEvent(propertyName));
		}

		#endregion

		public bool CanEmit
		{
			get { return true; }
			set { }
		}

		public IEnumerable<ISubscriber> Subscribers { get; set; }

		public void EmitEvent(Event anEvent)
		{
			SubscriptionsManager?.EmitEvent(this, anEvent);
		}

		public ISubscriptionsManager SubscriptionsManager { get; }

		private void EventProcessingHandler(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info,
			Event @event)
		{
			//Если изменен признак администратора у текущего пользователя
			if (Equals(CurrentUser, publisher) &&
				@event is PropertyChangedEvent pce)
			{
				if (pce.PropertyName == "IsAdministrator")
				{
					// Пользователь может получить статус администратора, роли выключать некорректно.
					CheckUserShouldBeThrownOut();
					UpdateCorePrivilege(); // надо пользователика подменить на роли, которые могут записывть или админа
				}
				if (pce.PropertyName == "IsAlive")
				{
					CheckUserShouldBeThrownOut();
				}
			}

			//Если изменен набор ролей текущего пользователя
			if (CurrentUser != null && Equals(publisher, CurrentUser.AllRoles))
			{
				CheckUserShouldBeThrownOut();
				UpdateCorePrivilege(); // надо пользователика подменить на роли, которые могут записывть или админа
			}

			if (Equals(_metadataSecurity, publisher))
			{
				if (@event is PropertyChangedEvent pse && pse.PropertyName == "WriteAccess")
					OnPropertyChanged("CurrentUserCanEditGlobalStructure");
			}
		}

		public IReadOnlyCollection<IPublisher> Publishers { get; set; }

		public EventProcessing EventProcessing { get; }
	}
}
