using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
    /// <summary>
    /// Entry point for authentication. It signs users in by password, system request, access token
    /// or library key, refreshes and ends sessions, and hands out the authorised or anonymous API
    /// objects.
    /// </summary>
    public interface IPolynomAuthorizationService
    {
        /// <summary>
        /// True once a sign-in has succeeded for the current context. Read it before calling GetApi
        /// when an exception is not wanted.
        /// </summary>
        bool IsAuthenticated { get; }
        /// <summary>
        /// Unlike IsAuthenticated, this returns nothing, so a failed check can only surface as an
        /// exception, and callers should treat it as a guard.
        /// </summary>
        void CheckAuthorization();
        #region Polynom Security

        /// <summary>
        /// Reads single sign-on settings before any sign-in, so it needs no session, only the
        /// cancellation token, which has no default here.
        /// </summary>
        Task<ISsoSettingsResponse> GetSsoSettings(CancellationToken cancellationToken);
        /// <summary>
        /// Lists the storages available for sign-in. The Guid from a chosen definition is what the
        /// IPolynomApi login methods take as storageId.
        /// </summary>
        Task<List<IStorageDefinition>> GetStorageDefinitionsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Получить API
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task<IPolynomApi> GetApi(CancellationToken cancellationToken);

        /// <summary>
        /// Получить API без авторизации
        /// </summary>
        /// <param name="storageName">Имя базы</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task<IAnonymousPolynomApi> GetAnonymousApi(string storageName, CancellationToken cancellationToken = default);

        /// <summary>
        /// Авторизация по паролю
        /// </summary>
        /// <param name="request">Запрос авторизации</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task<IAuthResponse> SignInByPasswordAsync(ISignInRequest request, CancellationToken cancellationToken = default);
        /// <summary>
        /// Sign-in on behalf of the system rather than a user with a password. It returns the same
        /// IAuthResponse as the other sign-in methods, so callers handle every result the same way.
        /// </summary>
        Task<IAuthResponse> SignInBySystemAsync(ISignInBySystemRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Авторизация по SSO
        /// </summary>
        /// <param name="request">Запрос авторизации</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task<IAuthResponse> SignInByAccessTokenAsync(ISignInBySsoRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Обновить токен
        /// </summary>
        /// <param name="refreshToken">Токен обновления</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task<IAuthResponse> UpdateTokenAsync(string refreshToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// Выход
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task SignOutAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Авторизация под системой элемент-библиотека
        /// </summary>
        /// <param name="sessionId">Ключ</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        Task<IAuthResponse> SignInLibraryAsync(string sessionId, CancellationToken cancellationToken = default);
        #endregion
    }
}
