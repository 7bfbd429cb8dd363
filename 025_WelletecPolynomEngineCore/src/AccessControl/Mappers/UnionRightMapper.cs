/*
 * Reads per-subject access rights from the ScRight table and per-object default rights from the
 * ScDefaultRight table, in each case for objects of one class. Each fetch runs inside Driver.Retry
 * with a read-only ReadCommitted transaction. It asks its Build method to write the select text
 * into the command, binds classId as a parameter, and reads the rows into dictionaries keyed by
 * object identifier. The Build methods choose between inline IN lists and joins against virtual
 * tables filled with the identifiers. They return those tables so the fetch can drop them after
 * the reader closes.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welletec.Polynom.Engine.Common.Search;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
    internal class UnionRightMapper : RightMapperAbstract
    {
        public UnionRightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository) :
            base(storageBuilder, accessControlRepository)
        { }

        /// <summary>
        /// Sets command.CommandText to a select of subject class, subject id, object id and right
        /// value, filtered to the given subjects and objects. It returns the virtual tables it
        /// created, either of which may be null. The tables are created on the command's own
        /// connection and transaction, so both must be set before this is called.
        /// </summary>
        private Tuple<ITable, ITable> BuildFetchRightsCommandText(IDbCommand command, IReadOnlyList<CoreObjectIdentifier> subjectIds, IReadOnlyList<CoreObjectIdentifier> identifiers)
        {
            var connection = command.Connection;
            var transaction = command.Transaction;

            ITable tableBuffer = null;
            // A virtual table of (oid, cid) pairs is used when there are 2000 or more subjects or
            // when their TypeIds differ. An empty list also lands here, because zero distinct
            // types is not one. Three subjects all of type 7 would instead produce IN lists.
            if (subjectIds.Count >= 2000 || subjectIds.Select(t => t.TypeId).Distinct().Count() != 1)
            {
                tableBuffer = Database.CreateVirtualTable(connection, transaction, AccessControlStorageBuilder.ScSubjectOid,
                    AccessControlStorageBuilder.ScSubjectCid);
                Database.FillVirtualTable(connection, transaction, tableBuffer, subjectIds);
            }

            ITable objectTableBuffer = null;
            if (identifiers.Count >= 2000 || identifiers.Select(t => t.TypeId).Distinct().Count() != 1)
            {
                objectTableBuffer = Database.CreateVirtualTable(connection, transaction, AccessControlStorageBuilder.ScObjectId,
                    AccessControlStorageBuilder.ScClassId);
                Database.FillVirtualTable(connection, transaction, objectTableBuffer, identifiers);
            }

            Schema.TryGetTable(AccessControlStorageBuilder.ScRight, out var table);

            var commandBuilder = table.CreateSelectCommand();

            var subjectCidColumn = table.GetColumnInfo(AccessControlStorageBuilder.ScSubjectCid);
            commandBuilder.AddColumn(subjectCidColumn);

            var subjectOidColumn = table.GetColumnInfo(AccessControlStorageBuilder.ScSubjectOid);
            commandBuilder.AddColumn(subjectOidColumn);

            var objectIdColumn = table.GetColumnInfo(AccessControlStorageBuilder.ScObjectId);
            commandBuilder.AddColumn(objectIdColumn);

            commandBuilder.AddColumn(table.GetColumnInfo(AccessControlStorageBuilder.ScValue));

            // Separate IN lists on oid and cid are exact only when all subjects share one type,
            // since together they accept any listed oid paired with any listed cid. The join
            // branch matches each (oid, cid) pair row by row.
            if (tableBuffer == null)
            {
                var conditionBuilder = commandBuilder.Where.ConditionTree
                    .Add(LogicalOperator.And, subjectOidColumn, ComparisonMethod.In);
                conditionBuilder.Value = subjectIds.Select(t => (object)t.ObjectId).ToList();

                var conditionBuilder1 = commandBuilder.Where.ConditionTree
                    .Add(LogicalOperator.And, subjectCidColumn, ComparisonMethod.In);
                conditionBuilder1.Value = subjectIds.Select(t => (object)t.TypeId).ToList();
            }
            else
            {
                var join = commandBuilder.Joins.Add(tableBuffer, JoinType.Inner);

                join.ConditionTree
                    .Add(LogicalOperator.And, subjectOidColumn, ComparisonMethod.Equal, tableBuffer.GetColumnInfo(AccessControlStorageBuilder.ScSubjectOid));
                join.ConditionTree
                    .Add(LogicalOperator.And, subjectCidColumn, ComparisonMethod.Equal, tableBuffer.GetColumnInfo(AccessControlStorageBuilder.ScSubjectCid));
            }

            // Only ObjectId is filtered here; the object class is restricted by the ScClassId
            // condition below.
            if (objectTableBuffer == null)
            {
                var conditionBuilder1 =
                    commandBuilder.Where.ConditionTree.Add(LogicalOperator.And, objectIdColumn, ComparisonMethod.In);
                conditionBuilder1.Value = identifiers.Select(t => (object)t.ObjectId).ToList();
            }
            else
            {
                var objectJoin = commandBuilder.Joins.Add(objectTableBuffer, JoinType.Inner);

                objectJoin.ConditionTree
                    .Add(LogicalOperator.And, objectIdColumn, ComparisonMethod.Equal, objectTableBuffer.GetColumnInfo(AccessControlStorageBuilder.ScObjectId));
            }

            var column = table.GetColumnInfo(AccessControlStorageBuilder.ScClassId);
            // The comparison value is the column's name. The fetch methods supply the class id
            // through a parameter they create under AccessControlStorageBuilder.ScClassId once
            // this text is built.
            commandBuilder.Where.ConditionTree.Add(LogicalOperator.And, column, ComparisonMethod.Equal, column.Name);

            command.CommandText = commandBuilder.ToCommandText();

            return new Tuple<ITable, ITable>(tableBuffer, objectTableBuffer);
        }

        /// <summary>
        /// Returns the rights of each subject on each object of class classId, keyed first by
        /// object identifier and then by subject identifier; objects with no matching row are
        /// absent. Example: the row (subject class 3, subject 10, object 42, value 5) with classId
        /// 7 becomes rightInfos[(7, 42)][(3, 10)] with right 5.
        /// </summary>
        internal Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> FetchRights(IReadOnlyList<CoreObjectIdentifier> subjectIds, short classId, IReadOnlyList<CoreObjectIdentifier> identifiers)
        {
            var rightInfos = new Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>>();

            // The attempt number goes to EnsureReadonlyTransactionScope, and the retry limits are
            // the maxTimeout and maxRetries arguments below.
            Driver.Retry(attempt =>
            {
                try
                {
                    var transaction = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScRight, attempt, IsolationLevel.ReadCommitted);

                    using (transaction)
                    {
                        transaction.Open();

                        using (var command = Driver.CreateCommand(transaction.Connection, transaction.Transaction))
                        {
                            var (tableBuffer, objectTableBuffer) = BuildFetchRightsCommandText(command, subjectIds, identifiers);

                            // Added after the text is built and before execution, to fill the
                            // ScClassId condition.
                            Driver.CreateParameter(command, AccessControlStorageBuilder.ScClassId, DbType.Int32, classId);

                            using (var reader = Driver.ExecuteReader(command))
                            {
                                // Columns are looked up by name, so their order in the select list
                                // does not matter.
                                var subjectOidOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);
                                var subjectCidOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectCid);
                                var objectIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
                                var rightOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);

                                while (reader.Read())
                                {
                                    var subjectId = Driver.ConvertToInt32(reader[subjectOidOrdinal]);
                                    var subjectClassId = Driver.ConvertToInt16(reader[subjectCidOrdinal]);
                                    var objectId = Driver.ConvertToInt32(reader[objectIdOrdinal]);
                                    var rightValue = Convert.ToInt32(reader[rightOrdinal]);

                                    var subjectCoreObjectIdentifier = CoreObjectIdentifier.Create(subjectClassId, subjectId);
                                    // The object identifier takes its class from the classId
                                    // argument rather than from a column, since every row is
                                    // filtered to that class.
                                    var objectCoreObjectIdentifier = CoreObjectIdentifier.Create(classId, objectId);

                                    var rightInfo = new RightInfo(subjectCoreObjectIdentifier, objectCoreObjectIdentifier, new Right(rightValue));

                                    if (!rightInfos.TryGetValue(objectCoreObjectIdentifier, out var rights))
                                    {
                                        rights = new Dictionary<CoreObjectIdentifier, RightInfo>();
                                        rightInfos.Add(objectCoreObjectIdentifier, rights);
                                    }

                                    // If the same subject and object pair appears in more than one
                                    // row, the first row's right is kept.
                                    rights.TryAdd(subjectCoreObjectIdentifier, rightInfo);
                                }
                            }

                            // The virtual tables are dropped only after the reader has been
                            // disposed, and on the same transaction that created them.
                            if (objectTableBuffer != null)
                            {
                                Database.DropTable(transaction.Connection, transaction.Transaction, objectTableBuffer);
                            }

                            if (tableBuffer != null)
                            {
                                Database.DropTable(transaction.Connection, transaction.Transaction, tableBuffer);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The error is logged and then the exception returned by ExceptionHandler is
                    // thrown, so Driver.Retry receives that exception rather than the original.
                    Logger.Current.Error(e);
                    throw ExceptionHandler(e);
                }
            }, maxTimeout: 1000, maxRetries: 5);

            return rightInfos;
        }

        /// <summary>
        /// Makes the same choice as the object side of BuildFetchRightsCommandText: an IN list for
        /// fewer than 2000 identifiers of a single type, otherwise a virtual table joined on
        /// ObjectId. It selects only object id and right value from ScDefaultRight and returns the
        /// virtual table, or null, for the caller to drop.
        /// </summary>
        private ITable BuildFetchDefaultRightsCommandText(IDbCommand command, IReadOnlyList<CoreObjectIdentifier> identifiers)
        {
            var connection = command.Connection;
            var transaction = command.Transaction;

            ITable tableBuffer = null;
            if (identifiers.Count >= 2000 || identifiers.Select(t => t.TypeId).Distinct().Count() != 1)
            {
                tableBuffer = Database.CreateVirtualTable(connection, transaction, AccessControlStorageBuilder.ScObjectId,
                    AccessControlStorageBuilder.ScClassId);
                Database.FillVirtualTable(connection, transaction, tableBuffer, identifiers);
            }

            Schema.TryGetTable(AccessControlStorageBuilder.ScDefaultRight, out var table);

            var commandBuilder = table.CreateSelectCommand();

            var objectIdColumn = table.GetColumnInfo(AccessControlStorageBuilder.ScObjectId);
            commandBuilder.AddColumn(objectIdColumn);

            commandBuilder.AddColumn(table.GetColumnInfo(AccessControlStorageBuilder.ScValue));

            if (tableBuffer == null)
            {
                var conditionBuilder = commandBuilder.Where.ConditionTree.Add(LogicalOperator.And, objectIdColumn, ComparisonMethod.In);
                conditionBuilder.Value = identifiers.Select(t => (object)t.ObjectId).ToList();
            }
            else
            {
                var join = commandBuilder.Joins.Add(tableBuffer, JoinType.Inner);

                join.ConditionTree.Add(LogicalOperator.And, objectIdColumn, ComparisonMethod.Equal, tableBuffer.GetColumnInfo(AccessControlStorageBuilder.ScObjectId));
            }

            var column = table.GetColumnInfo(AccessControlStorageBuilder.ScClassId);
            commandBuilder.Where.ConditionTree.Add(LogicalOperator.And, column, ComparisonMethod.Equal, column.Name);

            command.CommandText = commandBuilder.ToCommandText();

            return tableBuffer;
        }

        /// <summary>
        /// Returns the default right of each object of class classId that has a row in
        /// ScDefaultRight, one RightInfo per object marked IsDefault. It follows the same retry,
        /// transaction, parameter and cleanup steps as FetchRights. Example: the row (object 42,
        /// value 1) with classId 7 gives rightInfos[(7, 42)] with right 1.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, RightInfo> FetchDefaultRights(short classId, IReadOnlyList<CoreObjectIdentifier> identifiers)
        {
            var rightInfos = new Dictionary<CoreObjectIdentifier, RightInfo>();
            Driver.Retry(attempt =>
            {
                try
                {
                    var transaction = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultRight, attempt, IsolationLevel.ReadCommitted);

                    using (transaction)
                    {
                        transaction.Open();

                        using (var command = Driver.CreateCommand(transaction.Connection, transaction.Transaction))
                        {
                            var tableBuffer = BuildFetchDefaultRightsCommandText(command, identifiers);

                            Driver.CreateParameter(command, AccessControlStorageBuilder.ScClassId, DbType.Int32, classId);

                            using (var reader = Driver.ExecuteReader(command))
                            {
                                var objectIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
                                var rightOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);

                                while (reader.Read())
                                {
                                    var objectId = Driver.ConvertToInt32(reader[objectIdOrdinal]);
                                    var rightValue = Convert.ToInt32(reader[rightOrdinal]);

                                    var objectCoreObjectIdentifier = CoreObjectIdentifier.Create(classId, objectId);

                                    var rightInfo = new RightInfo(objectCoreObjectIdentifier, new Right(rightValue)) { IsDefault = true };

                                    // A duplicate object row keeps the first value read.
                                    rightInfos.TryAdd(objectCoreObjectIdentifier, rightInfo);
                                }
                            }

                            if (tableBuffer != null)
                            {
                                Database.DropTable(transaction.Connection, transaction.Transaction, tableBuffer);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e);
                    throw ExceptionHandler(e);
                }
            }, maxTimeout: 1000, maxRetries: 5);

            return rightInfos;
        }
    }
}
