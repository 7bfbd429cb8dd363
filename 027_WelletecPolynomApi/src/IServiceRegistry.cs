using System;
using System.Collections;
using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Реестр сервисов PolynomMdm
    /// </summary>
    public interface IServiceRegistry : IEnumerable<IServiceConnection>
    {
        /// <summary>
        /// Добавление сервиса в регистр
        /// </summary>
        /// <param name="service">Сервис</param>
        void Add(IServiceConfiguration service);
        
        /// <summary>
        /// Обновление записи в регистре
        /// </summary>
        /// <param name="service">Сервис</param>
        void Update(IServiceConfiguration service);

        /// <summary>
        /// Удаление из реестра записи о сервисе
        /// </summary>
        /// <param name="id">Id</param>
        void Remove(Guid id);

        /// <summary>
        /// Очистка реестра от всех записей о сервисах
        /// </summary>
        void Clear();

        /// <summary>
        /// Содержит ли реестр сервис
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Содержит ли реестр сервис</returns>
        bool Contains(Guid id);
    }
}
