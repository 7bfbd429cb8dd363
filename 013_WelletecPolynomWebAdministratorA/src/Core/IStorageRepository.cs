using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Core
{
    /// <summary>
    /// Every member takes a CancellationToken. CreateBlank, CreateFromTemplate and SetExists take
    /// the storage id and the initial catalog as separate arguments, while RecreateBlank,
    /// RebuildAllIndexes, TestConnection and TestConnectionServer need only the storage id. SignIn
    /// takes the storage id, user name and password and returns a string. SignOut takes only a
    /// session id with no storage id, unlike ISessionRepository, where every call is scoped to a
    /// storage. GetDatabases may return null entries. ChangeAuthorizationInfo, CreatePolynomUser
    /// and the creation methods return no value, so an implementation can report failure only by
    /// throwing. CheckStorageVersion reports both versions, and MigrateStorage receives the whole
    /// request rather than a bare id.
    /// </summary>
    public interface IStorageRepository
    {
        /// <summary>
        /// Возвращает список всех хранилищ
        /// </summary>
        Task<List<IStorage>> GetAll(CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает хранилище по id
        /// </summary>
        Task<IStorage> GetById(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Создает новое хранилище
        /// </summary>
        Task<IStorage> Create(ICreateStorageRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Обновляет настройки подключения к БД
        /// </summary>
        Task<IStorage> Update(IUpdateStorageRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Переименует хранилище
        /// </summary>
        Task<IStorage> Rename(IRenameStorageRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Удаляет хранилище
        /// </summary>
        Task Delete(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает информацию о бд
        /// </summary>
        Task<IStorageInfo> GetStorageInfo(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Метод для изменения имени пользователя и/или пароля для хранилища; необходим от роли sa
        /// </summary>
        Task ChangeAuthorizationInfo(IChangeAuthorizationInfoRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Метод для создания в БД пользователя полином; необходим для режима AU
        /// </summary>
        Task CreatePolynomUser(ICreatePolynomUserRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Тестирует подключение к БД
        /// </summary>
        Task TestConnection(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Тестирует подключение к серверу
        /// </summary>
        Task TestConnectionServer(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает список шаблонов для создания бд
        /// </summary>
        Task<List<IDatabaseTemplate>> GetTemplates(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Создает базу данных и таблицы по шаблону
        /// </summary>
        Task CreateFromTemplate(
            string storageId,
            string initialCatalog,
            IDatabaseTemplate template,
            CancellationToken cancellationToken);
        /// <summary>
        /// Создает базу данных и таблицы по Бланку
        /// </summary>
        Task CreateBlank(
            string storageId,
            string initialCatalog,
            CancellationToken cancellationToken);

        /// <summary>
        /// Обновляет таблицы по Бланку
        /// </summary>
        Task RecreateBlank(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Перестраивает и обновляет все индексы в базе данных
        /// </summary>
        /// <param name="storageId">Id хранилища</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task RebuildAllIndexes(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Указывает, что база данных существует и можно из нее грузить метаданные
        /// </summary>
        Task SetExists(string storageId, string initialCatalog, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает список баз данных хранилища
        /// </summary>
        Task<List<string?>> GetDatabases(IGetDatabasesRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Авторизация
        /// </summary>
        Task<string> SignIn(string storageId, string userName, string password, CancellationToken cancellationToken);

        /// <summary>
        /// Отключение от хранилища
        /// </summary>
        Task SignOut(string sessionId, CancellationToken cancellationToken);

        /// <summary>
        /// Проверяет версию хранилища.
        /// </summary>
        Task<ICheckStorageVersion> CheckStorageVersion(string storageId, CancellationToken cancellationToken);

        /// <summary>
        /// Обновляет версию хранилища.
        /// </summary>
        Task MigrateStorage(
            IMigrateStorageRequest request,
            CancellationToken cancellationToken);
    }
}
