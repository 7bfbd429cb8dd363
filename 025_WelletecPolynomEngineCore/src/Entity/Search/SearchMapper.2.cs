/*
 * Translates search queries into SQL over the object storage and runs them, returning data
 * objects, core objects, a row count or object identifiers. Every entry point opens a read-only
 * ReadCommitted transaction scope and lets BuildSearchCommand fill a command's text and
 * parameters. It then executes the command through Driver and drops the virtual tables recorded
 * while building. Building walks the query: joins first, then the WHERE condition tree, with
 * DISTINCT queries wrapped in an OID subselect and grouped queries combined from identifier
 * selects of each side; parameters are created from the finished condition trees. The
 * object-returning overloads normally read rows on another thread into a blocking collection that
 * the caller consumes lazily, and a producer failure surfaces when the caller reaches the end of
 * the sequence. The virtual table list is instance state shared between building and dropping, so
 * each build is followed by its drop on the same scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Threading = System.Threading;
using Welletec.Polynom.Engine.Core.Entity.Object;

namespace Welletec.Polynom.Engine.Core.Entity.Search
{
    /// <summary>
    /// Класс обработки поисковых запросов
    /// </summary>
    internal class SearchMapper : CoreObjectMapperAbstract
    {
        /// <summary>
        /// Виртуальные таблицы, созданные при построении запроса
        /// </summary>
        private readonly List<ITable> _virtualTables = new List<ITable>();

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="storageBuilder">Построитель хранилища объектов.</param>
        public SearchMapper(CoreObjectStorageBuilder storageBuilder) : base(storageBuilder)
        {
            // The command builder supplies the select that InnerBuildSearchCommand starts from:
            // either an identifier select or an object select shaped by the load type.
            Builder = new CoreObjectCommandBuilder(StorageBuilder);
        }

        /// <summary>
        /// Строитель команд для объектов Полинома
        /// </summary>
        private CoreObjectCommandBuilder Builder { get; }

        /// <summary>
        /// Producer half of the object-returning overloads: it runs the built command and adds one
        /// data object per row to the collection, in reader order.
        /// </summary>
        private void InnerExecuteQuery(ManagedBlockingCollection<DataObject> blockingCollection,
            CoreObjectRepository repository, ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType)
        {
            try
            {
                // ReadCommitted, like the count and identifier searches. The virtual tables built
                // for this command are created and dropped inside this same scope.
                using var scope = repository.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
                scope.Open();

                try
                {
                    using var cmd = Driver.CreateCommand(scope.Connection, scope.Transaction);
                    // Building may create and fill virtual tables on this connection and
                    // transaction, and records them in _virtualTables for the drop in the finally
                    // block.
                    BuildSearchCommand(cmd, query, cls, loadType, BuildQueryOptions.None);

                    using var reader = Driver.ExecuteReader(cmd);

                    // Only the OID ordinal is looked up. The whole reader row is passed to the
                    // vault along with that OID.
                    var ordOid = reader.GetOrdinal("OID");

                    while (reader.Read())
                    {
                        var oid = Driver.ConvertToInt32(reader[ordOid]);
                        // Null results from the vault are skipped, so the consumer may receive
                        // fewer objects than rows read.
                        var dataObject = repository.Vault.CreateOrUpdateDataObject(cls, oid, reader, loadType, null);
                        if (dataObject != null)
                        {
                            blockingCollection.Add(dataObject);
                        }
                    }
                }
                finally
                {
                    // The reader and command are declared with using inside the try block, so they
                    // are disposed before this finally runs and the drops run with no open reader.
                    // CompleteAdding comes first and runs even when reading fails, so a consumer
                    // blocked on the collection is released instead of waiting forever.
                    blockingCollection.CompleteAdding();
                    DropVirtualTables(scope);
                }
            }
            catch (Exception e)
            {
                // The handler's result is rethrown, so the consumer's sequence reports the
                // failure when it ends.
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Выполнение поискового запроса
        /// </summary>
        /// <param name="repository">Репозиторий объектов</param>
        /// <param name="query">Поисковый запрос</param>
        /// <param name="cls">Класс объекта</param>
        /// <param name="loadType">Тип загружаемых данных</param>
        public IEnumerable<TCoreObject> ExecuteQuery<TCoreObject>(CoreObjectRepository repository, ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType) where TCoreObject : ICoreObject
        {
            // producerError and producerDone are captured both by the pool work item and by the
            // end-of-sequence action. Waiting on the event ensures the consumer reads the error
            // value the producer wrote before calling Set.
            ManagedBlockingCollection<DataObject> blockingCollection = new();
            Exception? producerError = null;
            var producerDone = new Threading.ManualResetEventSlim(false);
            try
            {
                // The work item catches its own exception into producerError instead of letting it
                // escape the pool thread. The consumer sees it only after draining the collection,
                // and CompleteAdding in InnerExecuteQuery guarantees that draining ends.
                Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        InnerExecuteQuery(blockingCollection, repository, query, cls, loadType);
                    }
                    catch (Exception e)
                    {
                        producerError = e;
                    }
                    finally
                    {
                        producerDone.Set();
                    }
                });
            }
            catch (NotSupportedException)
            {
                // Выполнение в другом потоке (WebAssembly) не поддерживается в текущей платформе. 
                // В этом случае чтение записей в blockingCollection и Take элементов ConsumingEnumerable работают синхронно 

                InnerExecuteQuery(blockingCollection, repository, query, cls, loadType);
                // In the synchronous path, an exception from InnerExecuteQuery leaves ExecuteQuery
                // directly, before any sequence is returned. Otherwise the event is set so the
                // end-of-sequence wait returns at once.
                producerDone.Set();
            }
            
            // The collection is not read until the caller enumerates. The Select converts each
            // data object through the repository, and the Cast narrows it to TCoreObject. The
            // null-forgiving operator lets a null from TryCreateObject pass through the Select
            // unchanged.
            return EndWithProducer(blockingCollection.GetConsumingEnumerable(), () =>
                {
                    producerDone.Wait();
                    if (producerError != null)
                        throw producerError;
                })
                .Select(t => (ICoreObject)CoreObjectRepository.TryCreateObject(repository, t)!)
                .Cast<TCoreObject>();
        }

        /// <summary>
        /// Выполнение поискового запроса
        /// </summary>
        /// <param name="repository">Репозиторий объектов</param>
        /// <param name="query">Поисковый запрос</param>
        /// <param name="cls">Класс объекта</param>
        /// <param name="loadType">Тип загружаемых данных</param>
        public IEnumerable<DataObject> ExecuteQuery(CoreObjectRepository repository, ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType)
        {
            ManagedBlockingCollection<DataObject> blockingCollection = new ManagedBlockingCollection<DataObject>();
            // Unlike the generic overload, there is no synchronous fallback here if the task
            // cannot be started. The producer gets its own thread: queued on a pool thread it could
            // wait behind callers that consume in parallel on the pool (Parallel.ForEach over this
            // sequence), each blocked until the producer adds an item.
            var producer = Threading.Tasks.Task.Factory.StartNew(() => InnerExecuteQuery(blockingCollection, repository, query, cls, loadType), Threading.Tasks.TaskCreationOptions.LongRunning);

            // GetResult on the task's awaiter rethrows the producer's own exception rather than an
            // AggregateException. It runs only after the consumer has drained the collection.
            return EndWithProducer(blockingCollection.GetConsumingEnumerable(), () => producer.GetAwaiter().GetResult());
        }

        /// <summary>
        /// Lazy iterator: waitForProducer runs only when the caller enumerates source to its end. A
        /// caller that stops early, for example with First or break, disposes the iterator without
        /// waiting, so a producer error is not observed in that case.
        /// </summary>
        private static IEnumerable<T> EndWithProducer<T>(IEnumerable<T> source, Action waitForProducer)
        {
            foreach (var item in source)
            {
                yield return item;
            }

            waitForProducer();
        }

        /// <summary>
        /// Выполнение поискового запроса для получения только количества
        /// </summary>
        /// <param name="query">Поисковый запрос</param>
        /// <param name="cls">Класс объекта</param>
        public int ExecuteQueryCount(ISearchQuery query, IRunTimeClass cls)
        {
            // Count search: the build replaces the select's columns with a COUNT aggregate, or
            // wraps a grouped query in a counting superselect, so the command returns one scalar.
            try
            {
                using var scope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
                scope.Open();
                using var cmd = Driver.CreateCommand(scope.Connection, scope.Transaction);
                BuildSearchCommand(cmd, query, cls, DataObjectLoadType.OnlyObjectsData, BuildQueryOptions.Count);
                // A null scalar counts as zero. Convert.ToInt32 accepts whichever numeric type the
                // provider returns for the count; for example, a 64-bit value of 42 becomes 42.
                var result = Driver.ExecuteScalar(cmd);
                DropVirtualTables(scope);

                return result == null ? 0 : Convert.ToInt32(result);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Выполнение поискового запроса для получения только идентификаторов объектов
        /// </summary>
        /// <param name="query">Поисковый запрос</param>
        /// <param name="cls">Класс объекта</param>
        /// <returns>Список идентификаторов объектов, удовлетворяющих поисковому запросу</returns>
        public IReadOnlyList<CoreObjectIdentifier> ExecuteQuery(ISearchQuery query, IRunTimeClass cls)
        {
            // Identifier search: the Identifiers option makes the built select return OID and CID
            // columns, which are read here into identifiers in row order.
            var identifiers = new List<CoreObjectIdentifier>();

            try
            {
                using var scope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
                scope.Open();
                using (var cmd = Driver.CreateCommand(scope.Connection, scope.Transaction))
                {
                    BuildSearchCommand(cmd, query, cls, default, BuildQueryOptions.Identifiers);

                    using var reader = Driver.ExecuteReader(cmd);
                    var ordOid = reader.GetOrdinal("OID");
                    var ordCid = reader.GetOrdinal("CID");

                    while (reader.Read())
                    {
                        var oid = Driver.ConvertToInt32(reader[ordOid]);
                        // The CID column is read as a 16-bit type id and combined with the 32-bit
                        // OID. Identifiers that report IsEmpty are skipped rather than returned.
                        var cid = CoreObjectIdentifier.Create(Driver.ConvertToInt16(reader[ordCid]), oid);
                        if (!cid.IsEmpty)
                        {
                            identifiers.Add(cid);
                        }
                    }

                    // The reader is closed before DropVirtualTables issues its commands on the
                    // same connection and transaction; ADO.NET providers commonly refuse a new
                    // command while a reader is open on the connection.
                    reader.Close();
                    DropVirtualTables(scope);
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }

            return identifiers;
        }

        /// <summary>
        /// Удалить виртуальные таблицы.
        /// </summary>
        /// <param name="scope">Сессия с операцией чтения данных</param>
        private void DropVirtualTables(IReadonlyTransactionScope scope)
        {
            // Each table recorded during the last build is dropped on the scope's connection and
            // transaction. Clearing afterwards leaves the list empty for the next build on this
            // instance; an empty list does nothing.
            foreach (var virtualTable in _virtualTables)
            {
                Database.DropTable(scope.Connection, scope.Transaction, virtualTable);
            }

            _virtualTables.Clear();
        }

        /// <summary>
        /// Creates one command parameter per leaf condition that has a value, named by the
        /// condition's parameter name and typed by its left column. Inside conditions create no
        /// parameter of their own. When they carry a subquery, as the DISTINCT wrapper does, the
        /// subquery's WHERE parameters are created through recursion.
        /// </summary>
        private void SetParameterCondition(IDbCommand command, IEnumerable<ISqlSearchCondition> querySearchCondition)
        {
            try
            {
                foreach (var condition in querySearchCondition)
                {
                    if (condition.ComparisonMethod == ComparisonMethod.Inside)
                    {
                        // parameter in other query
                        if (condition.SubQuery != null)
                        {
                            SetParameterCondition(command, condition.SubQuery.Where.ConditionTree);
                        }

                        continue;
                    }

                    var type = condition.LeftColumnInfo.Type;
                    object? valueOut = condition.Value;

                    if (valueOut != null)
                    {
                        if (type == DbType.String)
                        {
                            if (condition.ComparisonMethod == ComparisonMethod.Like ||
                                condition.ComparisonMethod == ComparisonMethod.NotLike)
                            {
                                // For LIKE and NOT LIKE on strings, the value is passed through
                                // Driver.ConvertSpecificTerms before binding, so the parameter
                                // holds the driver's form of the pattern rather than the raw
                                // search text.
                                valueOut = Driver.ConvertSpecificTerms((string)condition.Value!);
                            }
                        }

                        // IS NULL and IS NOT NULL render without a parameter, so a value given
                        // with them is ignored. Conditions with a null value also get no
                        // parameter.
                        if (condition.ComparisonMethod != ComparisonMethod.IsNotNull && condition.ComparisonMethod != ComparisonMethod.IsNull)
                        {
                            Driver.CreateParameter(command, condition.ParameterName, type, valueOut);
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
        /// Walks the condition tree depth-first. A left child is joined with the operator that
        /// joins its parent, and a right child with its parent's operator. Each leaf takes the next index.
        /// </summary>
        private void RecursiveBuildWhereConditions(IDbCommand command,
            IRunTimeClass cls,
            ISqlSelectBuilder selectBuilder,
            ISqlSearchConditionTree sqlSearchConditionTree,
            ISearchCondition condition,
            LogicalOperator logicalOperator,
            ref int index)
        {
            if (condition is IBinarySearchCondition binaryCondition)
            {
                RecursiveBuildWhereConditions(command, cls, selectBuilder, sqlSearchConditionTree, binaryCondition.LeftCondition, logicalOperator, ref index);
                // Example: a root (A And B) Or C entered with And gives A with And and index 0, B
                // with And and index 1 (its parent's operator), and C with Or and index 2.
                RecursiveBuildWhereConditions(command, cls, selectBuilder, sqlSearchConditionTree, binaryCondition.RightCondition, binaryCondition.Operator, ref index);
                return;
            }
            
            // The post-increment gives this leaf the current index and advances the shared
            // counter, so parameter names built as column name plus index stay distinct across
            // leaves.
            BuildWhereCondition(command, cls, selectBuilder, sqlSearchConditionTree, condition, logicalOperator, index++);
        }

        /// <summary>
        /// Построить условия поискового запроса (WHERE)
        /// </summary>
        /// <param name="command">Команда, в которую будут помещены параметры</param>
        /// <param name="cls">Текущий класс объекта</param>
        /// <param name="selectBuilder">Построитель запроса SELECT</param>
        /// <param name="sqlSearchConditionTree">Дерево поисковых условий запроса (WHERE), к которому будет добавлены условия</param>
        /// <param name="searchConditionTree">Дерево условий поискового запроса</param>
        private void BuildWhereConditions(IDbCommand command,
            IRunTimeClass cls,
            ISqlSelectBuilder selectBuilder,
            ISqlSearchConditionTree sqlSearchConditionTree,
            ISearchConditionTree searchConditionTree)
        {
            try
            {
                // An empty tree adds no condition and no parameter.
                if (searchConditionTree.Root == null)
                    return;
                
                // Leaf numbering restarts at 0 for each WHERE tree and is separate from the ref
                // index used for CID join parameters.
                var index = 0;
                RecursiveBuildWhereConditions(command, cls, selectBuilder, sqlSearchConditionTree, searchConditionTree.Root, LogicalOperator.And, ref index);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// A column of a table the select joins is named by the join's alias, as its FROM entry is.
        /// </summary>
        private static ColumnInfo ColumnOf(ISqlSelectBuilder selectBuilder, IColumn column) =>
            selectBuilder.Joins.FirstOrDefault(join => ReferenceEquals(join.JoinedTable, column.Table)) is { } joined
                ? joined.GetColumnInfo(column.Name)
                : new ColumnInfo(column);

        /// <summary> A table the select joins (and does not select FROM) is named by its first join's alias in ON clauses. </summary>
        private static IColumnSource SourceOf(ISqlSelectBuilder select, ITable table) =>
            ReferenceEquals(select.From.Table, table) ? table
                : select.Joins.FirstOrDefault(join => ReferenceEquals(join.JoinedTable, table)) ?? (IColumnSource)table;

        /// <summary>
        /// Построить условия поискового запроса (WHERE)
        /// </summary>
        /// <param name="command">Команда, в которую будут помещены параметры</param>
        /// <param name="cls">Текущий класс объекта</param>
        /// <param name="selectBuilder">Построитель запроса SELECT</param>
        /// <param name="sqlSearchConditionTree">Дерево поисковых условий запроса (WHERE), к которому будет добавлены условия</param>
        /// <param name="condition">Условие поиска</param>
        /// <param name="logicalOperator">Логический оператор (И или ИЛИ)</param>
        /// <param name="parameterIndex">Индекс</param>
        private void BuildWhereCondition(IDbCommand command, IRunTimeClass cls, ISqlSelectBuilder selectBuilder, ISqlSearchConditionTree sqlSearchConditionTree,
            ISearchCondition condition, LogicalOperator logicalOperator, int parameterIndex)
        {
            // When the condition's member belongs to a classifier that cls implements, the member
            // with the same name on cls is used instead, so the column is looked up through cls's
            // own definition.
            var classifierMemberFromCondition = condition.LeftAttribute;
            if (classifierMemberFromCondition.Owner.Implementors.Contains(cls))
            {
                classifierMemberFromCondition = cls[classifierMemberFromCondition.Name];
            }

            IColumnSource table;
            IColumn oidColumn;
            // A role is stored as a pair of columns, the referenced object's OID and its type id
            // (CID); both are compared.
            if (classifierMemberFromCondition is IRunTimeRole runTimeRole)
            {
                IColumn cidColumn;
                if (runTimeRole.Association.Type == RunTimeAssociationType.Normal)
                {
                    // For a normal association, the pair lives in the association class's table
                    // when there is one, otherwise in the role owner's table. A missing table
                    // raises an ArgumentException.
                    string objClassifierMemberName = runTimeRole.Association.AssociationClass != null ? 
                        runTimeRole.Association.AssociationClass.PersistentName : runTimeRole.Owner.PersistentName;

                    if (!TryGetTableSource(objClassifierMemberName, out table))
                        throw new ArgumentException("member");
                
                    oidColumn = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole)];
                    cidColumn = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole)];
                }
                else
                {
                    if (!TryGetTable(runTimeRole.Owner.PersistentName, out var objTable))
                        throw new ArgumentException("member");
                    
                    oidColumn = objTable.Columns[StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole)];
                    cidColumn = objTable.Columns[StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole)];
                }

                // Inside with object references: the value is either a sequence of identifiers or
                // a sequence of objects each cast to CoreObjectIdentifier. An element of another
                // type makes the cast throw during ToList.
                if (condition.ComparisonMethod == ComparisonMethod.Inside)
                {
                    if (!(condition.Value is IEnumerable<CoreObjectIdentifier> identifiersIn))
                    {
                        if (!(condition.Value is IEnumerable<object> valuesIn))
                            throw new ArgumentException("Value");
                        
                        identifiersIn = valuesIn.Select(i => (CoreObjectIdentifier)i);
                    }

                    var identifiersList = identifiersIn.ToList();

                    // A short list of a single type becomes two IN conditions: for example, (type
                    // 5, object 10) and (type 5, object 11) give OID IN (10, 11) AND CID IN (5).
                    // These go to the select's own WHERE tree with And, whatever tree and operator
                    // were passed. An empty list has zero distinct types, so it takes the
                    // virtual-table branch and First never runs on it.
                    if (identifiersList.Count < 2000 &&
                        identifiersList.Select(t => t.TypeId).Distinct().Count() == 1)
                    {
                        selectBuilder.Where.ConditionTree
                            .Add(LogicalOperator.And, ColumnOf(selectBuilder, oidColumn), ComparisonMethod.Inside)
                            .Value = identifiersList.Select(t => (object)t.ObjectId).ToList();

                        selectBuilder.Where.ConditionTree
                            .Add(LogicalOperator.And, ColumnOf(selectBuilder, cidColumn), ComparisonMethod.Inside)
                            .Value = new List<object>(){identifiersList.First().TypeId};
                    }
                    else
                    {
                        // With 2000 or more identifiers, or mixed types, the identifiers are
                        // written into a temporary table on the command's connection and
                        // transaction and inner-joined on both columns. The table is recorded so
                        // the search that built this command drops it after executing.
                        var virtualTable = Database.CreateVirtualTable(command.Connection, command.Transaction,
                            oidColumn.Name, cidColumn.Name);
                        _virtualTables.Add(virtualTable);

                        var oidTableId = selectBuilder.Joins.Add(virtualTable, JoinType.Inner);
                        oidTableId.ConditionTree.Add(LogicalOperator.And, ColumnOf(selectBuilder, oidColumn),
                            ComparisonMethod.Equal, new ColumnInfo(virtualTable.GetColumnInfo(oidColumn.Name).Column));
                        oidTableId.ConditionTree.Add(LogicalOperator.And, ColumnOf(selectBuilder, cidColumn),
                            ComparisonMethod.Equal, new ColumnInfo(virtualTable.GetColumnInfo(cidColumn.Name).Column));

                        Database.FillVirtualTable(command.Connection, command.Transaction, virtualTable, identifiersList);
                    }
                }
                else
                {
                    // A single reference: OID and CID get their own parameters, named by column
                    // plus leaf index; for a column named R and index 3, the key is R3. Both use
                    // the condition's comparison method and logical operator, and the value must
                    // be a CoreObjectIdentifier.
                    var oidKey = oidColumn.Name + parameterIndex;

                    var conditionOid = sqlSearchConditionTree.Add(logicalOperator, ColumnOf(selectBuilder, oidColumn),
                        condition.ComparisonMethod, oidKey);
                    conditionOid.IgnoreCase = condition.IgnoreCase;

                    object conditionValue = condition.Value;
                    if (conditionValue is not CoreObjectIdentifier value)
                        throw new ArgumentException("Value");
                    
                    conditionOid.Value = value.ObjectId;

                    var cidKey = cidColumn.Name + parameterIndex;

                    var conditionCid = sqlSearchConditionTree.Add(logicalOperator, ColumnOf(selectBuilder, cidColumn),
                        condition.ComparisonMethod, cidKey);
                    conditionCid.IgnoreCase = condition.IgnoreCase;
                    conditionCid.Value = value.TypeId;
                }
            }
            else
            {
                if (classifierMemberFromCondition is not IRunTimeAttribute runTimeAttribute)
                    throw new ArgumentException("member");
                
                if (!TryGetTableSource(runTimeAttribute.Owner.PersistentName, out table))
                    throw new ArgumentException("runTimeAttribute");

                // For Equal and NotEqual, attributes with hash attributes are compared through
                // their hash columns rather than the value column. The value is turned into bytes
                // once, and each hash column is compared with its own hash of those bytes, joined
                // with And. Other comparison methods use the value column.
                if (runTimeAttribute.HasHashAttributes &&
                    (condition.ComparisonMethod == ComparisonMethod.Equal ||
                     condition.ComparisonMethod == ComparisonMethod.NotEqual))
                {
                    var bytes = CoreObject.GetValueBytes(runTimeAttribute, condition.Value);
                    foreach (var hashAttr in runTimeAttribute.HashAttributes)
                    {
                        oidColumn = table.Columns[hashAttr.PersistentName];
                        var key = oidColumn.Name + parameterIndex;

                        var conditionOid = sqlSearchConditionTree.Add(LogicalOperator.And, ColumnOf(selectBuilder, oidColumn),
                            condition.ComparisonMethod, key);
                        conditionOid.IgnoreCase = condition.IgnoreCase;
                        conditionOid.Value = CoreObject.CalculateHash(hashAttr, bytes);
                    }
                }
                else
                {
                    // Plain attribute: one condition on the attribute's column in the owner's
                    // table, holding the raw value. LIKE patterns are adjusted later, in
                    // SetParameterCondition.
                    oidColumn = table.Columns[runTimeAttribute.PersistentName];
                    var key = oidColumn.Name + parameterIndex;
                    var sqlCondition = sqlSearchConditionTree.Add(logicalOperator, ColumnOf(selectBuilder, oidColumn),
                        condition.ComparisonMethod, key);
                    sqlCondition.IgnoreCase = condition.IgnoreCase;
                    sqlCondition.Value = condition.Value;
                }
            }
        }

        /// <summary>
        /// Построение SQL-выражения оператора Join 
        /// </summary>
        /// <param name="select">Планируемый запрос SELECT</param>
        /// <param name="cls">Текущий класс объекта</param>
        /// <param name="join">Выражение для формирования запроса SELECT</param>
        /// <param name="index">Параметр, хранящий текущий номер индекса</param>
        private void BuildSqlJoin(ISqlSelectBuilder select, IRunTimeClass cls, IJoin join, ref int index)
        {
            try
            {
                // A join without conditions adds nothing, not even its table.
                if (join.Conditions.Count == 0)
                    return;

                // Each condition below adds its own inner join of this table, so a join with two
                // conditions joins the classifier table twice.
                var table = GetTable(join.Classifier.PersistentName);

                foreach (var joinCondition in join.Conditions)
                {
                    // For each condition, the switch picks three things: the column already in the
                    // select that the joined table's key must match (TOidColumn), an optional type
                    // column (TCidColumn), and, when checkMultiTypeId is set, the type id that the
                    // type column must equal.
                    ColumnInfo? TCidColumn = null;
                    ColumnInfo? TOidColumn = null;
                    var checkMultiTypeId = false;
                    var typeId = 0;

                    // Same substitution as in BuildWhereCondition: a member of a classifier that
                    // cls implements is replaced by cls's member of that name.
                    var runTimeClassifierMember = joinCondition.JoinedMember;
                    if (runTimeClassifierMember.Owner.Implementors.Contains(cls))
                    {
                        runTimeClassifierMember = cls[runTimeClassifierMember.Name];
                    }

                    switch (runTimeClassifierMember)
                    {
                        case IRunTimeRole runTimeRole:
                        {
                            switch (runTimeRole.Association.Type)
                            {
                                case RunTimeAssociationType.Normal:
                                {
                                    // roleTable is the owner's table as the select names it:
                                    // either the FROM table itself or the alias of the join that
                                    // brought it in.
                                    var roleTable = SourceOf(select, GetTable(runTimeRole.Owner.PersistentName));
                                    if (runTimeRole.Association.AssociationClass != null)
                                    {
                                        var roleType = GetTable(runTimeRole.Association.AssociationClass
                                            .PersistentName);

                                        // The association class table is joined at most once per
                                        // select. Its other-end OID column is matched to the
                                        // owner's OID, and its other-end CID column to the owner's
                                        // type id through a CID parameter. Later conditions reuse
                                        // that join's columns for this role.
                                        if (!select.Joins.Contains(roleType))
                                        {
                                            var joinTable = select.Joins.Add(roleType, JoinType.Inner);
                                            joinTable
                                                .CreateSearchCondition(
                                                    StorageBuilder.DerivedNames.AssociationColumnNameOid(
                                                        runTimeRole.AssociationEnd.OtherEnd),
                                                    ComparisonMethod.Equal, roleTable.GetColumnInfo("OID"));
                                            joinTable
                                                .CreateSearchCondition(
                                                    joinTable.GetColumnInfo(
                                                        StorageBuilder.DerivedNames.AssociationColumnNameCid(
                                                            runTimeRole.AssociationEnd.OtherEnd)),
                                                    ComparisonMethod.Equal, $"CID{index++}")
                                                .Value = (runTimeRole.Owner).TypeId;

                                            TOidColumn = joinTable.GetColumnInfo(
                                                StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole));
                                            TCidColumn = joinTable.GetColumnInfo(
                                                StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole));
                                        }
                                        else
                                        {
                                            TOidColumn = SourceOf(select, roleType).GetColumnInfo(
                                                StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole));
                                            TCidColumn = SourceOf(select, roleType).GetColumnInfo(
                                                StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole));
                                        }

                                        // With no key member, the association row's CID column for
                                        // this role must then equal the joined classifier's type
                                        // id.
                                        checkMultiTypeId = true;
                                        typeId = join.Classifier.TypeId;
                                    }
                                    else
                                    {
                                        // A multiple role without an association class is stored
                                        // on the other side. The joined classifier's member named
                                        // after the other end becomes the condition's key member,
                                        // so the joined table's association OID is matched to the
                                        // owner's OID and its CID to the owner's type id. The key
                                        // member is written back into the join condition.
                                        if (runTimeRole.IsMultiple)
                                        {
                                            join.Classifier.TryGetMember(
                                                runTimeRole.AssociationEnd.OtherEnd.Name, out var keyMember);
                                            joinCondition.KeyMember = keyMember;

                                            TOidColumn = roleTable.GetColumnInfo("OID");
                                            checkMultiTypeId = true;
                                            typeId = runTimeRole.Owner.TypeId;
                                        }
                                        else
                                        {
                                            // A single role stores the reference on the owner: the
                                            // joined table's OID is matched to the owner's
                                            // reference OID column, and that reference's CID
                                            // column must equal the joined classifier's type id.
                                            TOidColumn = roleTable.GetColumnInfo(
                                                StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole));
                                            TCidColumn = roleTable.GetColumnInfo(
                                                StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole));

                                            checkMultiTypeId = true;
                                            typeId = join.Classifier.TypeId;
                                        }
                                    }

                                    break;
                                }
                                default:
                                {
                                    // Other association types read both columns from the owner's
                                    // table. A missing table raises an ArgumentException.
                                    if (!TryGetTable(runTimeRole.Owner.PersistentName, out var ownerTable))
                                        throw new ArgumentException("PersistentName");

                                    TOidColumn =
                                        SourceOf(select, ownerTable).GetColumnInfo(
                                            StorageBuilder.DerivedNames.AssociationColumnNameOid(runTimeRole));

                                    TCidColumn =
                                        SourceOf(select, ownerTable).GetColumnInfo(
                                            StorageBuilder.DerivedNames.AssociationColumnNameCid(runTimeRole));

                                    checkMultiTypeId = true;
                                    typeId = join.Classifier.TypeId;
                                    break;
                                }
                            }

                            break;
                        }
                        case IRunTimeAttribute runTimeAttribute:
                        {
                            if (!TryGetTable(runTimeAttribute.Owner.PersistentName, out var attrOwnerTable))
                                throw new ArgumentException(runTimeAttribute.Owner.PersistentName);

                            // An identifier attribute matches against the owner's OID and adds a
                            // type check with the owner's type id. Any other attribute matches
                            // against its own column, with no type check.
                            checkMultiTypeId = runTimeAttribute.IsIdentifier;
                            typeId = runTimeAttribute.Owner.TypeId;

                            TOidColumn = checkMultiTypeId
                                ? SourceOf(select, attrOwnerTable).GetColumnInfo("OID")
                                : SourceOf(select, attrOwnerTable).GetColumnInfo(runTimeAttribute.PersistentName);

                            break;
                        }
                    }

                    // Key side of the new join: the joined table's OID, or the key member's
                    // association OID column. The type column is the key member's CID column, or
                    // else the TCidColumn chosen above.
                    var joinedTable = select.Joins.Add(table, JoinType.Inner);
                    var column = joinedTable.GetColumnInfo(joinCondition.KeyMember == null
                        ? "OID"
                        : StorageBuilder.DerivedNames.AssociationColumnNameOid(joinCondition.KeyMember));
                    var tOidColumn = joinCondition.KeyMember != null
                        ? joinedTable.GetColumnInfo(
                            StorageBuilder.DerivedNames.AssociationColumnNameCid(joinCondition.KeyMember))
                        : TCidColumn;

                    // A member that is neither a role nor an attribute leaves TOidColumn null and
                    // ends here.
                    if (TOidColumn == null)
                    {
                        throw new ArgumentNullException("joinedColumnOid");
                    }

                    // Both conditions use the join condition's comparison method. The CID
                    // parameter name takes the shared index: the first type-checked join in a
                    // command gets CID0 and the next CID1, counting the association-class joins
                    // above as well.
                    if (checkMultiTypeId)
                    {
                        joinedTable.CreateSearchCondition(column, joinCondition.ComparisionMethod, TOidColumn);
                        joinedTable.CreateSearchCondition(tOidColumn, joinCondition.ComparisionMethod, $"CID{index++}")
                            .Value = typeId;
                    }
                    else
                    {
                        joinedTable.CreateSearchCondition(column, joinCondition.ComparisionMethod, TOidColumn);
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Joins are built in query order and share the ref index, so every CID parameter in the
        /// command gets its own name.
        /// </summary>
        private void BuildJoin(ISqlSelectBuilder select, IRunTimeClass cls, ISearchQuery query, ref int index)
        {
            foreach (var join in query.Joins)
            {
                BuildSqlJoin(select, cls, join, ref index);
            }
        }

        /// <summary>
        /// Builds one non-group select: the base select over cls's table, then its joins and WHERE
        /// conditions, then COUNT or ORDER BY. Joins and conditions are built before the count
        /// replacement.
        /// </summary>
        private ISqlSelectBuilder InnerBuildSearchCommand(IDbCommand command, ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType, BuildQueryOptions buildQueryOptions, ref int index)
        {
            try
            {
                var table = GetTable(cls.PersistentName);

                var select = buildQueryOptions.HasFlag(BuildQueryOptions.Identifiers)
                    ? Builder.CreateSelectIdentifierBuilder(cls, table)
                    : Builder.CreateSelectObjectBuilder(cls, table, loadType);
                
                // В случае с DISTINCT нужно обернуть SQL запрос

                if (query.IsDistinct)
                {
                    // Выбираем идентификаторы объектов 
                    var superSelect = table.CreateSelectCommand();
                    // The distinct subselect returns only OIDs. Joins and conditions go into it
                    // instead of the outer select, so the outer select returns each object once,
                    // with all its columns.
                    superSelect.IsDistinct = true;
                    superSelect.AddColumn(table.Columns["OID"]);

                    BuildJoin(superSelect, cls, query, ref index);
                    BuildWhereConditions(command, cls, superSelect, superSelect.Where.ConditionTree, query.ConditionTree);

                    // The outer WHERE gets OID IN (subselect). SetParameterCondition reaches the
                    // subselect's WHERE parameters through this Inside condition.
                    select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(table.Columns["OID"]), ComparisonMethod.Inside, superSelect);

                    // The subselect's joins are not among the outer select's joins that
                    // PostprocessConditions walks, so their parameters are created here.
                    foreach (var superJoin in superSelect.Joins)
                    {
                        SetParameterCondition(command, superJoin.ConditionTree);
                    }
                }
                else
                {
                    // Составление обработчиков JOIN

                    BuildJoin(select, cls, query, ref index);
                    BuildWhereConditions(command, cls, select, select.Where.ConditionTree, query.ConditionTree);
                }

                // Очищаем старые колонки и добавляем агрегационную функцию.
                if (buildQueryOptions.HasFlag(BuildQueryOptions.Count))
                {
                    // Count replaces all selected columns with COUNT, including the columns added
                    // for the load type.
                    select.ClearColumns();
                    select.AddAggregateFunction(AggregateFunction.Count);
                }

                // Сортировка по указанным полям.

                foreach (var orderByColumn in query.OrderByColumns)
                {
                    // With Count, the loop ends at its first column, so counts carry no ORDER BY.
                    if (buildQueryOptions.HasFlag(BuildQueryOptions.Count))
                        break;
                    // The order column is looked up by the member's persistent name in the class's own table,
                    // and it is also added to the selected columns.
                    string memberPersistentName = orderByColumn.ClassifierMember is IRunTimeAttribute orderAttribute
                        ? orderAttribute.PersistentName
                        : orderByColumn.ClassifierMember.Name;
                    var column = table.Columns[memberPersistentName];
                    select.AddColumn(column);
                    // ORDER BY refers to the column as the select names it, as returned by
                    // GetColumnInfo.
                    var columnInfo = select.GetColumnInfo(column.Name);
                    select.OrderBy.AddColumn(columnInfo);
                }
            
                return select;
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Creates parameters for every join condition tree of the select, then for its WHERE tree.
        /// </summary>
        private void PostprocessConditions(ISqlSelectBuilder selectBuilder, IDbCommand command)
        {
            foreach (var join in selectBuilder.Joins)
            {
                SetParameterCondition(command, join.ConditionTree);
            }

            SetParameterCondition(command, selectBuilder.Where.ConditionTree);
        }

        private ISqlSelectBuilder InnerCompleteBuildSearchCommand(IDbCommand command, ISearchQuery query, IRunTimeClass cls, DataObjectLoadType loadType, BuildQueryOptions buildQueryOptions, ref int index)
        {
            ISqlSelectBuilder? select;
            // Group queries recurse into both sides and combine them by the group's select type,
            // passing UnionAll through. Each side is built as an identifier select, whatever
            // options were asked for. Nested groups follow the same path and share the index.
            if (query is ISearchQueryGroup searchQueryGroup)
            {
                var leftSide = InnerCompleteBuildSearchCommand(command, searchQueryGroup.LeftSearchQuery,
                    (IRunTimeClass)searchQueryGroup.LeftSearchQuery.Classifier, loadType, BuildQueryOptions.Identifiers, ref index);

                var rightSide = InnerCompleteBuildSearchCommand(command, searchQueryGroup.RightSearchQuery,
                    (IRunTimeClass)searchQueryGroup.RightSearchQuery.Classifier, loadType, BuildQueryOptions.Identifiers, ref index);

                select = Schema.CreateSqlSelectGroupBuilder(searchQueryGroup.SelectType, leftSide,
                            rightSide, searchQueryGroup.UnionAll);

                if (buildQueryOptions.HasFlag(BuildQueryOptions.Count))
                {
                    // Counting a group wraps the combined select in a superselect that holds only
                    // COUNT.
                    select = select.CreateSuperSelect();
                    select.AddAggregateFunction(AggregateFunction.Count);
                }
                // Each nested call also sets CommandText. This assignment comes after both sides,
                // so the combined text is the one the command keeps.
                command.CommandText = select.ToCommandText();

                PostprocessConditions(leftSide, command);
                PostprocessConditions(rightSide, command);

                // ConditionTree не имеет значения для SqlSelectGroupBuilder и выставляется только в случае самого верхнего query
                SetParameterCondition(command, select.Where.ConditionTree);
            }
            else
            {
                select = InnerBuildSearchCommand(command, query, cls, loadType, buildQueryOptions, ref index);
                // The text is generated before PostprocessConditions adds parameters from the
                // finished condition trees.
                command.CommandText = select.ToCommandText();

                PostprocessConditions(select, command);
            }

            return select;
        }

        /// <summary>
        /// Построение команды sql.
        /// </summary>
        /// <param name="command">Команда, в которую будут помещены параметры</param>
        /// <param name="query">Выражение для формирования запроса SELECT</param>
        /// <param name="cls">Текущий класс объекта</param>
        /// <param name="loadType">Тип загружаемых данных</param>
        /// <param name="buildQueryOptions">Типы выборки</param>
        private void BuildSearchCommand(IDbCommand command, ISearchQuery query, IRunTimeClass cls,
            DataObjectLoadType loadType, BuildQueryOptions buildQueryOptions)
        {
            // The CID parameter counter starts at 0 for each command and is threaded through all
            // joins, including both sides of group queries.
            var index = 0;
            InnerCompleteBuildSearchCommand(command, query, cls, loadType, buildQueryOptions, ref index);
        }
    }
}
