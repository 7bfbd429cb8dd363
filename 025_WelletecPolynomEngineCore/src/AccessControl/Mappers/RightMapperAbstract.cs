/*
 * Builds parameterized SQL for access-control tables and runs bulk inserts and deletes against
 * them, as a base for concrete mappers. Each Build method takes a table name and gets that table's
 * description from the base Mapper. It then creates a select or delete command and adds AND-ed
 * equality filters on the subject, class and object columns, registering one parameter per
 * filtered column under that column's name. The generated text is stored in a QueryData or
 * QueryManyData. The QueryManyData variants also join to a virtual table fed by a data reader, so
 * that table must be created and loaded in the same transaction scope before the command text
 * runs, as Delete does. Delete binds parameters by column name, so the names used in the
 * conditions and in CreateParameter must stay identical.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Identifier;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
    /// <summary>
    /// Derived mappers pass the table name into each builder, so one set of query shapes serves
    /// several rights tables that share the same column layout.
    /// </summary>
    internal abstract class RightMapperAbstract : Orm.DbContext.Mapper
    {
        /// <summary>
        /// Set once by the constructor and read-only afterwards; the methods here never read it,
        /// and it is exposed for derived mappers.
        /// </summary>
        protected AccessControlRepository AccessCtrlRepository { get; }

        protected RightMapperAbstract(Orm.DbContext.StorageBuilder storageBuilder, AccessControlRepository accessControlRepository)
            : base(storageBuilder)
        {
            AccessCtrlRepository = accessControlRepository;
        }

        /// <summary>
        /// Looks up one exact right: the filter pins subject class, subject object, class and
        /// object together, so at most the rows for that one combination come back. The value
        /// column is always selected, and any names in includeColumns are appended after it in list
        /// order; a null list selects only the value column.
        /// </summary>
        protected QueryData BuildGetRightQuery(string tableName, List<string>? includeColumns = null)
        {
            var queryData = new QueryData();
            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            var scValue = baseTable.Columns[AccessControlStorageBuilder.ScValue];
            select.AddColumn(scValue);

            if (includeColumns != null)
            {
                foreach (var extraColumnName in includeColumns)
                {
                    select.AddColumn(baseTable.Columns[extraColumnName]);
                }
            }

            // Each filter registers the column as a parameter first and then adds a condition
            // whose fourth argument, the column name, is the parameter name, which is what
            // CreateParameter later binds against.
            var column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectCid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectOid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScObjectId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            queryData.CommandText = select.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Returns the rights of one subject on one class. The filters are subject object, subject
        /// class and class id.
        /// </summary>
        protected QueryData BuildGetRightsBySubjectAndClassQuery(string tableName)
        {
            var queryData = new QueryData();
            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.AddColumns(baseTable.Columns);
            // The two filtered columns are removed only from the select list, because their values
            // are already known to the caller. The table's Columns collection is untouched, so the
            // where clause below can still reference them. Subject object stays in the output even
            // though it is filtered too.
            select.Columns.RemoveAll(c => c.Name == AccessControlStorageBuilder.ScClassId || c.Name == AccessControlStorageBuilder.ScSubjectCid);

            var column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectOid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectCid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            queryData.CommandText = select.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Returns every right on one object, identified by class id plus object id; both key
        /// columns are dropped from the output because the caller supplies them.
        /// </summary>
        protected QueryData BuildGetRightsByObjectQuery(string tableName)
        {
            var queryData = new QueryData();
            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.AddColumns(baseTable.Columns);
            select.Columns.RemoveAll(c => c.Name == AccessControlStorageBuilder.ScClassId || c.Name == AccessControlStorageBuilder.ScObjectId);

            var column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScObjectId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            queryData.CommandText = select.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Returns one subject's rights on a set of objects of one class. The parameters fix
        /// subject class, subject object and class id, and the inner join keeps only the rows whose
        /// object id and class id pair appears in the virtual table. For example, with three
        /// identifiers loaded, rows for at most those three objects are returned.
        /// </summary>
        protected QueryManyData BuildGetRightsBySubjectAndClassIdentifiersQuery(string tableName)
        {
            var queryData = new QueryManyData();

            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.AddColumns(baseTable.Columns);
            select.Columns.RemoveAll(c => c.Name == AccessControlStorageBuilder.ScClassId || c.Name == AccessControlStorageBuilder.ScSubjectCid);

            var column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectCid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectOid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            var scObjectId = AccessControlStorageBuilder.ScObjectId;
            var scClassId = AccessControlStorageBuilder.ScClassId;
            // The virtual table's columns reuse the base table's column names, so each join
            // condition compares the like-named columns of the two tables.
            var virtualTable = Database.CreateVirtualTable(scObjectId, scClassId);
            var join = select.Joins.Add(virtualTable, JoinType.Inner);
            join.ConditionTree.Add(LogicalOperator.And, baseTable.GetColumnInfo(scObjectId), ComparisonMethod.Equal, virtualTable.GetColumnInfo(scObjectId));
            join.ConditionTree.Add(LogicalOperator.And, baseTable.GetColumnInfo(scClassId), ComparisonMethod.Equal, virtualTable.GetColumnInfo(scClassId));

            // The reader is created empty here, unlike the delete builder, which loads it
            // immediately. The caller must supply the identifiers and create the virtual table
            // before executing.
            queryData.WhereData = new BulkCopyQueryData(new CoreObjectIdentifiersDataReader(virtualTable));
            queryData.CommandText = select.ToCommandText();

            return queryData;
        }

        /// <summary>
        /// Returns the rights that a set of subjects holds on one object. The class id and object
        /// id come from parameters, and the subjects come from a virtual table of subject object
        /// and subject class pairs joined on both columns.
        /// </summary>
        protected QueryManyData BuildGetRightsBySubjectsAndIdentifierQuery(string tableName)
        {
            var queryData = new QueryManyData();

            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.AddColumns(baseTable.Columns);
            select.Columns.RemoveAll(c => c.Name == AccessControlStorageBuilder.ScClassId);

            var column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScObjectId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            var scSubjectOid = AccessControlStorageBuilder.ScSubjectOid;
            var scSubjectCid = AccessControlStorageBuilder.ScSubjectCid;
            var virtualTable = Database.CreateVirtualTable(scSubjectOid, scSubjectCid);
            var subjectOidColumn = virtualTable.Columns[scSubjectOid];
            // The virtual table's two columns are registered as parameters as well, so this query
            // carries four: class id, object id, subject object and subject class, in that order.
            queryData.AddParameter(subjectOidColumn);
            var subjectCidColumn = virtualTable.Columns[scSubjectCid];
            queryData.AddParameter(subjectCidColumn);

            var join = select.Joins.Add(virtualTable, JoinType.Inner);
            join.ConditionTree.Add(LogicalOperator.And, baseTable.GetColumnInfo(scSubjectOid), ComparisonMethod.Equal, virtualTable.GetColumnInfo(scSubjectOid));
            join.ConditionTree.Add(LogicalOperator.And, baseTable.GetColumnInfo(scSubjectCid), ComparisonMethod.Equal, virtualTable.GetColumnInfo(scSubjectCid));

            // An IdsDataReader, not the object-identifier reader, feeds this virtual table because
            // its rows are subject pairs.
            queryData.WhereData = new BulkCopyQueryData(new IdsDataReader(virtualTable));
            queryData.CommandText = select.ToCommandText();

            return queryData;
        }

        /// <summary>
        /// Produces the same filter as BuildGetRightsByObjectQuery. The two RemoveAll calls
        /// together drop both key columns from the output.
        /// </summary>
        protected QueryData BuildGetRightsByClassAndObjectQuery(string tableName)
        {
            var queryData = new QueryData();
            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.AddColumns(baseTable.Columns);
            select.Columns.RemoveAll(c => c.Name == AccessControlStorageBuilder.ScClassId);

            select.Columns.RemoveAll(c => c.Name == AccessControlStorageBuilder.ScObjectId);
            var column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScObjectId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            queryData.CommandText = select.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Returns every right on a class across all objects, filtered only by class id; class id
        /// is removed from the output since it is the parameter.
        /// </summary>
        protected QueryData BuildGetRightsByClassQuery(string tableName)
        {
            var queryData = new QueryData();

            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.AddColumns(baseTable.Columns);
            select.Columns.RemoveAll(c => c.Name == AccessControlStorageBuilder.ScClassId);

            var column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            queryData.CommandText = select.ToCommandText();

            return queryData;
        }

        /// <summary>
        /// Lists each class id that appears anywhere in the table. It has no parameters, and
        /// IsDistinct collapses repeated class ids into one row.
        /// </summary>
        protected QueryData BuildGetClassesIdsQuery(string tableName)
        {
            var queryData = new QueryData();
            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.IsDistinct = true;
            select.AddColumn(baseTable.Columns[AccessControlStorageBuilder.ScClassId]);
            queryData.CommandText = select.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Lists the distinct class ids on which one subject, given by subject object and subject
        /// class, holds at least one row.
        /// </summary>
        protected QueryData BuildGetClassesIdsBySubjectQuery(string tableName)
        {
            var queryData = new QueryData();
            var baseTable = GetTable(tableName);
            var select = baseTable.CreateSelectCommand();
            select.IsDistinct = true;
            select.AddColumn(baseTable.Columns[AccessControlStorageBuilder.ScClassId]);

            IColumn column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectOid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
            column = baseTable.Columns[AccessControlStorageBuilder.ScSubjectCid];
            queryData.AddParameter(column);
            select.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            queryData.CommandText = select.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Streams every row from data.Reader into data.Table through a bulk copy on the scope's
        /// own connection and transaction, so the inserted rows commit or roll back with the rest
        /// of the scope.
        /// </summary>
        protected void Insert(ITransactionScope scope, BulkCopyQueryData data)
        {
            try
            {
                data.Table
                    .CreateBulkCopyQuery()
                    .Execute(scope.Connection, scope.Transaction, data.Reader, 5);
            }
            catch (Exception e)
            {
                // Any failure is passed to the base ExceptionHandler, and the exception it returns
                // is what the caller sees.
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Builds a delete that removes each base row whose object id and class id pair exists in a
        /// virtual table. The reader is loaded with objectIds before returning, so the caller only
        /// has to create the table and bulk-load it.
        /// </summary>
        private QueryManyData BuildDeleteRightByVirtualTableQuery(string tableName, IReadOnlyList<CoreObjectIdentifier> objectIds)
        {
            var queryData = new QueryManyData();

            var baseTable = GetTable(tableName);
            var delete = baseTable.CreateDeleteCommand();

            var scObjectId = AccessControlStorageBuilder.ScObjectId;
            var scClassId = AccessControlStorageBuilder.ScClassId;
            var virtualTable = Database.CreateVirtualTable(scObjectId, scClassId);
            var select = virtualTable.CreateSelectCommand();

            select.Where.ConditionTree.Add(LogicalOperator.And, baseTable.GetColumnInfo(scObjectId), ComparisonMethod.Equal, virtualTable.GetColumnInfo(scObjectId));
            select.Where.ConditionTree.Add(LogicalOperator.And, baseTable.GetColumnInfo(scClassId), ComparisonMethod.Equal, virtualTable.GetColumnInfo(scClassId));

            // The Exist condition carries the select as its subquery. That select's where clause
            // references the base table's columns, so each candidate row is tested against the
            // virtual-table rows matching both keys.
            delete.Where.ConditionTree.Add(LogicalOperator.And, baseTable.GetColumnInfo(scObjectId), ComparisonMethod.Exist).SetSubQuery(select);

            queryData.WhereData = new BulkCopyQueryData(new CoreObjectIdentifiersDataReader(virtualTable));
            queryData.CommandText = delete.ToCommandText();

            queryData.WhereData.Reader.SetData(objectIds);

            return queryData;
        }

        /// <summary>
        /// Deletes the rights of a single object. Its class id and object id parameters are bound
        /// and re-bound per identifier by Delete.
        /// </summary>
        private QueryData BuildDeleteRightByIdentityQuery(string tableName)
        {
            var queryData = new QueryData();
            var baseTable = GetTable(tableName);
            var delete = baseTable.CreateDeleteCommand();

            IColumn column = baseTable.Columns[AccessControlStorageBuilder.ScClassId];
            queryData.AddParameter(column);
            delete.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            column = baseTable.Columns[AccessControlStorageBuilder.ScObjectId];
            queryData.AddParameter(column);
            delete.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);

            queryData.CommandText = delete.ToCommandText();

            return queryData;
        }

        /// <summary>
        /// Deletes all rights of the given objects. More than 10 identifiers go through a temporary
        /// virtual table and a single delete statement, and 10 or fewer run one prepared delete per
        /// identifier. For example, 11 identifiers cost one bulk copy plus one delete, while 10
        /// cost ten delete executions. An empty list takes the second path and executes nothing.
        /// </summary>
        protected void Delete(ITransactionScope scope, string tableName, IReadOnlyList<CoreObjectIdentifier> objectIds)
        {
            try
            {
                if (objectIds.Count > 10)
                {
                    var query = BuildDeleteRightByVirtualTableQuery(tableName, objectIds);

                    // The order matters here. The virtual table must exist in this scope before
                    // the bulk copy fills it, and it must be filled before the delete statement
                    // references it.
                    Database.CreateVirtualTable(scope, query.WhereData.Table);
                    query.WhereData.Table.CreateBulkCopyQuery().Execute(scope, query.WhereData.Reader, 5);

                    using (var executableQuery = Database.CreateQuery(scope, query.CommandText, 60))
                    {
                        executableQuery.ExecuteNonQuery();
                        // The table is dropped inside the same connection and transaction once the
                        // delete has run.
                        Database.DropTable(scope.Connection, scope.Transaction, query.WhereData.Table);
                    }
                }
                else
                {
                    var query = BuildDeleteRightByIdentityQuery(tableName);
                    using var executableQuery = Database.CreateQuery(scope, query.CommandText, 60);

                    // Both parameters are created once with placeholder values and their types are
                    // read once. The loop then only overwrites the values, reusing one command for
                    // every identifier.
                    var scClassIdParameter = query.CreateParameter(executableQuery, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
                    var scClassIdParameterType = query.GetType(AccessControlStorageBuilder.ScClassId);
                    var scObjectIdParameter = query.CreateParameter(executableQuery, AccessControlStorageBuilder.ScObjectId, Guid.Empty);
                    var scObjectIdParameterType = query.GetType(AccessControlStorageBuilder.ScObjectId);

                    foreach (var objectId in objectIds)
                    {
                        // TypeId fills the class id parameter and ObjectId fills the object id
                        // parameter. Swapping them would match no rows rather than raise an error.
                        Driver.SetValue(scClassIdParameter, scClassIdParameterType, objectId.TypeId);
                        Driver.SetValue(scObjectIdParameter, scObjectIdParameterType, objectId.ObjectId);
                        executableQuery.ExecuteNonQuery();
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
