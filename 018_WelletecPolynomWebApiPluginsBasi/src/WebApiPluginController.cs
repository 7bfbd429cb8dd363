using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Plugins.Core;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.Plugins.Basic
{    
    /// <summary>
    /// Базовый класс для контроллеров плагинов веб-сервера
    /// </summary>
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]")]
    public class WebApiPluginController
    {
        /// <summary>
        /// Сервис авторизации для доступа к серверу
        /// </summary>
        protected IPolynomAuthorizationService PolynomAuthorizationService { get; }
        /// <summary>
        /// Провайдер объектов
        /// </summary>
        public IServiceProvider Services { get; }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="polynomAuthorizationService">Сервис авторизации для доступа к серверу</param>
        /// <param name="services">Провайдер объектов</param>
        public WebApiPluginController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services)
        {
            // Both dependencies are stored as given, with no null check. A null service only fails
            // later, when GetPolynomApiSession or CheckAuthorization uses it.
            PolynomAuthorizationService = polynomAuthorizationService;
            Services = services;
        }
        /// <summary>
        /// Создает сессию POLYNOM API связанную с пользователем текущего запроса
        /// </summary>
        /// <param name="cancellationToken">Токен для отмены операции</param>
        /// <returns>Сессия POLYNOM API</returns>
        protected async Task<ISession> GetPolynomApiSession(CancellationToken cancellationToken)
        {
            // The object returned by GetApi is cast to IPolynomApiSessionProvider. If it does not
            // implement that interface, the cast throws InvalidCastException instead of returning
            // null.
            return ((IPolynomApiSessionProvider)await PolynomAuthorizationService.GetApi(cancellationToken)).Session;
        }
        /// <summary>
        /// Проверяет авторизацию пользователя текущего запроса
        /// </summary>
        protected void CheckAuthorization()
        {
            // The check runs only when a derived controller calls this method, because the class
            // applies no authorization filter of its own.
            PolynomAuthorizationService.CheckAuthorization();
        }  
    }
}
