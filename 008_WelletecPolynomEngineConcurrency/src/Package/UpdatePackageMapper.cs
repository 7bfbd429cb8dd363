/*
 * Reads, inserts and deletes update-package rows in the MU_CHANGEDATAPACKET table, building each
 * SQL command from the table metadata on every call. Each command binds parameters named after
 * their columns and runs under the base Locker. A read returns ready rows from other sessions that
 * are newer than a given time, in creation order. An insert stamps the row with the database's
 * current time. A delete removes ready rows older than a cutoff.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Concurrency.Package;

internal class UpdatePackageMapper : Mapper
{
    public UpdatePackageMapper(StorageBuilder storageBuilder, UpdatePackageFactory updatePackageFactory)
        : base(storageBuilder)
    {
        UpdatePackageFactory = updatePackageFactory;
    }

    public UpdatePackageFactory UpdatePackageFactory { get; }

    /// <summary>
    /// Builds conditions that exclude the given session, keep rows newer than the given time and
    /// require READY to equal the given value, ordered by CREATETIME; each parameter is named after
    /// its column.
    /// </summary>
    private QueryData BuildGetQuery()
    {
        var query = new QueryData();
        var table = GetTable(UpdatePackageStorageBuilder.MuChangeDataPacket);
        var connection = table.CreateSelectCommand();
        connection.AddColumns(table.Columns);

        var sesionId = table.Columns[UpdatePackageStorageBuilder.MuSessionId];
        connection.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(sesionId), ComparisonMethod.NotEqual, sesionId.Name);
        query.AddParameter(sesionId);

        var createTime = table.Columns[UpdatePackageStorageBuilder.MuCreateTime];
        connection.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(createTime), ComparisonMethod.GreaterThan, createTime.Name);
        query.AddParameter(createTime);

        var ready = table.Columns[UpdatePackageStorageBuilder.MuReady];
        connection.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(ready), ComparisonMethod.Equal, ready.Name);
        query.AddParameter(ready);

        connection.OrderBy.AddColumn(createTime);
        query.CommandText = connection.ToCommandText();
        return query;
    }

    /// <summary>
    /// Runs in a read-only ReadCommitted scope. Ids in skipPackets are filtered out on the client
    /// after the rows are read, and every row is tagged ReadWrite whatever mode it was written
    /// with. Exceptions pass through ExceptionHandler and the result is thrown.
    /// </summary>
    public List<UpdatePackageData> GetUpdatePackages(Guid sessionId, HashSet<Guid> skipPackets, DateTime minCreateTime)
    {
        lock (Locker)
        {
            var result = new List<UpdatePackageData>();
            try
            {
                var query = BuildGetQuery();
                using (var scope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
                {
                    scope.Open();
                    using var command = Database.CreateQuery(scope, query.CommandText, 60);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuSessionId, sessionId);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuCreateTime, minCreateTime);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuReady, 1);
                    using var reader = command.ExecuteReader(5);
                    // Column ordinals are resolved once, before the row loop.
                    var ibody = reader.GetOrdinal(UpdatePackageStorageBuilder.MuBody);
                    // Literal "ID" matches the primary key column created by
                    // UpdatePackageStorageBuilder.
                    var iid = reader.GetOrdinal("ID");
                    var iownerId = reader.GetOrdinal(UpdatePackageStorageBuilder.MuOwnerId);
                    var isessionId = reader.GetOrdinal(UpdatePackageStorageBuilder.MuSessionId);
                    var istorageHash = reader.GetOrdinal(UpdatePackageStorageBuilder.MuStorageHash);
                    var icreateTime = reader.GetOrdinal(UpdatePackageStorageBuilder.MuCreateTime);

                    while (reader.Read())
                    {
                        // The id is checked before the other columns, so skipped rows never have
                        // their body read.
                        var packageId = Driver.ConvertToGuid(reader[iid]);
                        if (skipPackets.Contains(packageId))
                        {
                            continue;
                        }

                        var packageOwnerId = Driver.ConvertToGuid(reader[iownerId]);
                        var packageSessionId = Driver.ConvertToGuid(reader[isessionId]);
                        var storageHash = Driver.ConvertToGuid(reader[istorageHash]);
                        var createTime = Convert.ToDateTime(reader[icreateTime]);
                        var body = Driver.GetBinaryValue(reader, ibody);
                        var package = new UpdatePackageData(packageId, packageOwnerId, packageSessionId, createTime,
                            storageHash, body, ConcurrencyMode.ReadWrite);
                        result.Add(package);
                    }

                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }
    }

    /// <summary>
    /// The insert command carries a parameter for each of the seven table columns.
    /// </summary>
    private QueryData BuildInsertQuery()
    {
        var query = new QueryData();
        var table = GetTable(UpdatePackageStorageBuilder.MuChangeDataPacket);
        var connection = table.CreateInsertCommand();

        var column = table.Columns["ID"];
        query.AddParameter(column);

        column = table.Columns[UpdatePackageStorageBuilder.MuOwnerId];
        query.AddParameter(column);

        column = table.Columns[UpdatePackageStorageBuilder.MuSessionId];
        query.AddParameter(column);

        column = table.Columns[UpdatePackageStorageBuilder.MuStorageHash];
        query.AddParameter(column);

        column = table.Columns[UpdatePackageStorageBuilder.MuCreateTime];
        query.AddParameter(column);

        column = table.Columns[UpdatePackageStorageBuilder.MuReady];
        query.AddParameter(column);

        column = table.Columns[UpdatePackageStorageBuilder.MuBody];
        query.AddParameter(column);

        query.CommandText = connection.ToCommandText();

        return query;
    }

    /// <summary>
    /// Returns null once disposed. The body is serialized through the factory, and the database
    /// time is fetched even when writeToDb is false. The command runs in the caller's scope, and
    /// this method does not call Complete on it.
    /// </summary>
    public UpdatePackageData Insert(ITransactionScope scope, UpdatePackage package, bool writeToDb)
    {
        if (IsDisposed)
        {
            return null;
        }

        var packageData = new UpdatePackageData(package.Id, package.OwnerId, package.SessionId, package.CreateTime,
            package.StorageHash, UpdatePackageFactory.BodyToByte(package.Body), package.ConcurrencyMode);

        var time = DatabaseTools.GetDatabaseNow();

        if (writeToDb)
        {
            lock (Locker)
            {
                try
                {
                    var query = BuildInsertQuery();
                    using var command = Database.CreateQuery(scope, query.CommandText, 60);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuBody, packageData.Body);
                    query.CreateParameter(command, "ID", package.Id);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuOwnerId, package.OwnerId);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuSessionId, package.SessionId);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuStorageHash, package.StorageHash);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuReady, 1);
                    query.CreateParameter(command, UpdatePackageStorageBuilder.MuCreateTime, time);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            }
        }

        package.CreateTime = time;
        // The package and its data share the same CreateTime as the row, so readers comparing
        // against DbLastUpdateTime see consistent times.
        packageData.CreateTime = time;
        return packageData;
    }

    /// <summary>
    /// Builds conditions that match ready rows created before the given time.
    /// </summary>
    private QueryData BuildDeleteQuery()
    {
        var query = new QueryData();
        var table = GetTable(UpdatePackageStorageBuilder.MuChangeDataPacket);
        var connection = table.CreateDeleteCommand();

        var ready = table.Columns[UpdatePackageStorageBuilder.MuReady];
        query.AddParameter(ready);
        connection.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(ready), ComparisonMethod.Equal, ready.Name);

        var createTime = table.Columns[UpdatePackageStorageBuilder.MuCreateTime];
        query.AddParameter(createTime);
        connection.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(createTime), ComparisonMethod.LessThan, createTime.Name);

        query.CommandText = connection.ToCommandText();
        return query;
    }

    /// <summary>
    /// DateTime.MinValue is treated as nothing to delete. The delete runs in its own ReadCommitted
    /// scope, which is completed after the command.
    /// </summary>
    public void Delete(DateTime minRefreshTime)
    {
        if (IsDisposed || minRefreshTime == DateTime.MinValue)
        {
            return;
        }

        lock (Locker)
        {
            try
            {
                var query = BuildDeleteQuery();
                using (var scope = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
                {
                    scope.Open();
                    using (var command = Database.CreateQuery(scope, query.CommandText, 60))
                    {
                        query.CreateParameter(command, UpdatePackageStorageBuilder.MuReady, 1);
                        query.CreateParameter(command, UpdatePackageStorageBuilder.MuCreateTime, minRefreshTime);
                        command.ExecuteNonQuery();
                    }
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }
    }
}
