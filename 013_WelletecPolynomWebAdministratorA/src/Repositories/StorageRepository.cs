/*
 * Manages the list of storage connections held by the configuration service and runs database
 * operations against those entries. Every public method except SignIn wraps its work in Run from
 * the base class and passes the cancellation token along. Methods that change the list read the
 * storage configuration, edit one entry and persist it with Write. Create, Update and
 * ChangeAuthorizationInfo first set credentials and test the server connection, and they call
 * Write only if that test returns. Database work goes through DatabaseServiceFactory, built from
 * an entry's database configuration, and several methods translate failures through
 * ExceptionHandler into web-layer exceptions. SignIn and SignOut use the optional Polynom API
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Storage;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Helpers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Mapping.Data.Storage;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Configuration;
using Welletec.Polynom.StorageService.DbService.Template;
using IStorage = Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage.IStorage;

namespace Welletec.Polynom.Web.Administrator.Api.Repositories
{
    /// <summary>
    /// Репозиторий хранилищ.
    /// </summary>
    public class StorageRepository : AdministratorRepositoryBase, IStorageRepository
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="configuration">Конфигурация.</param>
        /// <param name="configurationService">Сервис конфигурации.</param>
        /// <param name="polynomApiService">Сервис по работе с API Полином.</param>
        public StorageRepository(Microsoft.Extensions.Configuration.IConfiguration configuration, IConfigurationService configurationService,
            IPolynomApiService polynomApiService = null) : base(configuration, configurationService)
        {
            // The parameter defaults to null. SignIn and SignOut call members on this service, so
            // they need an instance to have been supplied.
            PolynomApiService = polynomApiService;
        }

        private IPolynomApiService PolynomApiService { get; }

        #region Handler

        /// <summary>
        /// Turns a caught exception into the one the caller throws, checking types in order so the
        /// first match wins. An ORM error becomes a bad request. A wrong login or password becomes
        /// a bad request with the Unauthorized code. A storage version fault becomes a conflict.
        /// Anything else becomes an AppException.
        /// </summary>
        private Exception ExceptionHandler(Exception ex, string storageName)
        {
            if (ex is OrmException)
                return new BadRequestException(ErrorCodes.BadRequest, ex.Message);
            if (ex is IncorrectLoginOrPassword)
                return new BadRequestException(ErrorCodes.Unauthorized, ex.Message);
            if (ex is FaultException<StorageVersionFault>)
                return new ConflictException(ex.Message);

            // With a storage name, the message is formatted with that name and the original text,
            // and the original exception is kept as the inner one. Without a name, only the text
            // is kept. For example, storage "Main" failing with "timeout" yields the formatted
            // message containing both.
            return string.IsNullOrEmpty(storageName)
                ? new AppException(ex.Message)
                : new AppException(
                    string.Format(ErrorStrings.AdministratorFailedToConnectToStorage, storageName, ex.Message), ex);
        }

        #endregion

        #region Interface members

        /// <inheritdoc/>
        public async Task<List<IStorage>> GetAll(CancellationToken cancellationToken)
        {
            // Maps each saved storage entry to the API model. A configuration with no entries
            // gives an empty list.
            return await Run(
                () => ConfigurationService.GetStorageConfiguration().Storages
                    .Select(i => StorageMapper.ToStorage(i)).ToList(), cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IStorage> GetById(string storageId, CancellationToken cancellationToken)
        {
            // The entry is found through the base class's GetStorageConfiguration and mapped with
            // ToStorage.
            return await Run(() => GetStorageConfiguration(storageId).ToStorage(), cancellationToken);
        }

        /// <summary>
        /// Names are compared ignoring case under the invariant culture, so "Main" and "MAIN" count
        /// as duplicates. Equals is called on each entry's Name, so every saved name must be
        /// non-null.
        /// </summary>
        private void CheckStorageDuplicateName(IEnumerable<IStorageConfiguration> storages, string name)
        {
            if (storages.Any(c => c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)))
                throw new BadRequestException(string.Format(ErrorStrings.StorageDuplicateName, name));
        }

        /// <inheritdoc/>
        public async Task<IStorage> Create(ICreateStorageRequest request, CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                var configuration = ConfigurationService.GetStorageConfiguration();

                var storages = configuration.Storages;

                // The duplicate check runs before CreateStorage, so a clashing name throws before
                // any entry is created.
                CheckStorageDuplicateName(storages, request.Name);

                var storageConfiguration = configuration.CreateStorage(request.Name);

                // The provider type is stored as the enum member's name text.
                storageConfiguration.ProviderType = request.ProviderType.ToString();
                storageConfiguration.DataSource = request.DataSource;
                storageConfiguration.Port = request.Port;

                // Credentials are set and the server connection is tested before Write. A failed
                // test therefore skips Write and reaches the caller through ExceptionHandler with
                // the new storage's name.
                try
                {
                    storageConfiguration.AuthorizationInfo = AuthorizationInfo.Create(request.UserName, request.Password);
                    var dbService = DatabaseServiceFactory.Create(storageConfiguration.ToDatabaseConfiguration());
                    dbService.TestConnection(true);

                    configuration.Write();
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex, storageConfiguration.Name);
                }

                return storageConfiguration.ToStorage();
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IStorage> Update(IUpdateStorageRequest request, CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                // A null or empty StorageId is rejected before any lookup. Guid.Parse below still
                // throws a FormatException for any other text that is not a GUID.
                if (string.IsNullOrEmpty(request.StorageId))
                    throw new ArgumentNullException("StorageId");

                var configuration = ConfigurationService.GetStorageConfiguration();

                var storageConfiguration = configuration.GetStorage(Guid.Parse(request.StorageId));
                if (storageConfiguration is null)
                    throw new NotFoundException(ErrorStrings.StorageNotFound);
                
                // The duplicate check is skipped when the name is unchanged, because otherwise the
                // entry would match itself.
                if (!string.Equals(storageConfiguration.Name, request.Name))
                {
                    var storages = configuration.Storages;
                    CheckStorageDuplicateName(storages, request.Name);
                }
                
                // These fields change on the in-memory entry before the test. Write below persists
                // them only if the test and credential steps succeed.
                storageConfiguration.Name = request.Name;
                storageConfiguration.ProviderType = request.ProviderType.ToString();
                storageConfiguration.DataSource = request.DataSource;
                storageConfiguration.Port = request.Port;

                try
                {
                    storageConfiguration.AuthorizationInfo = AuthorizationInfo.Create(request.UserName, request.Password);
                    var dbService = DatabaseServiceFactory.Create(storageConfiguration.ToDatabaseConfiguration());
                    dbService.TestConnection(true);

                    configuration.Write();
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex, storageConfiguration.Name);
                }

                return storageConfiguration.ToStorage();
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IStorage> Rename(IRenameStorageRequest request, CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                var configuration = ConfigurationService.GetStorageConfiguration();

                var storageConfiguration = configuration.GetStorage(Guid.Parse(request.StorageId));
                if (storageConfiguration is null)
                    throw new NotFoundException(ErrorStrings.StorageNotFound);

                // All entries are checked here, including the one being renamed.
                var storages = configuration.Storages;
                CheckStorageDuplicateName(storages, request.Name);

                storageConfiguration.Name = request.Name;
                // No connection test runs before Write, because only the name changes.
                configuration.Write();

                return storageConfiguration.ToStorage();
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task Delete(string storageId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var configuration = ConfigurationService.GetStorageConfiguration();

                // A missing entry gives NotFound. The id is parsed once for the check and again
                // for the removal, and text that is not a GUID throws at the first Parse.
                if (!configuration.ContainsStorage(Guid.Parse(storageId)))
                    throw new NotFoundException(ErrorStrings.StorageNotFound);

                configuration.RemoveStorage(Guid.Parse(storageId));
                configuration.Write();
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IStorageInfo> GetStorageInfo(string storageId, CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                var dbConfiguration = GetStorageConfiguration(storageId).ToDatabaseConfiguration();
                // An entry with no database name is rejected as a bad request before any
                // connection is made.
                if (string.IsNullOrEmpty(dbConfiguration.InitialCatalog))
                    throw new BadRequestException(ErrorCodes.BadRequest, ErrorStrings.InitialCatalogConnotBeEmpty);

                var dbService = DatabaseServiceFactory.Create(dbConfiguration);
                // The flag passed here is false, unlike the true used in Create and Update. Its
                // meaning is defined by the database service.
                dbService.TestConnection(false);

                // A driver built from the same configuration feeds StorageInfoFactory. Its result
                // is mapped to the API model and returned.
                var storageInfo = StorageInfoFactory.Create(DatabaseServiceFactory.CreateDriver(dbConfiguration))
                    .Get().ToStorageInfo();
                return storageInfo;
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<List<IDatabaseTemplate>> GetTemplates(string storageId,
            CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                var dbConfiguration = GetStorageConfiguration(storageId).ToDatabaseConfiguration();

                var dbService = DatabaseServiceFactory.Create(dbConfiguration);

                // Templates come from the database service for the entry's server and are mapped
                // one by one. No connection test runs first.
                var templates = dbService.GetTemplates().Select(i => i.ToDatabaseTemplate()).ToList();

                return templates;
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task CreateBlank(string storageId, string initialCatalog, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var configuration = ConfigurationService.GetStorageConfiguration();
                var storageConfiguration = configuration.GetStorage(Guid.Parse(storageId));
                if (storageConfiguration is null)
                    throw new NotFoundException(ErrorStrings.StorageNotFound);
                // The new database name is written to configuration before the database is
                // created. If CreateBlankDatabase throws, the saved entry already holds that name.
                storageConfiguration.InitialCatalog = initialCatalog;
                configuration.Write();

                // The database configuration is built after the name is set, so the service
                // targets the new catalog.
                var dbConfiguration = storageConfiguration.ToDatabaseConfiguration();

                var dbService = DatabaseServiceFactory.Create(dbConfiguration);
                dbService.CreateBlankDatabase();
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task CreateFromTemplate(string storageId, string initialCatalog,
            IDatabaseTemplate template, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var configuration = ConfigurationService.GetStorageConfiguration();

                var storageConfiguration = configuration.GetStorage(Guid.Parse(storageId));
                if (storageConfiguration is null)
                    throw new NotFoundException(ErrorStrings.StorageNotFound);
                // The template is converted before the entry changes, so a failing conversion
                // leaves configuration untouched. As in CreateBlank, the name is persisted before
                // the database is built.
                var dbTemplate = template.ToDatabaseTemplate();
                storageConfiguration.InitialCatalog = initialCatalog;
                configuration.Write();
                var dbService = DatabaseServiceFactory.Create(storageConfiguration.ToDatabaseConfiguration());
                dbService.CreateDatabaseFromTemplate(dbTemplate);
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task SetExists(string storageId, string initialCatalog, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var configuration = ConfigurationService.GetStorageConfiguration();
                var storageConfiguration = configuration.GetStorage(Guid.Parse(storageId));
                if (storageConfiguration is null)
                    throw new NotFoundException(ErrorStrings.StorageNotFound);
                // This only records the name of a database assumed to exist already. Nothing is
                // created or tested.
                storageConfiguration.InitialCatalog = initialCatalog;
                configuration.Write();
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task RecreateBlank(string storageId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                // The catalog already saved on the entry is used. No new name is set here.
                var dbConfiguration = GetStorageConfiguration(storageId).ToDatabaseConfiguration();

                var dbService = DatabaseServiceFactory.Create(dbConfiguration);

                dbService.RecreateBlankDatabase();
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task RebuildAllIndexes(string storageId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var databaseTools =
                    DatabaseServiceFactory.Create(GetStorageConfiguration(storageId).ToDatabaseConfiguration())
                        .GetDatabaseTools(false);
                // The token goes into the rebuild call as well as to Run.
                databaseTools.RebuildAllIndexes(cancellationToken);
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<List<string>> GetDatabases(IGetDatabasesRequest request, CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                // A one-off configuration is built from the request instead of a saved entry.
                // Database and schema names are empty, so only the server is addressed, and
                // nothing is saved.
                var dbConfiguration = new DatabaseConfiguration
                {
                    AuthorizationInfo = AuthorizationInfo.Create(request.UserName, request.Password),
                    DataSource = request.DataSource,
                    InitialCatalog = string.Empty,
                    Port = request.Port,
                    ProviderType = request.ProviderType.ToString(),
                    SchemaName = string.Empty
                };
                var dbService = DatabaseServiceFactory.Create(dbConfiguration);

                var dbTools = dbService.GetDatabaseTools(false);
                var dbs = dbTools.GetDatabases();
                return dbs.ToList();
            }, cancellationToken);
        }

        /// <summary>
        /// Unlike the other methods, this one is not wrapped in Run and awaits the login directly.
        /// A storage id that is not a GUID is reported as unauthorized rather than as a format
        /// error.
        /// </summary>
        public async Task<string> SignIn(string storageId, string userName, string password,
            CancellationToken cancellationToken)
        {
            if (!Guid.TryParse(storageId, out var id))
                throw new UnauthorizedException(ErrorStrings.InvalidStorageId);

            // A new API instance is created for each call, and its SessionId after login is the
            // result. SignOut later passes that id to the service's Remove.
            var api = PolynomApiService.Create();
            await api.LoginWithAdminCheckAsync(id, userName, password, true, ClientTypes.Administrator,
                UiStrings.PolynomWebAdministratorTitle, false, cancellationToken);
            return api.SessionId;
        }

        public async Task SignOut(string sessionId, CancellationToken cancellationToken)
        {
            await Run(() => { PolynomApiService.Remove(sessionId); }, cancellationToken);
        }

        public async Task ChangeAuthorizationInfo(IChangeAuthorizationInfoRequest request, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                // The lookup sits outside the try, so its failures reach the caller untranslated.
                // The credential change, the test and the write inside the try go through
                // ExceptionHandler.
                var storageConfiguration = GetStorageConfiguration(request.StorageId);
                try
                {
                    storageConfiguration.AuthorizationInfo = AuthorizationInfo.Create(request.UserName, request.Password);

                    var dbService = DatabaseServiceFactory.Create(storageConfiguration.ToDatabaseConfiguration());
                    dbService.TestConnection(true);

                    // Write is called on the storage configuration fetched again from the service.
                    // It must be the object holding the entry changed above, or the new
                    // credentials are not saved.
                    ConfigurationService.GetStorageConfiguration().Write();
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex, storageConfiguration.Name);
                }
            }, cancellationToken);
        }

        public async Task CreatePolynomUser(ICreatePolynomUserRequest request, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var storageConfiguration = GetStorageConfiguration(request.StorageId);
                try
                {
                    // The user is created through PolynomApiHelper, using the base class's service
                    // configuration and the request's credentials. The storage entry itself is
                    // neither changed nor saved.
                    PolynomApiHelper.CreateUserInStorage(GetServiceConfiguration(), storageConfiguration,
                        AuthorizationInfo.Create(request.UserName, request.Password));
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex, storageConfiguration.Name);
                }
            }, cancellationToken);
        }

        public async Task TestConnection(string storageId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var storageConfiguration = GetStorageConfiguration(storageId);
                // As in GetStorageInfo, the entry must name a database before any connection is
                // tried.
                if (string.IsNullOrEmpty(storageConfiguration.InitialCatalog))
                    throw new BadRequestException(ErrorCodes.BadRequest,
                        ErrorStrings.InitialCatalogConnotBeEmpty);
                try
                {
                    // This uses database tools on a driver rather than the database service. It
                    // checks the connection first and then the user's access, and either failure
                    // is translated with the storage name.
                    var dbTools = DatabaseToolsFactory.Create(
                        DatabaseServiceFactory.CreateDriver(storageConfiguration.ToDatabaseConfiguration()));

                    dbTools.TestConnection();
                    dbTools.CheckAccessUser();
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex, storageConfiguration.Name);
                }
            }, cancellationToken);
        }

        public async Task TestConnectionServer(string storageId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var storageConfiguration = GetStorageConfiguration(storageId);
                try
                {
                    // This runs the same service-level test as Create and Update. Unlike
                    // TestConnection, it does not require a database name.
                    var dbService = DatabaseServiceFactory.Create(storageConfiguration.ToDatabaseConfiguration());
                    dbService.TestConnection(true);
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex, storageConfiguration.Name);
                }
            }, cancellationToken);
        }

        public async Task<ICheckStorageVersion> CheckStorageVersion(string storageId,
            CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                var storageConfiguration = GetStorageConfiguration(storageId);
                try
                {
                    var dbConfiguration = storageConfiguration.ToDatabaseConfiguration();
                    var info = StorageInfoFactory.Create(DatabaseServiceFactory.CreateDriver(dbConfiguration)).Get();

                    var checkStorageVersion = new CheckStorageVersion() { StorageVersion = info.Version };

                    var appVersion =
                        WebServerEnvironment.PolynomApiVersion.Count(c => c == '.') == 2
                            ? WebServerEnvironment.PolynomApiVersion
                            : WebServerEnvironment.PolynomApiVersion.Substring(0,
                                WebServerEnvironment.PolynomApiVersion.LastIndexOf('.'));

                    checkStorageVersion.BuildVersion = new Version(appVersion);
                    checkStorageVersion.AreEqual = checkStorageVersion.StorageVersion.Equals(checkStorageVersion.BuildVersion);

                    return checkStorageVersion;
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex, storageConfiguration.Name);
                }
            }, cancellationToken);
        }

        public async Task MigrateStorage(IMigrateStorageRequest request, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                GetStorageConfiguration(request.StorageId);
            }, cancellationToken);
        }

        #endregion
    }
}
