using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welletec.Polynom.Api.Config.Service;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api.Config.Service
{
    /// <summary>
    /// Реестр сервисов
    /// </summary>
    internal class ServiceRegistry : IServiceRegistry
    {
        #region Construction

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ServiceRegistry()
        {
            // Every new registry starts with the local server entry, so Clear or Remove is needed
            // to get an empty one.
            Services = new List<IServiceConnection>();
            CreateLocalService();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Список сервисов
        /// </summary>
        public List<IServiceConnection> Services { get; set; }
            
        #endregion

        #region Public methods

        /// <summary>
        /// Создает запись в регистре для подключения к сервису (запись не гарантирует, что присутствует доступный сервис)
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Подключение к сервису</returns>
        public IServiceConnection Create(Guid id)
        {
            // Duplicate ids are not checked. Calling Create twice with one id gives two entries.
            var connection = new ServiceConnection(id);
            Services.Add(connection);
            return connection;
        }

        /// <summary>
        /// Создает запись в сервисах для локального сервера
        /// </summary>
        public IServiceConnection CreateLocalService()
        {
            var connection = Create(LocalId);
            // The local entry has empty address and port. It is identified only by LocalId.
            connection.DisplayName = "Локальный сервер";
            connection.Address = "";
            connection.Port = "";
            return connection;
        }
        
        /// <summary>
        /// Добавление сервиса в регистр
        /// </summary>
        /// <param name="service">Сервис</param>
        public void Add(IServiceConfiguration service)
        {
            Services.Add(new ServiceConnection(service));
        }
            
        /// <summary>
        /// Обновление записи в регистре
        /// </summary>
        /// <param name="service">Сервис</param>
        public void Update(IServiceConfiguration service)
        {
            // Every entry with a matching id is replaced, not just the first one.
            for (var i = 0; i < Services.Count; i++)
            {
                var s = Services[i];
                if (s.Id != service.Id)
                    continue;

                // The registry's display name overwrites the one on the passed-in service, so
                // callers see their argument changed.
                service.DisplayName = s.DisplayName;
                Services[i] = new ServiceConnection(service);
            }
        }
            
        /// <summary>
        /// Содержит ли реестр сервис
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Содержит ли реестр сервис</returns>
        public bool Contains(Guid id)
        {
            return Services.Any(i => i.Id == id);
        }

        /// <summary>
        /// Удаление из реестра записи о сервисе
        /// </summary>
        /// <param name="id">Id</param>
        public void Remove(Guid id)
        {
            // Removes all entries with this id, including duplicates. Removing LocalId drops the
            // local entry.
            Services.RemoveAll(i => i.Id == id);
        }

        /// <summary>
        /// Очистка реестра от всех записей о сервисах
        /// </summary>
        public void Clear()
        {
            Services.Clear();
        }

        /// <inheritdoc />
        /// <summary>
        /// Получение енумератора
        /// </summary>
        /// <returns>Енумератор</returns>
        public IEnumerator<IServiceConnection> GetEnumerator()
        {
            return Services.GetEnumerator();
        }

        /// <inheritdoc />
        /// <summary>
        /// Получение енумератора
        /// </summary>
        /// <returns>Енумератор</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Id локального сервера
        /// </summary>
        public static Guid LocalId { get; } = FastMd5.CalculateToGuid(Encoding.ASCII.GetBytes("127.0.0.1"));
    }
}
