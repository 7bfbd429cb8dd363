/*
 * Translates search queries into SQL select commands over the persistent class tables and runs
 * them as object loads, identifier lists or counts. Each public entry point opens a read-committed
 * read-only scope, has BuildSearchCommand fill in the command text and parameters, executes the
 * command, and drops on that scope any virtual tables the build created. Building walks the query:
 * group queries combine their two sides, and plain queries get their joins, a where clause
 * flattened from the condition tree, and ordering or a count. Parameters are bound last, from the
 * finished condition trees. A single counter passed by reference keeps join parameter names unique
 * across the whole command, and the object-loading overloads produce rows on a background worker
 * into a blocking collection that the caller consumes lazily.
 */
using System.Data;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.DerivedExtensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Search
{
    internal class SearchMapper : CoreObjectMapperAbstract
    {
        /// <summary>
        /// Creates the select builders for object and identifier loads; it is built once in the
        /// constructor from the base StorageBuilder.
        /// </summary>
        private CoreObjectCommandBuilder Builder { get; }

        public SearchMapper(CoreObjectStorageBuilder storageBuilder) : base(storageBuilder)
        {
            Builder = new CoreObjectCommandBuilder(StorageBuilder);
        }

        /// <summary>
        /// Producer side of the streaming loads: runs the search and adds each loaded DataObject to
        /// the collection the caller is consuming. It runs on a worker thread, or on the caller's
        /// thread when queuing the work item is not supported.
        /// </summary>
        private void InnerExecuteQuery(ManagedBlockingCollection<DataObject> blockingCollection,
            CoreObjectRepository repository, ISearchQuery query,
            IRunTimeClass cls, DataObjectLoadType loadType)
        {
            try
            {
                using IReadonlyTransactionScope scope = repository.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
                scope.Open();
                // Declared before the inner try so the finally block can drop every virtual table
                // the build registered, even when building or reading fails.
                var virtualTables = new List<ITable>();
                try
                {
                    using IDbCommand command = Driver.CreateCommand(scope.Connection, scope.Transaction);
                    BuildSearchCommand(command, query, cls, loadType, BuildQueryOptions.None, virtualTables);
                    using IDataReader reader = Driver.ExecuteReader(command);
                    // The OID ordinal is looked up once and reused for every row.
                    var oidOrdinal = reader.GetOrdinal("OID");
                    while (reader.Read())
                    {
                        var oid = Driver.ConvertToInt32(reader[oidOrdinal]);
                        // The reader positioned on the current row is passed along with the class
                        // and load type; a null result is not queued, so such rows never reach the
                        // consumer.
                        DataObject dataObject = repository.Vault.CreateOrUpdateDataObject(cls, oid, reader, loadType, null);
                        if (dataObject != null)
                            blockingCollection.Add(dataObject);
                    }
                }
                finally
                {
                    // Completing the collection here, whatever happened, ends the caller's
                    // consuming enumeration; without it a failed query would leave the consumer
                    // waiting for more items.
                    blockingCollection.CompleteAdding();
                    DropVirtualTables(scope, virtualTables);
                }
            }
            catch (Exception ex)
            {
                // The handler's result is not thrown here; the collection has already been
                // completed by the finally block.
                ExceptionHandler(ex);
            }
        }


        /// <summary>
        /// Streams typed core objects: the query runs on a thread-pool work item while the returned
        /// sequence wraps each DataObject through CoreObjectRepository.TryCreateObject and casts it
        /// to TCoreObject. The sequence is lazy and consumes the collection, so it can be
        /// enumerated only once.
        /// </summary>
        public IEnumerable<TCoreObject> ExecuteQuery<TCoreObject>(CoreObjectRepository repository,
            ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType) where TCoreObject : ICoreObject
        {
            var blockingCollection = new ManagedBlockingCollection<DataObject>();

            try
            {
                // QueueUserWorkItem raises NotSupportedException when the hosting runtime does not
                // allow it; the catch then runs the whole query on the caller's thread before the
                // sequence is returned.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    InnerExecuteQuery(blockingCollection, repository, query, cls, loadType);
                });
            }
            catch (NotSupportedException)
            {
                InnerExecuteQuery(blockingCollection, repository, query, cls, loadType);
            }

            return blockingCollection.GetConsumingEnumerable()
                .Select(t => CoreObjectRepository.TryCreateObject(repository, t)).Cast<TCoreObject>();
        }


        /// <summary>
        /// Same streaming pattern returning raw DataObject rows, with the producer started as a
        /// LongRunning task, which asks the scheduler for a dedicated thread instead of a pool
        /// thread. The task is discarded, so the collection is the only link between the producer
        /// and the caller.
        /// </summary>
        public IEnumerable<DataObject> ExecuteQuery(CoreObjectRepository repository,
            ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType)
        {
            var blockingCollection = new ManagedBlockingCollection<DataObject>();

            _ = Task.Factory.StartNew(() =>
            {
                InnerExecuteQuery(blockingCollection, repository, query, cls, loadType);
            }, TaskCreationOptions.LongRunning);
            return blockingCollection.GetConsumingEnumerable();
        }


        /// <summary>
        /// Builds the same search with the Count option, which replaces the select list with COUNT
        /// and adds no ordering, then reads the single scalar. A null scalar gives 0, and any other
        /// value goes through Convert.ToInt32.
        /// </summary>
        public int ExecuteQueryCount(ISearchQuery query,
            IRunTimeClass cls)
        {
            try
            {
                using IReadonlyTransactionScope scope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
                scope.Open();
                using IDbCommand command = Driver.CreateCommand(scope.Connection, scope.Transaction);
                var virtualTables = new List<ITable>();
                BuildSearchCommand(command, query, cls, DataObjectLoadType.InfoAttributesAndAssociations,
                    BuildQueryOptions.Count, virtualTables);
                var obj = Driver.ExecuteScalar(command);
                DropVirtualTables(scope, virtualTables);
                return obj == null ? 0 : Convert.ToInt32(obj);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Returns only type and object id pairs, read through the identifier select with the
        /// Minimal load type and fully collected into a list before return. Identifiers that report
        /// IsEmpty are dropped.
        /// </summary>
        public IReadOnlyList<CoreObjectIdentifier> ExecuteQuery(ISearchQuery query, IRunTimeClass cls)
        {
            var result = new List<CoreObjectIdentifier>();
            try
            {
                using IReadonlyTransactionScope scope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
                scope.Open();
                using IDbCommand command = Driver.CreateCommand(scope.Connection, scope.Transaction);
                var virtualTables = new List<ITable>();
                BuildSearchCommand(command, query, cls, DataObjectLoadType.Minimal, BuildQueryOptions.Identifiers, virtualTables);
                using IDataReader reader = Driver.ExecuteReader(command);
                var oidOrdinal = reader.GetOrdinal("OID");
                var cidOrdinal = reader.GetOrdinal("CID");
                while (reader.Read())
                {
                    var oid = Driver.ConvertToInt32(reader[oidOrdinal]);
                    // CID is read as a 16-bit type id and OID as a 32-bit object id.
                    var coreObjectIdentifier = CoreObjectIdentifier.Create(Driver.ConvertToInt16(reader[cidOrdinal]), oid);
                    if (!coreObjectIdentifier.IsEmpty)
                        result.Add(coreObjectIdentifier);
                }

                // The reader is closed first so the drop commands run on the scope's connection
                // with no reader still open.
                reader.Close();
                DropVirtualTables(scope, virtualTables);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }

            return result;
        }

        /// <summary>
        /// Drops each registered virtual table, in registration order, on the scope's connection
        /// and transaction; an empty list does nothing.
        /// </summary>
        private void DropVirtualTables(IReadonlyTransactionScope scope, List<ITable> virtualTables)
        {
            foreach (ITable virtualTable in virtualTables)
            {
                Database.DropTable(scope.Connection, scope.Transaction, virtualTable);
            }
        }
        
        /// <summary>
        /// Binds command parameters for a built condition tree. Conditions with a null value, and
        /// InIdentifier or NotInIdentifier conditions, get no parameter. Any failure goes through
        /// ExceptionHandler and is rethrown.
        /// </summary>
        private void SetParameterCondition(IDbCommand command, IEnumerable<ISqlSearchCondition> querySearchCondition)
        {
            try
            {
                foreach (ISqlSearchCondition sqlSearchCondition in querySearchCondition)
                {
                    // A sub-query condition carries no parameter of its own; its nested where tree
                    // is walked recursively, so parameters of an inner select such as the distinct
                    // OID select are bound on the same command.
                    if (sqlSearchCondition.ComparisonMethod == ComparisonMethod.InSubQuery)
                    {
                        if (sqlSearchCondition.SubQuery != null)
                            SetParameterCondition(command, sqlSearchCondition.SubQuery.Where.ConditionTree);
                        continue;
                    }

                    if (sqlSearchCondition.ComparisonMethod == ComparisonMethod.InSubQuery)
                        continue;

                    // The parameter's DbType comes from the left column of the condition.
                    DbType dbType = sqlSearchCondition.LeftColumnInfo.Type;
                    var value = sqlSearchCondition.Value;
                    if (value != null)
                    {
                        
                        if (dbType == DbType.String)
                        {
                            dbType = DbType.String;
                            // For string Contains and StartWith, the value is passed through
                            // Driver.ConvertSpecificTerms before binding; other comparisons bind
                            // the raw value.
                            switch (sqlSearchCondition.ComparisonMethod)
                            {
                                case ComparisonMethod.Contains:
                                case ComparisonMethod.StartWith:
                                    value = Driver.ConvertSpecificTerms((string)sqlSearchCondition.Value);
                                    break;
                            }
                        }

                        if (sqlSearchCondition.ComparisonMethod != ComparisonMethod.InIdentifier &&
                            sqlSearchCondition.ComparisonMethod != ComparisonMethod.NotInIdentifier)
                            Driver.CreateParameter(command, sqlSearchCondition.ParameterName, dbType, value);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Flattens the binary condition tree depth first: the left branch is built with no
        /// operator, the right branch with the binary node's operator, and each leaf takes the next
        /// index. For Or(And(A,B),C), A gets index 0 with None, B gets index 1 with And and C gets
        /// index 2 with Or, which gives the sequence A AND B OR C in the target tree.
        /// </summary>
        private void RecursiveBuildWhereConditions(IDbCommand command,
            IRunTimeClass cls, ISqlSelectBuilder selectBuilder, ISqlSearchConditionTree sqlSearchConditionTree,
            ISearchCondition condition, LogicalOperator logicalOperator, List<ITable> virtualTables, 
            ref int index)
        {
            if (condition is IBinarySearchCondition searchCondition)
            {
                RecursiveBuildWhereConditions(command, cls, selectBuilder, sqlSearchConditionTree, searchCondition.LeftCondition, LogicalOperator.None, virtualTables, ref index);
                RecursiveBuildWhereConditions(command, cls, selectBuilder, sqlSearchConditionTree, searchCondition.RightCondition, searchCondition.Operator, virtualTables, ref index);
                return;
            }

            // The post-increment gives this leaf the current index and advances the shared
            // counter, so each leaf's parameter names get a distinct numeric suffix.
            BuildWhereCondition(command, cls, selectBuilder, sqlSearchConditionTree,
                condition, logicalOperator, virtualTables, index++);
        }
        
        /// <summary>
        /// A null root adds nothing. The leaf counter starts at 0 on each call.
        /// </summary>
        private void BuildWhereConditions(IDbCommand command,
            IRunTimeClass cls, ISqlSelectBuilder selectBuilder, ISqlSearchConditionTree sqlSearchConditionTree,
            ISearchConditionTree searchConditionTree, List<ITable> virtualTables)
        {
            try
            {
                if (searchConditionTree.Root == null)
                    return;

                var index = 0;
                RecursiveBuildWhereConditions(command, cls, selectBuilder, sqlSearchConditionTree, searchConditionTree.Root, LogicalOperator.None, virtualTables, ref index);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }
        
        /// <summary>
        /// Turns one leaf condition into SQL terms. Role conditions compare the association's OID
        /// and CID columns with a CoreObjectIdentifier, or with an identifier list for InSubQuery.
        /// Attribute conditions compare one column, or each hash column for Equal and NotEqual on
        /// hashed attributes. A parameter name is the column name plus parameterIndex, so column X
        /// with index 3 gives X3. Any other member kind throws ArgumentException.
        /// </summary>
        private void BuildWhereCondition(IDbCommand command,
            IRunTimeClass cls, ISqlSelectBuilder selectBuilder, ISqlSearchConditionTree sqlSearchConditionTree,
            ISearchCondition condition, LogicalOperator logicalOperator, List<ITable> virtualTables,
            int parameterIndex)
        {
            IRunTimeClassifierMember classifierMember = condition.LeftAttribute;
            // When cls implements the member's owner, the member is replaced by cls's own member
            // of the same name.
            if (classifierMember.Owner.Implementors.Contains(cls))
                classifierMember = cls[classifierMember.Name];
            if (classifierMember is IRunTimeRole role)
            {
                IColumnSource columnSource;
                IColumn columnOid;
                IColumn columnCid;
                // Plain associations are stored in the association class table when there is one,
                // otherwise in the owner's table; other association types use the owner's table
                // through TryGetTable. A missing table throws ArgumentException.
                if (role.Association.Type == RunTimeAssociationType.Association)
                {
                    string tableName = role.Association.AssociationClass == null
                        ? role.Owner.PersistentName
                        : role.Association.AssociationClass.PersistentName;
                    if (!TryGetTableSource(tableName, out columnSource))
                        throw new ArgumentException("member");
                    columnOid = columnSource.Columns[StorageBuilder.DerivedNames.AssociationColumnNameOid(role)];
                    columnCid = columnSource.Columns[StorageBuilder.DerivedNames.AssociationColumnNameCid(role)];
                }
                else
                {
                    if (!TryGetTable(role.Owner.PersistentName, out ITable table))
                        throw new ArgumentException("member");
                    columnOid = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameOid(role)];
                    columnCid = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameCid(role)];
                }

                // InSubQuery values may be a CoreObjectIdentifier sequence or an object sequence
                // whose items are cast to CoreObjectIdentifier; anything else throws.
                if (condition.ComparisonMethod == ComparisonMethod.InSubQuery)
                {
                    var ids = condition.Value as IEnumerable<CoreObjectIdentifier> ??
                              (condition.Value as IEnumerable<object>)?.Select(i => (CoreObjectIdentifier) i) ??
                              throw new ArgumentException(nameof(condition.Value));

                    var idList = ids.ToList();
                    // A small single-type list becomes two IN terms: OID in the object ids, and
                    // CID in a one-item list holding the shared type id. For example, three ids
                    // that all have type 7 give OID IN (the three object ids) and CID IN (7). An
                    // empty list has zero distinct types, so it takes the virtual table path, as
                    // do lists of 2000 or more ids and lists with mixed types.
                    if (idList.Count < 2000 && idList.Select(t => t.TypeId).Distinct().Count() == 1)
                    {
                        selectBuilder.Where.ConditionTree.Add(LogicalOperator.None,
                            new ColumnInfo(columnOid),
                            ComparisonMethod.InSubQuery).Value = idList.Select(t => (object)t.ObjectId).ToList();
                        selectBuilder.Where.ConditionTree.Add(LogicalOperator.None,
                            new ColumnInfo(columnCid),
                            ComparisonMethod.InSubQuery).Value = new List<object>{idList.First().TypeId};
                        return;
                    }

                    // Otherwise the identifiers go into a virtual table whose columns are named
                    // after the OID and CID columns, created on the command's connection and
                    // transaction. The table is registered so the caller drops it after execution,
                    // is joined on both columns, and is filled during building.
                    ITable tempTable = Database.CreateVirtualTable(command.Connection, command.Transaction,
                        columnOid.Name,
                        columnCid.Name);
                    virtualTables.Add(tempTable);
                    ISqlJoinBuilder join = selectBuilder.Joins.Add(tempTable);
                    join.ConditionTree.Add(LogicalOperator.None, new ColumnInfo(columnOid), ComparisonMethod.Equal,
                        new ColumnInfo(tempTable.GetColumnInfo(columnOid.Name).Column));
                    join.ConditionTree.Add(LogicalOperator.None, new ColumnInfo(columnCid), ComparisonMethod.Equal,
                        new ColumnInfo(tempTable.GetColumnInfo(columnCid.Name).Column));
                    Database.FillVirtualTable(command.Connection, command.Transaction, tempTable, idList);
                    return;
                }

                // For other comparisons the value must be a single CoreObjectIdentifier. Its
                // ObjectId is compared with the OID column and its TypeId with the CID column, and
                // both terms take the leaf's logical operator and IgnoreCase flag.
                string parameterOid =
                    $"{columnOid.Name}{parameterIndex}";
                ISqlSearchCondition term = sqlSearchConditionTree.Add(logicalOperator, new ColumnInfo(columnOid),
                    condition.ComparisonMethod, parameterOid);
                if (condition.Value is not CoreObjectIdentifier personalOrRoleIdentifier)
                    throw new ArgumentException(nameof(condition.Value));
                term.IgnoreCase = condition.IgnoreCase;
                term.Value = personalOrRoleIdentifier.ObjectId;

                string parameterCid = $"{columnCid.Name}{parameterIndex}";
                var term2 = sqlSearchConditionTree.Add(logicalOperator, new ColumnInfo(columnCid),
                    condition.ComparisonMethod, parameterCid);
                term2.IgnoreCase = condition.IgnoreCase;
                term2.Value = personalOrRoleIdentifier.TypeId;
            }
            else if (classifierMember is IRunTimeAttribute attribute)
            {
                if (!TryGetTableSource(attribute.Owner.PersistentName, out IColumnSource columnSource))
                    throw new ArgumentException("runTimeAttribute");
        
                // Hashed attributes compared by Equal or NotEqual are matched on their hash
                // columns. The value is converted to bytes once, and each hash attribute gets a
                // term on its own column holding CoreObject.CalculateHash of those bytes. These
                // terms use LogicalOperator.None, and their names stay distinct because each one
                // includes its column name.
                if (attribute.HasHashAttributes && (condition.ComparisonMethod == ComparisonMethod.Equal ||
                                                    condition.ComparisonMethod == ComparisonMethod.NotEqual))
                {
                    var bytes = CoreObject.GetValueBytes(attribute, condition.Value);
                    foreach (var runTimeAttribute in attribute.HashAttributes)
                    {
                        IColumn column = columnSource.Columns[runTimeAttribute.PersistentName];
                        string parameterName = $"{column.Name}{parameterIndex}";
                        var term = sqlSearchConditionTree.Add(LogicalOperator.None, new ColumnInfo(column),
                            condition.ComparisonMethod, parameterName);
                        term.IgnoreCase = condition.IgnoreCase;
                        term.Value = CoreObject.CalculateHash(runTimeAttribute, bytes);
                    }
                }
                else
                {
                    // Otherwise one term compares the attribute's column with the raw condition
                    // value.
                    IColumn column = columnSource.Columns[attribute.PersistentName];
                    string parameterName = $"{column.Name}{parameterIndex}";
                    var term = sqlSearchConditionTree.Add(logicalOperator, new ColumnInfo(column),
                        condition.ComparisonMethod, parameterName);
                    term.IgnoreCase = condition.IgnoreCase;
                    term.Value = condition.Value;
                }
            }
            else
                throw new ArgumentException("member");
        }

        /// <summary>
        /// Adds SQL joins for one query join; a join without conditions adds nothing. For each
        /// condition, the member decides which known columns the joined classifier's table is
        /// matched against and whether a CID term is needed, and each condition then adds its own
        /// join of the classifier table. CID values are parameters named CID plus the shared index,
        /// such as CID0 and CID1.
        /// </summary>
        private void BuildSqlJoin(ISqlSelectBuilder select,
            IRunTimeClass cls, IJoin join, ref int index)
        {
            try
            {
                if (join.Conditions.Count == 0)
                    return;

                ITable table = GetTable(join.Classifier.PersistentName);
                
                foreach (IJoinCondition joinCondition in join.Conditions)
                {
                    ColumnInfo joinedColumnOid = null;
                    ColumnInfo joinedColumnCid = null;
                    var needCidCondition = false;
                    var objectTypeId = 0;
                    IRunTimeClassifierMember joinMember = joinCondition.JoinedMember;
                    // Uses the same member resolution as BuildWhereCondition: cls's own member
                    // replaces the member of the owner it implements.
                    if (joinMember.Owner.Implementors.Contains(cls))
                        joinMember = cls[joinMember.Name];
                    switch (joinMember)
                    {
                        case IRunTimeRole runTimeRole:
                        {
                            if (runTimeRole.Association.Type == RunTimeAssociationType.Association)
                            {
                                ITable roleTable = GetTable(runTimeRole.Owner.PersistentName);
                                // With an association class, its table is joined once per select:
                                // the other end's OID column is matched to the role owner's OID,
                                // and the other end's CID to the owner's type id. The role's OID
                                // and CID columns on that table then become the joined columns. If
                                // the table is already joined, its columns are reused and no new
                                // conditions are added.
                                if (runTimeRole.Association.AssociationClass != null)
                                {
                                    ITable associationTable = GetTable(runTimeRole.Association.AssociationClass.PersistentName);
                                    if (!select.Joins.Contains(associationTable))
                                    {
                                        ISqlJoinBuilder associationJoin = select.Joins.Add(associationTable);
                                        associationJoin.CreateSearchCondition(StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole.AssociationEnd.OtherEnd), ComparisonMethod.Equal, roleTable.GetColumnInfo("OID"));
                                        associationJoin.CreateSearchCondition(associationJoin.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole.AssociationEnd.OtherEnd)), ComparisonMethod.Equal, $"CID{index++}").Value = runTimeRole.Owner.TypeId;
                                        joinedColumnOid = associationJoin.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole));
                                        joinedColumnCid = associationJoin.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole));
                                    }
                                    else
                                    {
                                        joinedColumnOid = associationTable.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole));
                                        joinedColumnCid = associationTable.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole));
                                    }

                                    needCidCondition = true;
                                    objectTypeId = join.Classifier.TypeId;
                                }
                                else if (runTimeRole.IsMultiple)
                                {
                                    // For a multiple role with no association class, the joined
                                    // classifier's member named after the other end is stored on
                                    // the condition as KeyMember. The join then matches that
                                    // member's association columns to the owner's OID, with the
                                    // owner's type id as the CID value.
                                    join.Classifier.TryGetMember(runTimeRole.AssociationEnd.OtherEnd.Name, out var runTimeAssociationEnd);
                                    joinCondition.KeyMember = runTimeAssociationEnd;
                                    joinedColumnOid = roleTable.GetColumnInfo("OID");
                                    needCidCondition = true;
                                    objectTypeId = runTimeRole.Owner.TypeId;
                                }
                                else
                                {
                                    // A single role keeps the link in its owner's table: the
                                    // role's OID and CID columns are matched, and CID must equal
                                    // the joined classifier's type id.
                                    joinedColumnOid = roleTable.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole));
                                    joinedColumnCid = roleTable.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole));
                                    needCidCondition = true;
                                    objectTypeId = join.Classifier.TypeId;
                                }
                            }
                            else
                            {
                                // Roles of other association types take their OID and CID columns
                                // from the owner's table; a missing table throws.
                                IRunTimeRole irtr = runTimeRole;
                                if (!TryGetTable(irtr.Owner.PersistentName, out ITable table1))
                                    throw new ArgumentException(nameof(irtr.Owner.PersistentName));

                                joinedColumnOid = table1.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameOid(irtr));
                                joinedColumnCid = table1.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameCid(irtr));
                                needCidCondition = true;
                                objectTypeId = join.Classifier.TypeId;
                            }

                            break;
                        }
                        // An identifier attribute matches the owner table's OID and CID, using the
                        // owner's type id. Any other attribute matches its own column against the
                        // join key with no CID term.
                        case IRunTimeAttribute runTimeAttribute:
                        {
                            if (!TryGetTable(runTimeAttribute.Owner.PersistentName, out ITable stringsTable))
                                throw new ArgumentException(runTimeAttribute.Owner.PersistentName);
                            needCidCondition = runTimeAttribute.IsIdentifier;
                            objectTypeId = runTimeAttribute.Owner.TypeId;
                            joinedColumnCid = needCidCondition ? stringsTable.GetColumnInfo("CID") : null;
                            joinedColumnOid = needCidCondition
                                ? stringsTable.GetColumnInfo("OID")
                                : stringsTable.GetColumnInfo(runTimeAttribute.PersistentName);
                            break;
                        }
                    }

                    // Ct1 is the joined table's OID column unless a KeyMember is set, in which
                    // case it is that member's association OID column. Ct2 likewise comes from
                    // KeyMember, or falls back to joinedColumnCid.
                    ISqlJoinBuilder join2 = select.Joins.Add(table);
                    ColumnInfo Ct1 = join2.GetColumnInfo(joinCondition.KeyMember == null ? "OID" : StorageBuilder.DerivedNames.AssociationColumnNameOid(joinCondition.KeyMember));
                    ColumnInfo Ct2 = joinCondition.KeyMember != null ? join2.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameCid(joinCondition.KeyMember)) : joinedColumnCid;
                    if (joinedColumnOid == null)
                    {
                        throw new ArgumentNullException(nameof(joinedColumnOid));
                    }
                    // The condition's own comparison method is used for both the column match and
                    // the CID value term; the post-increment makes each CID parameter name unique
                    // within the command.
                    if (needCidCondition)
                    {
                        join2.CreateSearchCondition(Ct1, joinCondition.ComparisionMethod, joinedColumnOid);
                        join2.CreateSearchCondition(Ct2, joinCondition.ComparisionMethod, $"CID{index++}").Value = objectTypeId;
                    }
                    else
                    {
                        join2.CreateSearchCondition(Ct1, joinCondition.ComparisionMethod, joinedColumnOid);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Runs BuildSqlJoin for each query join in order, sharing the counter.
        /// </summary>
        private void BuildJoin(ISqlSelectBuilder select,
            IRunTimeClass cls, ISearchQuery query, ref int index)
        {
            foreach (IJoin join in query.Joins)
            {
                BuildSqlJoin(select, cls, join, ref index);
            }
        }

        /// <summary>
        /// Builds the select for a plain query on the class table: identifier or object columns
        /// first, then joins and where terms, then a count or ordering. With IsDistinct, the joins
        /// and filters go into a distinct select of OID only, and the outer select keeps the rows
        /// whose OID is in that select.
        /// </summary>
        private ISqlSelectBuilder InnerBuildSearchCommand(IDbCommand command,
            ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType, BuildQueryOptions buildQueryOptions, 
            List<ITable> virtualTables,
            ref int index)
        {
            try
            {
                ITable table = GetTable(cls.PersistentName);

                ISqlSelectBuilder select = buildQueryOptions.HasFlag(BuildQueryOptions.Identifiers)
                    ? Builder.CreateSelectIdentifierBuilder(cls, table)
                    : Builder.CreateSelectObjectBuilder(cls, table, loadType);

                if (query.IsDistinct)
                {
                    ISqlSelectBuilder select2 = table.CreateSelectCommand();
                    select2.IsDistinct = true;
                    select2.AddColumn(table.Columns["OID"]);
                    BuildJoin(select2, cls, query, ref index);
                    BuildWhereConditions(command, cls, select2, select2.Where.ConditionTree, query.ConditionTree, virtualTables);
                    select.Where.ConditionTree.Add(LogicalOperator.None, new ColumnInfo(table.Columns["OID"]),
                        ComparisonMethod.InSubQuery, select2);
                    // The inner select's joins are bound here because PostprocessConditions walks
                    // only the outer select's joins; the inner where parameters are reached
                    // through the InSubQuery recursion in SetParameterCondition.
                    foreach (ISqlJoinBuilder joinBuilder in select2.Joins)
                    {
                        SetParameterCondition(command, joinBuilder.ConditionTree);
                    }
                }
                else
                {
                    BuildJoin(select, cls, query, ref index);
                    BuildWhereConditions(command, cls, select, select.Where.ConditionTree, query.ConditionTree, virtualTables);
                }

                // Count replaces every selected column with COUNT, and the loop below stops on its
                // first pass, so no ordering is added.
                if (buildQueryOptions.HasFlag(BuildQueryOptions.Count))
                {
                    select.ClearColumns();
                    select.AddAggregateFunction(AggregateFunction.Count);
                }

                foreach (IOrderByColumn orderByColumn in query.OrderByColumns)
                {
                    if (buildQueryOptions.HasFlag(BuildQueryOptions.Count))
                        break;
                    // Order columns are looked up in the class table by the member's persistent name.
                    // They are also added to the select list.
                    string orderName = orderByColumn.ClassifierMember is IRunTimeAttribute orderAttribute
                        ? orderAttribute.PersistentName
                        : orderByColumn.ClassifierMember.Name;
                    IColumn column = table.Columns[orderName];
                    select.AddColumn(column);
                    
                    // The order-by entry uses the select's column info for that name rather than
                    // the raw table column.
                    ColumnInfo columnInfo = select.GetColumnInfo(column.Name);
                    select.OrderBy.AddColumn(columnInfo);
                }

                return select;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Binds parameters once the command text is set: first those of each join, then those of
        /// the where tree.
        /// </summary>
        private void PostprocessConditions(ISqlSelectBuilder selectBuilder, IDbCommand command)
        {
            foreach (ISqlJoinBuilder join in selectBuilder.Joins)
            {
                SetParameterCondition(command, join.ConditionTree);
            }

            SetParameterCondition(command, selectBuilder.Where.ConditionTree);
        }
        
        /// <summary>
        /// Builds the select and assigns the command text recursively. A group query builds both
        /// sides, sharing the command, the virtual table list and the counter, and combines them
        /// with its SelectType and UnionAll flag; with Count, the group is wrapped in a super
        /// select with COUNT. Each level assigns CommandText, so the outermost assignment is the
        /// one executed, while parameters bound at inner levels stay on the command.
        /// </summary>
        private ISqlSelectBuilder InnerCompleteBuildSearchCommand(IDbCommand command,
            ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType, BuildQueryOptions buildQueryOptions,
            List<ITable> virtualTables, ref int index)
        {
            ISqlSelectBuilder selectBuilder;
            if (query is ISearchQueryGroup sqg)
            {
                // Both sides are built with the Identifiers option, whatever options this level
                // received.
                ISqlSelectBuilder selectBuilder1 = InnerCompleteBuildSearchCommand(command, sqg.LeftSearchQuery,
                    (IRunTimeClass)sqg.LeftSearchQuery.Classifier, loadType, BuildQueryOptions.Identifiers, virtualTables, ref index);
                ISqlSelectBuilder selectBuilder2 = InnerCompleteBuildSearchCommand(command, sqg.RightSearchQuery,
                    (IRunTimeClass)sqg.RightSearchQuery.Classifier, loadType, BuildQueryOptions.Identifiers, virtualTables, ref index);

                selectBuilder = Schema.CreateSqlSelectGroupBuilder(sqg.SelectType, selectBuilder1, selectBuilder2,
                    sqg.UnionAll);
                if (buildQueryOptions.HasFlag(BuildQueryOptions.Count))
                {
                    selectBuilder = selectBuilder.CreateSuperSelect();
                    selectBuilder.AddAggregateFunction(AggregateFunction.Count);
                }

                command.CommandText = selectBuilder.ToCommandText();
                SetParameterCondition(command, selectBuilder.Where.ConditionTree);
            }
            else
            {
                selectBuilder = InnerBuildSearchCommand(command, query, cls, loadType, buildQueryOptions, virtualTables, ref index);
                command.CommandText = selectBuilder.ToCommandText();
                PostprocessConditions(selectBuilder, command);
            }

            return selectBuilder;
        }

        /// <summary>
        /// Entry point for every query method: the shared counter starts at 0, so join parameter
        /// names are unique within this command. The returned builder is not used here.
        /// </summary>
        private void BuildSearchCommand(IDbCommand command,
            ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType, BuildQueryOptions buildQueryOptions, List<ITable> virtualTables)
        {
            var index = 0;
            InnerCompleteBuildSearchCommand(command, query, cls, loadType, buildQueryOptions, virtualTables, ref index);
        }
    }
}
