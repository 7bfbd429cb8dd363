/*
 * Reads and writes rows of the default-right table, where each row pairs a class id and an object
 * id with an integer right value. Every read method builds its SQL first, then runs inside
 * Driver.Retry: it opens a read-committed, read-only scope from the repository for the current
 * attempt, and passes any exception through ExceptionHandler before throwing the result. Reads
 * either return their result directly (a set of class ids or a single Right) or add rows into a
 * DefaultRightCollection the caller supplies. The write methods run in a transaction scope the
 * caller owns. They build one statement, run it once per entry and do not retry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
    internal class DefaultRightMapper : RightMapperAbstract
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor, and this class declares no fields
        /// of its own.
        /// </summary>
        public DefaultRightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository)
            : base(storageBuilder, accessControlRepository)
        {
        }

        /// <summary>
        /// Returns the distinct class ids found in the default-right table. Many objects of one
        /// class give one entry, and an empty table gives an empty set.
        /// </summary>
        public HashSet<int> GetClassesIdsForDefaultRights()
        {
            // The set is created outside the retry lambda. If the lambda runs again, ids read in
            // an earlier attempt stay in the set, and because it is a set, reading them again adds
            // nothing.
            var fetchCollection = new HashSet<int>();
            QueryData data = BuildGetClassesIdsQuery(AccessControlStorageBuilder.ScDefaultRight);
            Driver.Retry
                (
                    attempt =>
                    {
                        try
                        {
                            // The attempt number from Driver.Retry is handed to the repository
                            // along with the table name, so each try asks for its own scope.
                            using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultRight, attempt, IsolationLevel.ReadCommitted))
                            {
                                scope.Open();
                                using (IQuery query = Database.CreateQuery(scope, data.CommandText, 60))
                                {
                                    using (IDataReader reader = query.ExecuteReader(5))
                                    {
                                        // The ordinal is looked up once before the loop, so each
                                        // row is read by index rather than by name.
                                        int columnOrd = reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
                                        while (reader.Read())
                                        {
                                            // Convert.ToInt32 accepts whichever numeric type the
                                            // provider returns for the column; for example, a
                                            // short 12 becomes the int 12.
                                            int value = Convert.ToInt32(reader[columnOrd]);
                                            fetchCollection.Add(value);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // ExceptionHandler receives the original exception and returns the
                            // exception that is actually thrown, both inside the retry and out of
                            // it.
                            throw ExceptionHandler(ex);
                        }
                    }
                );
            return fetchCollection;
        }

        /// <summary>
        /// Looks up the right for one (TypeId, ObjectId) pair. If the query yields a value, the
        /// stored integer becomes the Right. Otherwise the method falls back to a Right built from
        /// three true flags, so it never returns null.
        /// </summary>
        public Right Get(CoreObjectIdentifier objectId)
        {
            QueryData query = BuildGetRightsByClassAndObjectQuery(AccessControlStorageBuilder.ScDefaultRight);
            return Driver.Retry
                (
                    attempt =>
                    {
                        try
                        {
                            using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultRight, attempt, IsolationLevel.ReadCommitted))
                            {
                                scope.Open();
                                using (IQuery cmd = Database.CreateQuery(scope, query.CommandText, 60))
                                {
                                    query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                                    query.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);
                                    // A null here skips the early return below and leads to the
                                    // fallback Right.
                                    int? value = cmd.ExecuteScalarAsInteger(AccessControlStorageBuilder.ScValue, 5);
                                    if (value != null)
                                        return new Right((int)value);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ExceptionHandler(ex);
                        }
                        // This line is reached only when the scalar was null, for example when no
                        // row exists for the pair.
                        return new Right(true, true, true);
                    }
                );
        }

        /// <summary>
        /// Loads every default-right row into globalCollection and registers each row's class with
        /// the fetch flags.
        /// </summary>
        public void Fetch(DefaultRightCollection globalCollection, Repositories.FetchFlagHelper flags)
        {
            QueryData data = BuildSelectAllQuery(AccessControlStorageBuilder.ScDefaultRight);
            Driver.Retry
                (
                    attempt =>
                    {
                        try
                        {
                            using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultRight, attempt, IsolationLevel.ReadCommitted))
                            {
                                scope.Open();
                                using (IQuery cmd = Database.CreateQuery(scope, data.CommandText, 60))
                                {
                                    using (IDataReader reader = cmd.ExecuteReader(5))
                                    {
                                        int columnOrdClassId = reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
                                        int columnOrdObjectId = reader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
                                        int columnOrdValue = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                                        while (reader.Read())
                                        {
                                            // The class id is narrowed to Int16, matching the
                                            // short classId of the per-class overload. A stored
                                            // value outside the short range makes Convert.ToInt16
                                            // throw an OverflowException, which then goes through
                                            // ExceptionHandler.
                                            var classId = Convert.ToInt16(reader[columnOrdClassId]);
                                            var objectId = Driver.ConvertToInt32(reader[columnOrdObjectId]);
                                            var value = Convert.ToInt32(reader[columnOrdValue]);
                                            var right = new Right(value);
                                            // SetFetching runs once per row, before the row is
                                            // added, so a class with many rows is flagged many
                                            // times.
                                            flags.SetFetching(classId);
                                            globalCollection.Add(classId, (int)objectId, right);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ExceptionHandler(ex);
                        }
                    }
                );
        }

        /// <summary>
        /// Adds the right for a single object to globalCollection if a row exists for its TypeId
        /// and ObjectId. When there is no row, the collection is left unchanged.
        /// </summary>
        public void Fetch(CoreObjectIdentifier objectId, DefaultRightCollection globalCollection)
        {
            QueryData query = BuildGetRightsByClassAndObjectQuery(AccessControlStorageBuilder.ScDefaultRight);
            Driver.Retry
                (
                    attempt =>
                    {
                        try
                        {
                            using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultRight, attempt, IsolationLevel.ReadCommitted))
                            {
                                scope.Open();
                                using (IQuery cmd = Database.CreateQuery(scope, query.CommandText, 60))
                                {
                                    query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                                    query.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);
                                    int? value = cmd.ExecuteScalarAsInteger(AccessControlStorageBuilder.ScValue, 5);
                                    if (value != null)
                                    {
                                        var rightValue = new Right((int)value);
                                        // This uses the identifier overload of Add, whereas the
                                        // other Fetch methods pass the class id and object id
                                        // separately.
                                        globalCollection.Add(objectId, rightValue);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ExceptionHandler(ex);
                        }
                    }
                );
        }

        /// <summary>
        /// Adds every default-right row of one class to globalCollection.
        /// </summary>
        public void Fetch(short classId, DefaultRightCollection globalCollection)
        {
            QueryData query = BuildGetRightsByClassQuery(AccessControlStorageBuilder.ScDefaultRight);
            Driver.Retry
                (
                    attempt =>
                    {
                        try
                        {
                            using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultRight, attempt, IsolationLevel.ReadCommitted))
                            {
                                scope.Open();
                                using (IQuery cmd = Database.CreateQuery(scope, query.CommandText, 60))
                                {
                                    // Only the class id is bound here. The query filters on class
                                    // alone, so every object row of that class comes back.
                                    query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, classId);
                                    using (IDataReader reader = cmd.ExecuteReader(5))
                                    {
                                        int columnOrdObjectId = reader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
                                        int columnOrdValue = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                                        while (reader.Read())
                                        {
                                            int objectId = Driver.ConvertToInt32(reader[columnOrdObjectId]);
                                            int value = Convert.ToInt32(reader[columnOrdValue]);
                                            var right = new Right(value);
                                            // The class id comes from the argument, not from the
                                            // reader, because the query already restricts the rows
                                            // to that class.
                                            globalCollection.Add(classId, objectId, right);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ExceptionHandler(ex);
                        }
                    }
                );
        }

        /// <summary>
        /// Wraps the collection in a DefaultRightDataReader over the default-right table, so the
        /// bulk copy streams rows straight from the collection.
        /// </summary>
        private BulkCopyQueryData BuildInsertDefaultRightsQuery(DefaultRightCollection collection)
        {
            var data =
                new BulkCopyQueryData(
                    new DefaultRightDataReader(GetTable(AccessControlStorageBuilder.ScDefaultRight)));
            data.Reader.SetData(collection);
            return data;
        }

        /// <summary>
        /// Bulk-inserts every entry of the collection inside the caller's scope. Building the
        /// reader and copying the data are left to the helper above and the base Insert.
        /// </summary>
        public void Insert(ITransactionScope scope, DefaultRightCollection collection)
        {
            BulkCopyQueryData data = BuildInsertDefaultRightsQuery(collection);
            Insert(scope, data);
        }

        /// <summary>
        /// Builds an UPDATE that sets Value for a row matched on both class id and object id. All
        /// three columns are registered as parameters so Update can bind them by column name.
        /// </summary>
        private QueryData BuildUpdateDefaultRightsQuery()
        {
            var data = new QueryData();

            ITable classTable = GetTable(AccessControlStorageBuilder.ScDefaultRight);
            ISqlUpdateBuilder builder = classTable.CreateUpdateCommand();

            IColumn column = classTable.Columns[AccessControlStorageBuilder.ScValue];
            builder.AddColumn(column);
            data.AddParameter(column);

            column = classTable.Columns[AccessControlStorageBuilder.ScClassId];
            data.AddParameter(column);
            // Each WHERE condition compares a column with a parameter named after that column. The
            // two conditions are joined with And, so only an exact (class, object) match is
            // updated.
            builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);

            column = classTable.Columns[AccessControlStorageBuilder.ScObjectId];
            data.AddParameter(column);
            builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);

            data.CommandText = builder.ToCommandText();
            return data;
        }

        /// <summary>
        /// Runs the prepared UPDATE once for every (class, object) entry in the caller's scope. For
        /// example, a collection {5: {10: R1, 11: R2}, 7: {3: R3}} leads to three executions. An
        /// empty collection still creates the command but executes nothing.
        /// </summary>
        public void Update(ITransactionScope scope, DefaultRightCollection collection)
        {
            try
            {
                QueryData data = BuildUpdateDefaultRightsQuery();
                using (IQuery cmd = Database.CreateQuery(scope, data.CommandText, 60))
                {
                    // The parameters are created once with placeholder values, and the DbType of
                    // each column is read once. The loop then only reassigns values through
                    // Driver.SetValue instead of rebuilding the command.
                    IDbDataParameter classIdParameter = data.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
                    DbType classIdDbType = data.GetType(AccessControlStorageBuilder.ScClassId);
                    IDbDataParameter idParameter = data.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, Guid.Empty);
                    DbType idDbType = data.GetType(AccessControlStorageBuilder.ScObjectId);
                    IDbDataParameter valueParameter = data.CreateParameter(cmd, AccessControlStorageBuilder.ScValue, 0);
                    DbType valueDbType = data.GetType(AccessControlStorageBuilder.ScValue);
                    foreach (var classIdCollection in collection)
                    {
                        // The class id is set once per outer group and stays bound while the inner
                        // loop changes the object id and value.
                        Driver.SetValue(classIdParameter, classIdDbType, classIdCollection.Key);
                        foreach (var item in classIdCollection.Value)
                        {
                            Driver.SetValue(idParameter, idDbType, item.Key);
                            Right value = item.Value;
                            Driver.SetValue(valueParameter, valueDbType, value.Value);
                            // The affected-row count is ignored. An entry with no matching row
                            // updates nothing, and no row is inserted for it.
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Builds a DELETE matched on both class id and object id, so each execution removes at
        /// most the rows for one exact pair.
        /// </summary>
        private QueryData BuildDeleteDefaultRightsQuery()
        {
            var data = new QueryData();
            ITable classTable = GetTable(AccessControlStorageBuilder.ScDefaultRight);
            ISqlDeleteBuilder builder = classTable.CreateDeleteCommand();

            IColumn classIdColumn = classTable.Columns[AccessControlStorageBuilder.ScClassId];
            data.AddParameter(classIdColumn);
            builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(classIdColumn), ComparisonMethod.Eq, classIdColumn.Name);

            IColumn idColumn = classTable.Columns[AccessControlStorageBuilder.ScObjectId];
            data.AddParameter(idColumn);
            builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(idColumn), ComparisonMethod.Eq, idColumn.Name);

            data.CommandText = builder.ToCommandText();
            return data;
        }

        /// <summary>
        /// Deletes one row per (class, object) key in the collection within the caller's scope,
        /// reusing one command with parameters rebound as in Update.
        /// </summary>
        public void Delete(ITransactionScope scope, DefaultRightCollection collection)
        {
            try
            {
                QueryData data = BuildDeleteDefaultRightsQuery();
                using (IQuery cmd = Database.CreateQuery(scope, data.CommandText, 60))
                {
                    IDbDataParameter classIdParameter = data.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
                    DbType classIdDbType = data.GetType(AccessControlStorageBuilder.ScClassId);
                    IDbDataParameter idParameter = data.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, Guid.Empty);
                    DbType idDbType = data.GetType(AccessControlStorageBuilder.ScObjectId);
                    foreach (var classIdCollection in collection)
                    {
                        Driver.SetValue(classIdParameter, classIdDbType, classIdCollection.Key);
                        // Only the object-id keys are used, and the Right values in the collection
                        // play no part in the delete.
                        foreach (int id in classIdCollection.Value.Keys)
                        {
                            Driver.SetValue(idParameter, idDbType, id);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Delegates to the base Delete, naming the default-right table so rows are removed by
        /// object identifier.
        /// </summary>
        public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
        {
            Delete(scope, AccessControlStorageBuilder.ScDefaultRight, collection);
        }
    }
}
