using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Настройка подключений хранилища
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Коллекция настроек подключений хранилища
        /// </summary>
        IEnumerable<IStorageConfiguration> Storages { get; }

        /// <summary>
        /// Создание изменяемого хранилища
        /// </summary>
        /// <param name="name">Отображаемое имя</param>
        /// <returns>Изменяемое хранилище</returns>
        IStorageConfiguration CreateStorage(string name);

        /// <summary>
        /// Создание изменяемого хранилища
        /// </summary>
        /// <param name="name">Отображаемое имя</param>
        /// <param name="other">Другой экземпляр хранилища</param>
        /// <returns>Изменяемое хранилище</returns>
        IStorageConfiguration CreateStorage(string name, IStorageConfiguration other);

        /// <summary>
        /// Получить хранилище
        /// </summary>
        /// <param name="id">Id хранилища</param>
        /// <returns>Хранилище или null</returns>
        IStorageConfiguration GetStorage(Guid id);

        /// <summary>
        /// Получить хранилище
        /// </summary>
        /// <param name="name">Отображаемое имя хранилища</param>
        /// <returns>Хранилище или null</returns>
        IStorageConfiguration GetStorage(string name);

        /// <summary>
        /// Получить хранилище
        /// </summary>
        /// <param name="index">Индекс хранилища</param>
        /// <returns>Хранилище или null</returns>
        IStorageConfiguration GetStorage(int index);

        /// <summary>
        /// Удаление хранилища
        /// </summary>
        /// <param name="name">Отображаемое имя хранилища</param>
        void RemoveStorage(string name);

        /// <summary>
        /// Удаление хранилища
        /// </summary>
        /// <param name="id">Id хранилища</param>
        void RemoveStorage(Guid id);

        /// <summary>
        /// Удаление хранилища
        /// </summary>
        /// <param name="index">Индекс хранилища</param>
        void RemoveStorage(int index);

        /// <summary>
        /// Содержит ли настройка хранилища
        /// </summary>
        /// <param name="name">Отображаемое имя хранилища</param>
        /// <returns>Содержит ли настройка хранилища</returns>
        bool ContainsStorage(string name);

        /// <summary>
        /// Содержит ли настройка хранилища
        /// </summary>
        /// <param name="id">Id хранилища</param>
        /// <returns>Содержит ли настройка хранилища</returns>
        bool ContainsStorage(Guid id);

        /// <summary>
        /// Определение индекса хранилища в настройках
        /// </summary>
        /// <param name="name">Отображаемое имя хранилища</param>
        /// <returns>Индекс хранилища в настройках</returns>
        int IndexOfStorage(string name);

        /// <summary>
        /// Перемещение хранилища в списке
        /// </summary>
        /// <param name="oldIndex">Старый индекс</param>
        /// <param name="newIndex">Новый индекс</param>
        void MoveStorage(int oldIndex, int newIndex);
    }
}
