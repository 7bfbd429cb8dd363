/*
 * Reads, inserts and updates the storage-info system table row that holds a storage's short id,
 * creation date and version. The factory checks the driver and builds a repository. The mapper
 * builds each SQL command from the table's column metadata, registers the parameters by column
 * name and binds values under those names. Each command runs inside a ReadCommitted scope from the
 * driver. Every public mapper method passes any exception to ExceptionHandler and throws whatever
 * that returns.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System.Data;

namespace Welletec.Polynom.Engine.Storage
{
    public static class StorageInfoFactory
    {
        /// <summary>
        /// The null check happens here, so a missing driver fails at creation and not later inside
        /// the repository.
        /// </summary>
        public static StorageInfoRepository Create(IDriver driver)
        {
            if (driver == null) throw new ArgumentNullException(nameof(driver));
            return new StorageInfoRepository(driver);
        }
    }

    internal class StorageInfoMapper : Mapper
    {
        public StorageInfoMapper(StorageBuilder storageBuilder) : base(storageBuilder)
        {
        }

        /// <summary>
        /// Builds a SELECT of all columns with the condition ID equal to a parameter named after
        /// the ID column, and sets the query's text. AddParameter registers the ID column before
        /// the text is generated, and id is then bound under the name "ID".
        /// </summary>
        private void BuildGetStorageInfoQuery(IQuery query, int id)
        {
            QueryData queryData = new();
            var storageTable = GetTable(StorageInfoStorageBuilder.SysStorageInfo);
            var sqlSelectBuilder = storageTable.CreateSelectCommand();
            sqlSelectBuilder.AddColumns(storageTable.Columns);
            var idcol = storageTable.Columns["ID"];
            queryData.AddParameter(idcol);
            sqlSelectBuilder.Where.ConditionTree.Add(Common.Search.LogicalOperator.And, new ColumnInfo(idcol), Common.Search.ComparisonMethod.Equal, idcol.Name);
            queryData.CommandText = sqlSelectBuilder.ToCommandText();
            query.SetCommandText(queryData.CommandText);
            queryData.CreateParameter(query, "ID", id);
        }

        /// <summary>
        /// ShortId is set from storageId before the read, so a missing row still yields an object.
        /// Example: Get(3) with no matching row returns ShortId 3 with DateOfCreation and Version
        /// left at their defaults. Only the first row read is used.
        /// </summary>
        public StorageInfo Get(int storageId)
        {
            try
            {
                StorageInfo result = new()
                {
                    ShortId = storageId
                };
                using (var readonlyTransactionScope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
                {
                    readonlyTransactionScope.Open();
                    using var query = Database.CreateQuery(readonlyTransactionScope, 60);
                    BuildGetStorageInfoQuery(query, storageId);
                    var reader = query.ExecuteReader();
                    try
                    {
                        if (reader.Read())
                        {
                            result.DateOfCreation = Convert.ToDateTime(reader[StorageInfoStorageBuilder.SysDateOfCreation]);
                            // System.Version rejects text that is not in
                            // major.minor[.build[.revision]] form, so a malformed or empty stored
                            // value throws here and ends in ExceptionHandler.
                            result.Version = new Version(Convert.ToString(reader[StorageInfoStorageBuilder.SysVersion]));
                        }
                    }
                    finally
                    {
                        // The reader is not in a using block, so the reader is closed here even
                        // when a conversion above throws.
                        reader?.Close();
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Registers ID, creation date and version as parameters, and the command text comes from
        /// the insert builder. Insert then binds values under these same names.
        /// </summary>
        private QueryData BuildInsertStorageInfoQuery()
        {
            QueryData queryData = new();
            var storageTable = GetTable(StorageInfoStorageBuilder.SysStorageInfo);
            var commandBuilder = storageTable.CreateInsertCommand();
            var idcol = storageTable.Columns["ID"];
            queryData.AddParameter(idcol);
            idcol = storageTable.Columns[StorageInfoStorageBuilder.SysDateOfCreation];
            queryData.AddParameter(idcol);
            idcol = storageTable.Columns[StorageInfoStorageBuilder.SysVersion];
            queryData.AddParameter(idcol);
            queryData.CommandText = commandBuilder.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// value.Version is dereferenced for ToString, so a StorageInfo with no Version throws
        /// before anything executes.
        /// </summary>
        public void Insert(StorageInfo value)
        {
            try
            {
                var queryData = BuildInsertStorageInfoQuery();
                using (var transactionScope = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
                {
                    transactionScope.Open();
                    using (var query = Database.CreateQuery(transactionScope, queryData.CommandText, 60))
                    {
                        queryData.CreateParameter(query, "ID", value.ShortId);
                        queryData.CreateParameter(query, StorageInfoStorageBuilder.SysVersion, value.Version.ToString());
                        queryData.CreateParameter(query, StorageInfoStorageBuilder.SysDateOfCreation, value.DateOfCreation);
                        query.ExecuteNonQuery();
                        // Complete is reached only after ExecuteNonQuery returns, so a failing
                        // insert never marks the scope complete.
                        transactionScope.Complete();
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Creation date and version are the SET values. ID is registered as well because the WHERE
        /// clause compares the ID column with a parameter of the same name, so only rows whose ID
        /// equals value.ShortId change.
        /// </summary>
        private QueryData BuildUpdateStorageInfoQuery()
        {
            QueryData queryData = new();
            var storageTable = GetTable(StorageInfoStorageBuilder.SysStorageInfo);
            var commandBuilder = storageTable.CreateUpdateCommand();
            var idcol = storageTable.Columns[StorageInfoStorageBuilder.SysDateOfCreation];
            queryData.AddParameter(idcol);
            idcol = storageTable.Columns[StorageInfoStorageBuilder.SysVersion];
            queryData.AddParameter(idcol);
            idcol = storageTable.Columns["ID"];
            queryData.AddParameter(idcol);
            commandBuilder.Where.ConditionTree.Add(Common.Search.LogicalOperator.And, new ColumnInfo(idcol), Common.Search.ComparisonMethod.Equal, idcol.Name);
            queryData.CommandText = commandBuilder.ToCommandText();
            return queryData;
        }

        public void Update(StorageInfo value)
        {
            try
            {
                var queryData = BuildUpdateStorageInfoQuery();
                using (var transactionScope = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
                {
                    transactionScope.Open();
                    using (var query = Database.CreateQuery(transactionScope, queryData.CommandText, 60))
                    {
                        queryData.CreateParameter(query, "ID", value.ShortId);
                        queryData.CreateParameter(query, StorageInfoStorageBuilder.SysDateOfCreation, value.DateOfCreation);
                        queryData.CreateParameter(query, StorageInfoStorageBuilder.SysVersion, value.Version.ToString());
                        // The affected-row count is ignored, so updating an ID that has no row
                        // changes nothing and raises no error here.
                        query.ExecuteNonQuery();
                        transactionScope.Complete();
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }
    }
}
