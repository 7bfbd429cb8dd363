/*
 * Wraps one storage's database driver, full runtime model and database tools to clear, create or
 * delete storage, schemas and sessions. It also runs check operations driven by text commands
 * passed to MakeOperation. "Integrity" or "Objects" creates an operation and returns its id as
 * text. "Run <id> <param>", "GetInfo <id>", "Percent <id>" and "IsDone <id>" act on an operation
 * already created. Operations stay in a lock-guarded dictionary until Dispose disposes them.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Config;
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Service.Repair.Ops;
using Config = Welletec.Polynom.StorageService;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.StorageService.DbService.Helpers;

namespace Welletec.Polynom.Api.Service.Internal.StorageTool;

class StorageToolData : IDisposable
{
    readonly IRunTimeModelManager _modelManager;
    readonly IDatabaseTools _databaseTools;
    /// <summary>
    /// Incremented inside the lock before use, so the first operation gets id 1, the next 2, and so
    /// on.
    /// </summary>
    int _operationId;
    readonly Dictionary<int, StorageToolOperationData> _operations = new();

    readonly IStorageConfiguration _storageConfiguration;

    public StorageToolData(IStorageConfiguration storageConfiguration)
    {
        // When the credentials equal this fixed marker pair, the configuration is reloaded by name
        // before the driver and _storageConfiguration are set from it.
        if (storageConfiguration.AuthorizationInfo.UserName == "{FE6381D0-6B70-466C-A5EC-0F1C782FAD6A}" && storageConfiguration.AuthorizationInfo.Password == "{AEB93607-D942-4AA3-974F-E827E7A10012}")
        {
            // не очень красиво, но позволяет достаточно безболезненно обойти ошибку неправильной конфигурации
            // при создании базы
            storageConfiguration = ConfigurationFactory.GetStorageConfiguration(storageConfiguration.Name);
        }
        var driver = DatabaseServiceFactory.CreateDriver(ToDatabaseConfiguration(storageConfiguration));
        _modelManager = DatabaseServiceFactory.CreateFullModelManager();
        _databaseTools = DatabaseToolsFactory.Create(driver);
        _storageConfiguration = storageConfiguration;
    }

    /// <summary>
    /// Copies only the connection fields, from authorization through schema name, into a new
    /// DatabaseConfiguration.
    /// </summary>
    public static DatabaseConfiguration ToDatabaseConfiguration(IStorageConfiguration configuration)
    {
        return new DatabaseConfiguration()
        {
            AuthorizationInfo = configuration.AuthorizationInfo,
            DataSource = configuration.DataSource,
            InitialCatalog = configuration.InitialCatalog,
            Name = configuration.Name,
            Port = configuration.Port,
            ProviderType = configuration.ProviderType,
            SchemaName = configuration.SchemaName
        };
    }

    public void ClearStorage()
    {
        // Concurrency data is cleared first, then the stored data; the storage is then refilled
        // with its starting contents for the full model.
        ConcurrencyManagerFactory.ClearData(_databaseTools.Driver);
        _databaseTools.ClearData();
        ObjectSpaceFactory.StartingFillingStorage(_databaseTools.Driver, _modelManager);
    }

    public void CreateStorage()
    {
        ObjectSpaceFactory.CreateStorage(_databaseTools.Driver, _modelManager);
    }

    public void DeleteStorage()
    {
        ConcurrencyManagerFactory.ClearData(_databaseTools.Driver);
        // Drops the tools' own schema; DropSchema below does the same for any named schema.
        _databaseTools.DropSchema(_databaseTools.SchemaName);
    }

    public void DeleteAllSessions()
    {
        // Each active session is deleted one at a time by its id.
        var repository = new SessionInfoRepository(_databaseTools.Driver);
        var sessions = repository.GetActiveSessions();
        foreach (var session in sessions)
        {
            repository.DeleteSession(session.Id);
        }
    }

    public void ClearData()
    {
        ConcurrencyManagerFactory.ClearData(_databaseTools.Driver);
    }

    public void DropSchema(string schemaName)
    {
        ConcurrencyManagerFactory.ClearData(_databaseTools.Driver);
        _databaseTools.DropSchema(schemaName);
    }

    /// <summary>
    /// Each operation gets its own object space, with fresh session info and a new id generator.
    /// </summary>
    IObjectSpace CreateObjectSpace() => ObjectSpaceFactory.Create(_databaseTools.Driver, SessionInfoFactory.Create(), _modelManager, new ObjectIdGenerator());

    string CreateOperation(string operationType)
    {
        lock (_operations)
        {
            // The whole command is matched, so only the bare word "Integrity" or "Objects" creates
            // an operation. Anything else throws ArgumentException.
            StorageToolOperationData operation = operationType switch
            {
                "Integrity" => new IntegrityCheckOperationData(++_operationId, CreateObjectSpace()),
                "Objects" => new ObjectsCheckOperationData(++_operationId, CreateObjectSpace()),
                _ => throw new ArgumentException(nameof(operationType)),
            };
            _operations.Add(operation.Id, operation);
            return operation.Id.ToString();
        }
    }

    StorageToolOperationData GetOperation(int id)
    {
        lock (_operations)
        {
            // An unknown id throws KeyNotFoundException from the dictionary indexer.
            return _operations[id];
        }
    }

    public string MakeOperation(string operationType)
    {
        // For "Run 3 abc", the parts are "Run", "3" and "abc", and operation 3 runs with "abc".
        // Extra spaces are dropped. A missing part throws IndexOutOfRangeException, and a
        // non-numeric id throws FormatException.
        string[] subValues = operationType.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (subValues[0])
        {
            case "Integrity" or "Objects":
                return CreateOperation(operationType);

            case "Run":
                GetOperation(int.Parse(subValues[1])).Run(subValues[2]);
                // Run returns no text; progress is read back with Percent, IsDone or GetInfo.
                return null;

            case "GetInfo":
                return GetOperation(int.Parse(subValues[1])).GetInfo();

            case "Percent":
                return GetOperation(int.Parse(subValues[1])).Percent.ToString();

            case "IsDone":
                // The result is the text "True" or "False".
                return GetOperation(int.Parse(subValues[1])).IsDone().ToString();

            default:
                throw new ArgumentException(nameof(operationType));
        }
    }

    public void Dispose()
    {
        // Disposes every operation created so far. Entries stay in the dictionary.
        foreach (var operation in _operations.Values)
        {
            operation.Dispose();
        }
    }

    public void CreateBlankDatabase(DatabaseServiceFieldsRecords databaseServiceFieldsRecords)
    {
        // Builds the database service from the stored configuration and sets the data and log
        // paths before creating the database.
        var databaseService = DatabaseServiceFactory.Create(_storageConfiguration.ToDatabaseConfiguration());
        databaseService.DataPath = databaseServiceFieldsRecords.DataPath;
        databaseService.LogPath = databaseServiceFieldsRecords.LogPath;
        databaseService.CreateBlankDatabase();
    }

    public void CreateBlankDatabase()
    {
        var databaseService = DatabaseServiceFactory.Create(_storageConfiguration.ToDatabaseConfiguration());
        // Creates the database without setting DataPath or LogPath.
        databaseService.CreateBlankDatabase();
    }
}
