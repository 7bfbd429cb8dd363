using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Config.Service
{
    /// <summary>
    /// Конфигурация сервиса PolynomMdm
    /// </summary>
    internal class ServiceConfiguration : IServiceConfiguration
    {
        #region Conctruction

        /// <summary>
        /// Создание объекта
        /// </summary>
        public ServiceConfiguration()
        {
            // Guid.Empty marks a configuration that has no assigned identity yet. The registry
            // converter skips such entries on save.
            Id = Guid.Empty;
            Name = Environment.DefaultServiceDisplayName;
            ServiceName = "PolynomMdmApiSvc"; 
            Address = "127.0.0.1";
            Port = "49001";
            // The default constructor uses network-service security. The property getter falls
            // back to integrated security only when null is later assigned.
            AuthorizationInfo = AuthorizationInfo.CreateNetworkServiceSecurity();
            ConnectionTimeout = 30;
            NeedToShare = false;
            DisplayName = "NO-NAME";
        }

        /// <summary>
        /// Создание клона объекта
        /// </summary>
        /// <param name="other">Другой экземпляр объекта IServiceConfiguration</param>
        public ServiceConfiguration(IServiceConfiguration other)
        {
            // Clone copies every property. The
            // AuthorizationInfo reference is shared, not copied. A null argument throws.
            Id = other.Id;
            Name = other.Name;
            ServiceName = other.ServiceName;
            Address = other.Address;
            Port = other.Port;
            ConnectionTimeout = other.ConnectionTimeout;
            AuthorizationInfo = other.AuthorizationInfo;
            NeedToShare = other.NeedToShare;
            DisplayName = other.DisplayName;
            AuthorizationInfoWeb = other.AuthorizationInfoWeb;
            ExternalAuthorizationQueues = other.ExternalAuthorizationQueues;
        }
            
        #endregion

        #region Public properties

        /// <summary>
        /// Id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Имя сервиса
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Адрес (host/ip - v.4, v.6)
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Порт
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// Таймаут вызова
        /// </summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// Информация об аутентификации
        /// </summary>
        public AuthorizationInfo AuthorizationInfo
        {
            // Lazily replaced with integrated security, so the getter never returns null.
            get => _authorizationInfo ??= AuthorizationInfo.CreateIntegratedSecurity();
            set => _authorizationInfo = value;
        }

        /// <summary>
        /// Признак, что конфигурацию можно распространить на другую станцию
        /// </summary>
        public bool NeedToShare { get; set; }

        /// <summary>
        /// Учетные данные веб-сервиса
        /// </summary>
        public AuthorizationInfo AuthorizationInfoWeb { get; set; }

        /// <summary>
        /// Очереди внешней авторизации
        /// </summary>
        public IList<string> ExternalAuthorizationQueues { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Создание клона объекта
        /// </summary>
        /// <returns>Копия IServiceConfiguration</returns>
        public IServiceConfiguration Clone()
        {
            return new ServiceConfiguration(this);
        }

        #endregion

        #region Private fields

        private AuthorizationInfo _authorizationInfo;

        #endregion
    }
}
