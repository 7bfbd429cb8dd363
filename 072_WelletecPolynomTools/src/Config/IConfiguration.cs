namespace Welletec.Polynom.Tools.Config
{
    /// <summary>
    /// Настройка подключений хранилища
    /// </summary>
    public interface IConfiguration
    {
        IEnumerable<IStorageConfiguration> Storages { get; }

        /// <summary>
        /// Создание изменяемого хранилища
        /// </summary>
        IStorageConfiguration CreateStorage(string name);

        /// <summary>
        /// Создание изменяемого хранилища как копии другого
        /// </summary>
        IStorageConfiguration CreateStorage(string name, IStorageConfiguration other);

        /// <returns>Хранилище или null</returns>
        IStorageConfiguration GetStorage(Guid id);

        /// <returns>Хранилище или null</returns>
        IStorageConfiguration GetStorage(string name);

        IStorageConfiguration GetStorage(int index);

        void RemoveStorage(string name);

        void RemoveStorage(Guid id);

        void RemoveStorage(int index);

        bool ContainsStorage(string name);

        bool ContainsStorage(Guid id);

        int IndexOfStorage(Guid id);

        int IndexOfStorage(string name);

        void MoveStorage(int oldIndex, int newIndex);
    }
}
