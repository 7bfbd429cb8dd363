/*
 * Hands out per-class object identifiers stored in the generators table. The constructor derives a
 * database mutex name once from the storage id. GetObjectId runs inside the driver's retry helper,
 * and each attempt opens a read-committed transaction and takes the mutex unless the caller is
 * exclusive. It then reads the current OID for the class and writes back OID plus step, by update
 * or by insert, releases the mutex and commits. The value read before the increment is returned,
 * and the three private builders produce the select, update and insert commands with parameters
 * named after the columns.
 */
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using System.Data;
using Welletec.Polynom.Engine.Common.Search;

namespace Welletec.Polynom.Engine.Concurrency.Generators
{
    public class GeneratorsMapper : Mapper
    {
        /// <summary>
        /// Name of the mutex that serialises non-exclusive identifier updates; fixed at
        /// construction and shared by every GetObjectId call on this instance.
        /// </summary>
        private readonly string _generatorsMutex;

        public GeneratorsMapper(StorageBuilder storageBuilder) : base(storageBuilder)
        {
            using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
            {
                transaction.Open();
                // The name is the storage id plus 2 as decimal text, for example storage id 40
                // gives "42".
                _generatorsMutex = (transaction.GetStorageId() + 2).ToString();
            }
        }

        /// <summary>
        /// Reserves nextObjectIdStep identifiers for classId and returns the first. For example,
        /// with a stored OID of 100 and a step of 10, the row becomes 110 and 100 is returned; with
        /// no row yet, a row holding 10 is inserted and 0 is returned. Throws
        /// InvalidOperationException when no attempt commits.
        /// </summary>
        public int GetObjectId(int classId, int nextObjectIdStep, bool isExclusive)
        {
            var objectId = 0;
            var valid = false;
            // The lambda may run more than once. valid becomes true only at the end of an attempt
            // that reached Complete, so an attempt that returns early or throws leaves it false.
            Driver.Retry(() =>
            {
                using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
                {
                    transaction.Open();

                    // When the mutex cannot be taken, the attempt returns without writing or
                    // committing and leaves valid false; an exclusive caller skips the mutex
                    // entirely.
                    if (!isExclusive && !transaction.LockMutex(_generatorsMutex))
                    {
                        return;
                    }

                    try
                    {
                        bool valueNotNull;
                        using (var selectCommand = transaction.CreateCommand())
                        {
                            BuildSelectObjectIdQuery(selectCommand, classId);

                            using (var reader = selectCommand.ExecuteReader())
                            {
                                // A false Read means the class has no row yet, which selects the
                                // insert path below instead of the update.
                                valueNotNull = reader.Read();
                                if (valueNotNull)
                                {
                                    objectId = Convert.ToInt32(reader[GeneratorsStorageBuilder.ObjectIdColumn]);
                                }
                            }
                        }

                        // The stored value is advanced by the step, while objectId keeps the
                        // pre-increment value that the method returns.
                        var newObjectId = objectId + nextObjectIdStep;
                        using(var command = transaction.CreateCommand())
                        {
                            if (valueNotNull)
                            {
                                BuildUpdateObjectIdQuery(command, classId, newObjectId);
                            }
                            else
                            {
                                BuildInsertObjectIdQuery(command, classId, newObjectId);
                            }
                            command.ExecuteNonQuery();
                        }
                    }
                    finally
                    {
                        // Runs in finally so that a failing query does not leave the mutex held.
                        // The mutex is released before the transaction completes.
                        if (!isExclusive)
                        {
                            transaction.UnlockMutex(_generatorsMutex);
                        }

                    }

                    // Reached only when no exception escaped the try block, so valid marks a
                    // committed update.
                    transaction.Complete();
                    valid = true;
                }
            }, 25, 200, null);

            if (!valid)
            {
                throw new InvalidOperationException("Can't update object identifier.");
            }

            return objectId;
        }

        /// <summary>
        /// Builds an INSERT of the OID and CID columns from the table's command builder, then adds
        /// the parameters, named by the column constants, with their values.
        /// </summary>
        private void BuildInsertObjectIdQuery(IDbCommand dbCommand, int classId, int objectId)
        {
            var queryData = new QueryData();

            var table = GetTable(GeneratorsStorageBuilder.GeneratorsTable);
            var insertCommandBuilder = table.CreateInsertCommand();

            var column = table.Columns[GeneratorsStorageBuilder.ObjectIdColumn];
            queryData.AddParameter(column);

            column = table.Columns[GeneratorsStorageBuilder.ClassIdColumn];
            queryData.AddParameter(column);


            queryData.CommandText = insertCommandBuilder.ToCommandText();
            dbCommand.CommandText = queryData.CommandText;
            
            Driver.CreateParameter(dbCommand, GeneratorsStorageBuilder.ObjectIdColumn, DbType.Int32, objectId);
            Driver.CreateParameter(dbCommand, GeneratorsStorageBuilder.ClassIdColumn, DbType.Int32, classId);
        }

        /// <summary>
        /// Builds an UPDATE that sets OID on the row whose CID equals the CID parameter.
        /// </summary>
        private void BuildUpdateObjectIdQuery(IDbCommand dbCommand, int classId, int objectId)
        {
            var queryData = new QueryData();

            var table = GetTable(GeneratorsStorageBuilder.GeneratorsTable);
            var updateCommandBuilder = table.CreateUpdateCommand();

            var column = table.Columns[GeneratorsStorageBuilder.ObjectIdColumn];
            updateCommandBuilder.AddColumn(column);
            queryData.AddParameter(column);

            column = table.Columns[GeneratorsStorageBuilder.ClassIdColumn];
            queryData.AddParameter(column);

            // The condition compares the CID column with a parameter named after that column,
            // matching the parameter created below.
            updateCommandBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column),
                ComparisonMethod.Equal, column.Name);
            queryData.CommandText = updateCommandBuilder.ToCommandText();
            dbCommand.CommandText = queryData.CommandText;

            Driver.CreateParameter(dbCommand, GeneratorsStorageBuilder.ObjectIdColumn, DbType.Int32, objectId);
            Driver.CreateParameter(dbCommand, GeneratorsStorageBuilder.ClassIdColumn, DbType.Int32, classId);
        }

        /// <summary>
        /// Builds a select of OID for one CID, marked ForUpdate, so that it can be read and then
        /// rewritten in the same transaction.
        /// </summary>
        private void BuildSelectObjectIdQuery(IDbCommand dbCommand, int classId)
        {
            var queryData = new QueryData();

            var table = GetTable(GeneratorsStorageBuilder.GeneratorsTable);
            var selectCommandBuilder = table.CreateSelectCommand();
            selectCommandBuilder.ForUpdate = true;

            selectCommandBuilder.AddColumn(table.Columns[GeneratorsStorageBuilder.ObjectIdColumn]);

            var column = table.Columns[GeneratorsStorageBuilder.ClassIdColumn];
            queryData.AddParameter(column);

            selectCommandBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column),
                ComparisonMethod.Equal, column.Name);
            queryData.CommandText = selectCommandBuilder.ToCommandText();
            dbCommand.CommandText = queryData.CommandText;

            Driver.CreateParameter(dbCommand, GeneratorsStorageBuilder.ClassIdColumn, DbType.Int32, classId);
        }
    }

}
