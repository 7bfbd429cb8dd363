/*
 * Reads and writes default member rights, which are rows keyed by class id, object id and member
 * name that each carry an integer right value. Reads run inside Driver.Retry: each attempt opens a
 * read-only transaction scope tied to the table name and the attempt number, and any exception is
 * passed to ExceptionHandler, whose result is thrown. Writes run in a transaction scope the caller
 * supplies. Inserts stream the collection through a bulk-copy data reader. Updates and deletes
 * prepare one parameterised statement and execute it once for each member entry of the nested
 * class → object → member collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
    /// <summary>
    /// Keeps no state of its own; every query goes to the ScDefaultMemberRight table through the
    /// storage builder and repository handed to the base class.
    /// </summary>
    internal class DefaultMemberRightMapper : MemberRightMapperAbstract
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor, and everything below reaches them
        /// through inherited members.
        /// </summary>
        public DefaultMemberRightMapper(StorageBuilder storageBuilder,
            AccessControlRepository accessControlRepository)
            : base(storageBuilder, accessControlRepository)
        {
        }

        /// <summary>
        /// Returns the member rights of one object, keyed by member name, from rows that match both
        /// its type id and its object id; the dictionary comes back empty when no rows match.
        /// </summary>
        public Dictionary<string, Right> GetDefaultMemberRights(CoreObjectIdentifier objectId)
        {
            // Created once, outside the retried lambda, so the dictionary filled by the attempt
            // that finally succeeds is the one returned.
            var result = new Dictionary<string, Right>();
            Driver.Retry(attempt => {
                try
                {
                    // The query is rebuilt on every attempt here, whereas the Fetch overloads
                    // build theirs once before retrying.
                    QueryData qData = BuildGetRightsByClassAndObjectQuery(AccessControlStorageBuilder.ScDefaultMemberRight);
                    // Passing the attempt number lets the repository supply a scope for this
                    // particular retry; disposing it at the end of the block ends that scope.
                    using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultMemberRight, attempt))
                    {
                        // The scope must be opened before a query is created on it.
                        scope.Open();
                        using (IQuery query = Database.CreateQuery(scope, qData.CommandText))
                        {
                            // Parameters are looked up by the same column-name constants the query
                            // builder used, so these names must match the ones used when the query
                            // was built.
                            qData.CreateParameter(query, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                            qData.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);

                            // Adds one entry per returned row to result, keyed by member name.
                            ReadMemberRights(query, result);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Throwing the handler's result, rather than swallowing it, is what lets
                    // Driver.Retry see the failure and decide on another attempt.
                    throw ExceptionHandler(e);
                }
            });
            return result;
        }

        /// <summary>
        /// Loads every row of the table into the global collection and marks each class id met in
        /// the rows as fetching in flags.
        /// </summary>
        public void Fetch(DefaultMemberRightCollection globalCollection, Repositories.FetchFlagHelper flags)
        {
            // Built once and reused by every retry attempt, since the select has no parameters.
            QueryData qData = BuildSelectAllQuery(AccessControlStorageBuilder.ScDefaultMemberRight);
            Driver.Retry(attempt => {
                try
                {
                    using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultMemberRight, attempt))
                    {
                        scope.Open();
                        using (IQuery query = Database.CreateQuery(scope, qData.CommandText))
                        {
                            using (IDataReader dataReader = query.ExecuteReader())
                            {
                                // Column ordinals are resolved once per reader, so the row loop
                                // indexes by position rather than looking names up on each row.
                                int classIdOrd = dataReader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
                                int objIdOrd = dataReader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
                                int memberOrd = dataReader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
                                int valueOrd = dataReader.GetOrdinal(AccessControlStorageBuilder.ScValue);

                                while (dataReader.Read())
                                {
                                    // Convert.ToInt16 throws OverflowException for stored values
                                    // outside -32768..32767; that exception reaches
                                    // ExceptionHandler like any other failure.
                                    short classId = Convert.ToInt16(dataReader[classIdOrd]);
                                    int objectId = Driver.ConvertToInt32(dataReader[objIdOrd]);
                                    // Interning lets rows that repeat a member name share one
                                    // string instance across the whole collection.
                                    string name = StringInternator.Instance.Add(Convert.ToString(dataReader[memberOrd]));
                                    int valueInt = Convert.ToInt32(dataReader[valueOrd]);
                                    Right right = new Right(valueInt);
                                    
                                    // Called once per row, so a class with three rows is marked
                                    // three times; the flag depends only on the class id.
                                    flags.SetFetching(classId);

                                    // The row is filed under a CoreObjectIdentifier built from the
                                    // class id and object id, together with its member name.
                                    globalCollection.Add(CoreObjectIdentifier.Create(classId, objectId), name, right);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    throw ExceptionHandler(e);
                }
            });
        }

        /// <summary>
        /// Loads rights for a single class only; the class id comes from the argument, so the
        /// reader reads just the object, member and value columns.
        /// </summary>
        public void Fetch(short classId, DefaultMemberRightCollection collection)
        {
            QueryData qData = BuildGetRightsByClassQuery(AccessControlStorageBuilder.ScDefaultMemberRight);

            Driver.Retry(attempt =>
            {
                try
                {
                    using (IReadonlyTransactionScope tr = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultMemberRight, attempt))
                    {
                        tr.Open();
                        using (IQuery query = Database.CreateQuery(tr, qData.CommandText))
                        {
                            // The class id is the only filter, so every object of that class is
                            // returned.
                            qData.CreateParameter(query, AccessControlStorageBuilder.ScClassId, classId);
                            using (IDataReader dataReader = query.ExecuteReader())
                            {
                                int objIdOrd = dataReader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
                                int memberOrd = dataReader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
                                int valueOrd = dataReader.GetOrdinal(AccessControlStorageBuilder.ScValue);

                                while (dataReader.Read())
                                {
                                    int objId = Driver.ConvertToInt32(dataReader[objIdOrd]);
                                    string memberName = StringInternator.Instance.Add(Convert.ToString(dataReader[memberOrd]));
                                    int valueInt = Convert.ToInt32(dataReader[valueOrd]);
                                    Right right = new Right(valueInt);

                                    // Unlike the global Fetch, this overload adds entries by class
                                    // id and object id separately and does not touch any fetch
                                    // flags.
                                    collection.Add(classId, objId, memberName, right);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    throw ExceptionHandler(e);
                }
            });
        }

        /// <summary>
        /// Wraps a DefaultMemberRightDataReader over the table layout and loads the collection into
        /// it, so the bulk copy pulls rows straight from the collection.
        /// </summary>
        private BulkCopyQueryData BuildInsertDefaultMemberRightsQuery(DefaultMemberRightCollection collection)
        {
            BulkCopyQueryData data = new BulkCopyQueryData(new DataReaders.DefaultMemberRightDataReader(GetTable(AccessControlStorageBuilder.ScDefaultMemberRight)));
            data.Reader.SetData(collection);
            return data;
        }

        /// <summary>
        /// Rows are written through the inherited bulk-copy Insert within the caller's scope; no
        /// retry is applied here.
        /// </summary>
        public void Insert(ITransactionScope scope, DefaultMemberRightCollection collection)
        {
            BulkCopyQueryData data = BuildInsertDefaultMemberRightsQuery(collection);
            Insert(scope, data);
        }

        /// <summary>
        /// Produces an UPDATE that sets the value column for the single row matching class id,
        /// object id and member name, all joined with AND.
        /// </summary>
        private QueryData BuildUpdateDefaultMemberRightsQuery()
        {
            QueryData data = new QueryData();
            ITable table = GetTable(AccessControlStorageBuilder.ScDefaultMemberRight);
            ISqlUpdateBuilder updateBuilder = table.CreateUpdateCommand();
            IColumn column = table.Columns[AccessControlStorageBuilder.ScValue];
            updateBuilder.AddColumn(column);
            data.AddParameter(column);

            column = table.Columns[AccessControlStorageBuilder.ScClassId];
            // The condition's parameter is named after the column, which is how CreateParameter in
            // Update later finds it via the column constant.
            updateBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
            data.AddParameter(column);

            column = table.Columns[AccessControlStorageBuilder.ScObjectId];
            updateBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
            data.AddParameter(column);

            column = table.Columns[AccessControlStorageBuilder.ScMemberName];
            updateBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
            data.AddParameter(column);

            data.CommandText = updateBuilder.ToCommandText();
            return data;
        }

        /// <summary>
        /// Runs in the caller's scope without Driver.Retry. One statement is executed per member;
        /// for example, class 5 → object 10 → members "A" and "B" runs the update twice.
        /// </summary>
        public void Update(ITransactionScope scope, DefaultMemberRightCollection collection)
        {
            try
            {
                QueryData qData = BuildUpdateDefaultMemberRightsQuery();
                using (IQuery query = Database.CreateQuery(scope, qData.CommandText))
                {
                    // Each parameter is created once and reused; its value is overwritten through
                    // Driver.SetValue before every execution, using the DbType recorded for its
                    // column.
                    IDbDataParameter classParam = qData.CreateParameter(query, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
                    DbType classType = qData.GetType(AccessControlStorageBuilder.ScClassId);
                    IDbDataParameter objParam = qData.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, Guid.Empty);
                    DbType objType = qData.GetType(AccessControlStorageBuilder.ScObjectId);
                    IDbDataParameter memberParam = qData.CreateParameter(query, AccessControlStorageBuilder.ScMemberName, string.Empty);
                    DbType memberType = qData.GetType(AccessControlStorageBuilder.ScMemberName);
                    IDbDataParameter valueParam = qData.CreateParameter(query, AccessControlStorageBuilder.ScValue, 0);
                    DbType valueType = qData.GetType(AccessControlStorageBuilder.ScValue);

                    // Outer parameters are set only when their level changes, so class and object
                    // values carry over while the inner loop walks the members.
                    foreach (KeyValuePair<short, Dictionary<int, Dictionary<string, Right>>> classEntry in collection)
                    {
                        Driver.SetValue(classParam, classType, classEntry.Key);
                        foreach (KeyValuePair<int, Dictionary<string, Right>> objEntry in classEntry.Value)
                        {
                            Driver.SetValue(objParam, objType, objEntry.Key);
                            foreach (KeyValuePair<string, Right> memberEntry in objEntry.Value)
                            {
                                Driver.SetValue(memberParam, memberType, memberEntry.Key);
                                Right right = memberEntry.Value;
                                Driver.SetValue(valueParam, valueType, right.Value);

                                // The affected-row count is not checked, so an entry with no
                                // matching row changes nothing and raises no error.
                                query.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Uses the same three-column AND condition as the update, so each execution removes at
        /// most the one row for a class, object and member.
        /// </summary>
        private QueryData BuildDeleteDefaultMemberRightsQuery()
        {
            QueryData data = new QueryData();
            ITable table = GetTable(AccessControlStorageBuilder.ScDefaultMemberRight);
            
            ISqlDeleteBuilder deleteBuilder = table.CreateDeleteCommand();
            IColumn column = table.Columns[AccessControlStorageBuilder.ScClassId];
            deleteBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
            data.AddParameter(column);

            column = table.Columns[AccessControlStorageBuilder.ScObjectId];
            deleteBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
            data.AddParameter(column);

            column = table.Columns[AccessControlStorageBuilder.ScMemberName];
            deleteBuilder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
            data.AddParameter(column);

            data.CommandText = deleteBuilder.ToCommandText();
            return data;
        }

        /// <summary>
        /// Deletes rows named by the collection's keys; the Right values stored in it are never
        /// read.
        /// </summary>
        public void Delete(ITransactionScope scope, DefaultMemberRightCollection collection)
        {
            try
            {
                QueryData qData = BuildDeleteDefaultMemberRightsQuery();

                using (IQuery query = Database.CreateQuery(scope, qData.CommandText))
                {
                    IDbDataParameter classParam = qData.CreateParameter(query, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
                    DbType classType = qData.GetType(AccessControlStorageBuilder.ScClassId);
                    IDbDataParameter objParam = qData.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, Guid.Empty);
                    DbType objType = qData.GetType(AccessControlStorageBuilder.ScObjectId);
                    IDbDataParameter memberParam = qData.CreateParameter(query, AccessControlStorageBuilder.ScMemberName, string.Empty);
                    DbType memberType = qData.GetType(AccessControlStorageBuilder.ScMemberName);

                    foreach (KeyValuePair<short, Dictionary<int, Dictionary<string, Right>>> classEntry in collection)
                    {
                        Driver.SetValue(classParam, classType, classEntry.Key);
                        foreach (KeyValuePair<int, Dictionary<string, Right>> objEntry in classEntry.Value)
                        {
                            Driver.SetValue(objParam, objType, objEntry.Key);
                            foreach (KeyValuePair<string, Right> memberEntry in objEntry.Value)
                            {
                                Driver.SetValue(memberParam, memberType, memberEntry.Key);
                                // As in Update, the row count is ignored, so deleting an entry
                                // that does not exist is silently a no-op.
                                query.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Removes rights by object identifier through the inherited table-wide delete, rather than
        /// by individual member.
        /// </summary>
        public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
        {
            Delete(scope, AccessControlStorageBuilder.ScDefaultMemberRight, collection);
        }
    }
}
