/*
 * Exposes the api authorization service to plugins through the plugin interface, forwarding each
 * call to the wrapped IPolynomAuthorizationService and keeping no state of its own.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Plugins.Core;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Identity.Services
{
    /// <summary>
    /// Адаптер для IPluginAuthorizationService, делегирующий вызовы к IPolynomAuthorizationService.
    /// </summary>
    public class PluginAuthorizationServiceAdapter : IPluginAuthorizationService
    {
        private readonly IPolynomAuthorizationService _authorizationService;

        /// <summary>
        /// Создает экземпляр адаптера сервиса авторизации плагинов.
        /// </summary>
        /// <param name="authorizationService">Сервис авторизации api.</param>
        /// <exception cref="System.ArgumentNullException">Если сервис авторизации не задан.</exception>
        public PluginAuthorizationServiceAdapter(IPolynomAuthorizationService authorizationService)
        {
            // A missing service fails at construction rather than on the first call.
            _authorizationService = authorizationService
                ?? throw new System.ArgumentNullException(nameof(authorizationService));
        }

        /// <inheritdoc/>
        public bool IsAuthenticated => _authorizationService.IsAuthenticated;

        /// <inheritdoc/>
        public void CheckAuthorization()
        {
            _authorizationService.CheckAuthorization();
        }

        /// <inheritdoc/>
        public async Task<IPolynomApiSessionProvider> GetSessionProvider(CancellationToken cancellationToken)
        {
            // The api object is cast to IPolynomApiSessionProvider; if it does not implement that
            // interface, the cast throws InvalidCastException.
            return (IPolynomApiSessionProvider)await _authorizationService.GetApi(cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<Guid> GetCurrentUserId(CancellationToken cancellationToken)
        {
            // Each call fetches the api again rather than caching it in the adapter.
            var api = await _authorizationService.GetApi(cancellationToken);
            var user = api.CurrentUser;
            // Guid.Parse throws FormatException when the string is not a valid GUID, so a non-GUID
            // id surfaces as an exception rather than Guid.Empty.
            return Guid.Parse(user.Id);
        }
    }
}
