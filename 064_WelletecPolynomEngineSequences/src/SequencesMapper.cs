/*
 * Translates sequence operations into SQL against the table named by
 * SequencesStorageBuilder.SqSequences. Each private builder produces command text and registers
 * parameter columns, and each public method binds values and runs the statement. Insert, Update,
 * Delete and ExistSequence run in a scope the caller supplies, while Get and FetchAll open their
 * own read-committed read-only scope. GetValue and GetNextValue each open a dedicated connection
 * with a serializable transaction inside Driver.Retry, so every read or increment commits on its
 * own. Exceptions from the data methods pass through ExceptionHandler, and its result is thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Sequences
{
    class SequencesMapper : Orm.DbContext.Mapper
    {
        public SequencesMapper(StorageBuilder storageBuilder) : base(storageBuilder) { }

        #region SelectByObjectId

        /// <summary>
        /// Selects all columns of the row whose object id column equals a parameter registered for
        /// that same column; shared by Get and ExistSequence.
        /// </summary>
        QueryData BuildSelectByObjectIdQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();
            var sql = table.CreateSelectCommand();
            sql.AddColumns(table.Columns);

            var objectIdColumn = table.Columns[SequencesStorageBuilder.SqObjectId];
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(objectIdColumn), ComparisonMethod.Equal, objectIdColumn.Name);

            // Registering the column here is what lets CreateParameter later bind a value under
            // the SqObjectId name.
            queryData.AddParameter(objectIdColumn);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Only the first row is read; with no row the loop never runs and null is returned. The
        /// DTO's ObjectId is the argument itself, not a value read back.
        /// </summary>
        SequenceDto Get(Guid objectId)
        {
            try
            {
                var queryData = BuildSelectByObjectIdQuery();

                using (var scope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
                {
                    scope.Open();

                    using (var query = Database.CreateQuery(scope, queryData.CommandText, 60))
                    {
                        queryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, objectId);

                        using (var reader = query.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Convert.ToInt64 accepts whatever numeric type the provider
                                // returns for the value column.
                                long value = Convert.ToInt64(reader[SequencesStorageBuilder.SqValue]);
                                var dto = new SequenceDto
                                {
                                    ObjectId = objectId,
                                    Value = value
                                };
                                return dto;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }

            return null;
        }

        /// <summary>
        /// Runs on the caller's scope instead of opening one, so the check belongs to the
        /// transaction the caller already holds; it returns true on the first row read.
        /// </summary>
        public bool ExistSequence(IReadonlyTransactionScope scope, Guid objectId)
        {
            try
            {
                var queryData = BuildSelectByObjectIdQuery();

                using (var query = Database.CreateQuery(scope, queryData.CommandText, 60))
                {
                    queryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, objectId);

                    using (var reader = query.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }

            return false;
        }

        /// <summary>
        /// A missing row gives null; otherwise the DTO is turned into a Sequence through
        /// repository.Create.
        /// </summary>
        public Sequence Get(SequencesRepository repository, Guid objectId)
        {
            try
            {
                Sequence result = null;
                var dto = Get(objectId);
                if (dto != null)
                {
                    result = repository.Create(dto);
                }

                return result;
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion

        #region SelectAll

        /// <summary>
        /// Has no filter, so FetchAll reads the whole table.
        /// </summary>
        QueryData BuildSelectAllQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();
            var sql = table.CreateSelectCommand();
            sql.AddColumns(table.Columns);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        public List<SequenceDto> FetchAll()
        {
            try
            {
                var queryData = BuildSelectAllQuery();

                using (var scope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
                {
                    scope.Open();

                    using (var query = Database.CreateQuery(scope, queryData.CommandText, 60))
                    {
                        using (var reader = query.ExecuteReader())
                        {
                            // An empty table yields an empty list, not null.
                            var items = new List<SequenceDto>();
                            while (reader.Read())
                            {
                                // Unlike Get, which reuses its argument, the id here is read from
                                // the row and converted by the driver.
                                var objectId = Driver.ConvertToGuid(reader[SequencesStorageBuilder.SqObjectId]);
                                long value = Convert.ToInt64(reader[SequencesStorageBuilder.SqValue]);
                                var dto = new SequenceDto
                                {
                                    ObjectId = objectId,
                                    Value = value
                                };
                                items.Add(dto);
                            }
                            return items;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion

        #region GetValue

        /// <summary>
        /// Selects only the value column for one id, so ExecuteScalar in GetValue returns that
        /// single value.
        /// </summary>
        QueryData BuildGetValueByObjectIdQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();
            var sql = table.CreateSelectCommand();

            sql.AddColumn(table.Columns[SequencesStorageBuilder.SqValue]);
            var objectIdColumn = table.Columns[SequencesStorageBuilder.SqObjectId];
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(objectIdColumn), ComparisonMethod.Equal, objectIdColumn.Name);

            queryData.AddParameter(objectIdColumn);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Runs outside any caller transaction: each attempt made through Driver.Retry opens its
        /// own connection and serializable transaction, reads the value and commits.
        /// </summary>
        public long GetValue(Sequence sequence)
        {
            try
            {
                return Driver.Retry<long>(() =>
                {
                    using (var connection = Driver.CreateConnection())
                    {
                        Driver.OpenConnection(connection);

                        using (var transaction = Driver.BeginTransaction(connection, IsolationLevel.Serializable))
                        {
                            var queryData = BuildGetValueByObjectIdQuery();
                            long result;

                            using (var query = Database.CreateQuery(connection, transaction, queryData.CommandText, 60))
                            {
                                queryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, sequence.ObjectId);

                                // If ExecuteScalar returns null because no row matches,
                                // Convert.ToInt64 turns it into 0.
                                result = Convert.ToInt64(query.ExecuteScalar());
                            }

                            transaction.Commit();
                            return result;
                        }
                    }
                });
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion

        #region GetNextValue

        /// <summary>
        /// Builds an UPDATE that adds 1 to the value column of the row with the given id;
        /// GetNextValue pairs it with the select below to read the new value back.
        /// </summary>
        QueryData BuildUpdateNextValueByIdQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();
            var sql = table.CreateUpdateCommand();

            var objectValueColumn = table.Columns[SequencesStorageBuilder.SqValue];
            sql.AddColumn(objectValueColumn);
            sql.AddIncrement(table.Columns[SequencesStorageBuilder.SqValue], 1);

            var objectIdColumn = table.Columns[SequencesStorageBuilder.SqObjectId];
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(objectIdColumn), ComparisonMethod.Equal, objectIdColumn.Name);
            queryData.AddParameter(objectIdColumn);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Builds the same value-only select as BuildGetValueByObjectIdQuery.
        /// </summary>
        QueryData BuildGetNextValueByIdQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();

            var objectIdColumn = table.Columns[SequencesStorageBuilder.SqObjectId];
            var sql = table.CreateSelectCommand();

            sql.AddColumn(table.Columns[SequencesStorageBuilder.SqValue]);
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(objectIdColumn), ComparisonMethod.Equal, objectIdColumn.Name);

            queryData.AddParameter(objectIdColumn);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Increment and read share one serializable transaction on a private connection, so the
        /// value returned is the one this call produced. Example: a stored 41 becomes 42, and 42 is
        /// returned. With no matching row the update changes nothing, and the read yields 0 if
        /// ExecuteScalar returns null. Sequence.GetNextValue turns that 0 into
        /// NeedRefreshObjectSpaceCoreException.
        /// </summary>
        public long GetNextValue(Sequence sequence)
        {
            try
            {
                return Driver.Retry<long>(() =>
                {
                    using (var connection = Driver.CreateConnection())
                    {
                        Driver.OpenConnection(connection);

                        using (var transaction = Driver.BeginTransaction(connection, IsolationLevel.Serializable))
                        {
                            var updateQueryData = BuildUpdateNextValueByIdQuery();

                            using (var query = Database.CreateQuery(connection, transaction, updateQueryData.CommandText, 60))
                            {
                                updateQueryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, sequence.ObjectId);
                                // The update must run before the select so the read sees the
                                // incremented value within the same transaction.
                                query.ExecuteNonQuery();
                            }
                            var getQueryData = BuildGetNextValueByIdQuery();
                            long result;
                            using (var query = Database.CreateQuery(connection, transaction, getQueryData.CommandText, 60))
                            {
                                getQueryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, sequence.ObjectId);

                                result = Convert.ToInt64(query.ExecuteScalar());
                            }

                            // The increment is committed on this separate connection, so it is not
                            // part of any transaction the caller holds and is not undone if that
                            // transaction rolls back.
                            transaction.Commit();
                            return result;
                        }
                    }
                });
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Registers parameters for both the id and the value columns, which Insert then binds by
        /// name.
        /// </summary>
        QueryData BuildInsertQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();

            var sql = table.CreateInsertCommand();
            queryData.AddParameter(table.Columns[SequencesStorageBuilder.SqObjectId]);
            queryData.AddParameter(table.Columns[SequencesStorageBuilder.SqValue]);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// The stored value comes from Sequence.GetValue, which locks on the repository, so the row
        /// gets the cached value as it is at this moment.
        /// </summary>
        public void Insert(ITransactionScope scope, Sequence sequence)
        {
            try
            {
                var queryData = BuildInsertQuery();

                using (var query = Database.CreateQuery(scope, queryData.CommandText, 60))
                {
                    queryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, sequence.ObjectId);
                    queryData.CreateParameter(query, SequencesStorageBuilder.SqValue, sequence.GetValue());

                    query.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Sets the value column through a parameter for one object id; the value parameter is
        /// registered before the id parameter, and Update binds both by column name.
        /// </summary>
        QueryData BuildUpdateValueQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();
            var sql = table.CreateUpdateCommand();

            var objectValueColumn = table.Columns[SequencesStorageBuilder.SqValue];
            sql.AddColumn(objectValueColumn);
            queryData.AddParameter(objectValueColumn);

            var objectIdColumn = table.Columns[SequencesStorageBuilder.SqObjectId];            
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(objectIdColumn), ComparisonMethod.Equal, objectIdColumn.Name);
            queryData.AddParameter(objectIdColumn);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Writes an absolute value in the caller's scope; if no row has the id, nothing is updated
        /// and the affected-row count is not checked.
        /// </summary>
        public void Update(ITransactionScope scope, Guid objectId, long value)
        {
            try
            {
                var queryData = BuildUpdateValueQuery();

                using (var query = Database.CreateQuery(scope, queryData.CommandText, 60))
                {
                    queryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, objectId);
                    queryData.CreateParameter(query, SequencesStorageBuilder.SqValue, value);

                    query.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion

        #region DeleteByObjectId
        
        QueryData BuildDeleteByObjectIdQuery()
        {
            var table = GetTable(SequencesStorageBuilder.SqSequences);
            var queryData = new QueryData();

            var sql = table.CreateDeleteCommand();

            var objectIdColumn = table.Columns[SequencesStorageBuilder.SqObjectId];
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(objectIdColumn), ComparisonMethod.Equal, objectIdColumn.Name);

            queryData.AddParameter(objectIdColumn);

            queryData.CommandText = sql.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Deletes within the caller's scope; an unknown id deletes nothing, and the affected-row
        /// count is not checked.
        /// </summary>
        public void Delete(ITransactionScope scope, Guid objectId)
        {
            try
            {
                var queryData = BuildDeleteByObjectIdQuery();

                using (var query = Database.CreateQuery(scope, queryData.CommandText, 60))
                {
                    queryData.CreateParameter(query, SequencesStorageBuilder.SqObjectId, objectId);

                    query.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion
    }
}
