/*
 * Builds the SQL for persisted core objects: column lists for loading identifiers or whole rows,
 * bulk-insert readers, updates of changed members and of an ordered index, and deletes by one OID
 * or by many identifiers. Row column lists are cached per class, table and load type in a private
 * dictionary. Insert readers, the ordered-index update text and the single-OID delete are cached
 * in the base QueryCache under QueryCacheLocker. A cached insert query is the same instance on
 * every call for a class, and its reader is given the caller's collection and order index each
 * time. Most methods pass exceptions through ExceptionHandler and throw what it returns.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Identifier;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    internal class CoreObjectCommandBuilder : CommandTextBuilder
    {
        /// <summary>
        /// Key is "{class Name}_{table Name}_{load type as int}", value is the column list captured
        /// the first time that combination was built; all access locks on the dictionary itself.
        /// </summary>
        private readonly Dictionary<string, IReadOnlyCollection<ColumnInfo>> _columnInfos = new();

        public CoreObjectCommandBuilder(StorageBuilder storageBuilder) : base(storageBuilder)
        {
        }

        /// <summary>
        /// Adds the columns of an association class: OID and CID for end A, its index column when
        /// ordered, then the same for end B. A null class or a class with no Association adds
        /// nothing.
        /// </summary>
        private void AddAssociationColumn(ISqlSelectBuilder select, ITable table, IRunTimeClass cls)
        {
            if (cls?.Association is null)
            {
                return;
            }

            var column = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameOid(cls.Association.EndA)];
            select.AddColumn(column);

            column = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameCid(cls.Association.EndA)];
            select.AddColumn(column);

            AddIndexColumn(select, table, cls.Association.EndA);

            column = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameOid(cls.Association.EndB)];
            select.AddColumn(column);

            column = table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameCid(cls.Association.EndB)];
            select.AddColumn(column);

            AddIndexColumn(select, table, cls.Association.EndB);
        }

        /// <summary>
        /// Picks which end names the index column. For an association without an association class,
        /// the ordering and name come from the other end; for an association class, from this end
        /// itself. For example, for end A of a plain association whose other end B is ordered, the
        /// column IndexColumnName(B.PersistentName) is added; if B is not ordered, nothing is
        /// added.
        /// </summary>
        protected void AddIndexColumn(ISqlSelectBuilder select, IColumnSource table, IRunTimeAssociationEnd end)
        {
            bool isOrdered;
            string name;
            if (end.Association.AssociationClass is null)
            {
                isOrdered = end.OtherEnd.IsOrdered;
                name = end.OtherEnd.PersistentName;
            }
            else
            {
                isOrdered = end.IsOrdered;
                name = end.PersistentName;
            }

            if (isOrdered)
            {
                select.AddColumn(table.GetColumnInfo(DerivedColumnNames.IndexColumnName(name)));
            }
        }

        /// <summary>
        /// Selects only the class id and OID. CID is built from the class's ShortClassId as an
        /// Int16 column named CID rather than taken from table.Columns.
        /// </summary>
        public ISqlSelectBuilder CreateSelectIdentifierBuilder(IRunTimeClass cls, ITable table)
        {
            try
            {
                var select = table.CreateSelectCommand();

                select.AddColumn(new ColumnInfo(Dialect, cls.ShortClassId, "CID", DbType.Int16));
                select.AddColumn(table.Columns["OID"]);

                return select;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public ISqlSelectBuilder CreateSelectObjectBuilder(IRunTimeClass cls, ITable table, DataObjectLoadType loadType)
        {
            try
            {
                var select = table.CreateSelectCommand();

                // For example, class "Order", table "ORDERS" and a load type whose int value is 2
                // give the key "Order_ORDERS_2".
                string key = $"{cls.Name}_{table.Name}_{(int)loadType}";
                // The lookup and the later store are separate locked sections, so two threads that
                // miss at once both build the list and the later store replaces the earlier.
                lock (_columnInfos)
                {
                    if (_columnInfos.TryGetValue(key, out var colInfos))
                    {
                        foreach (var colInfo in colInfos)
                        {
                            select.AddColumn(colInfo);
                        }

                        return select;
                    }
                }

                // Columns are added in this order: CID, OID, ISPERMANENT, association-class
                // columns, then members; the cached list keeps the same order.
                select.AddColumn(new ColumnInfo(Dialect, cls.ShortClassId, "CID", DbType.Int16));
                select.AddColumn(table.Columns["OID"]);
                select.AddColumn(table.Columns["ISPERMANENT"]);

                AddAssociationColumn(select, table, cls);

                // Derived and non-persistent members are skipped; a member that is neither an
                // attribute nor a role matches no case and adds nothing.
                foreach (IRunTimeClassifierMember member in cls.AllMembers)
                {
                    if (member.IsDerived || !member.IsPersistent)
                    {
                        continue;
                    }

                    switch (member)
                    {
                        case IRunTimeAttribute attribute:
                        {
                            // Always-fetch attributes are included in every load type. Other
                            // attributes are included only on a Normal load (Unchanged reads the
                            // stored row as it is, for the callers that read values off the data),
                            // and only when they are not delayed-fetch.
                            if (!attribute.IsAlwaysFetch && (loadType is not (DataObjectLoadType.Normal or DataObjectLoadType.Unchanged) || attribute.IsDelayedFetch))
                            {
                                break;
                            }

                            select.AddColumn(table.GetColumnInfo(attribute.PersistentName));

                            break;
                        }

                        case IRunTimeRole role:
                        {
                            // Only a single-valued role of a non-transient association of type
                            // Normal has OID and CID columns added to this select; multiple roles
                            // and other associations add none.
                            if (role.IsMultiple || role.Association.IsTransient || !role.Association.Type.Equals(RunTimeAssociationType.Normal))
                            {
                                break;
                            }

                            var roleType = role;
                            select.AddColumn(table.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameOid(roleType)));
                            select.AddColumn(table.GetColumnInfo(StorageBuilder.DerivedNames.AssociationColumnNameCid(roleType)));

                            // The role's end may also add its index column, following the
                            // end-choice rule of AddIndexColumn.
                            AddIndexColumn(select, table, roleType.AssociationEnd);

                            break;
                        }
                    }
                }

                lock (_columnInfos)
                {
                    // ToList copies the select's columns, so the cache holds its own list built
                    // from this select.
                    _columnInfos[key] = select.Columns.ToList();
                }

                return select;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// One BulkCopyQueryData per class PersistentName is created on the first call, with a
        /// CoreObjectDataReader over the class's table. Later calls return that same instance after
        /// giving its reader the new collection and order index; the lock covers only the setup,
        /// not the caller's later use.
        /// </summary>
        public BulkCopyQueryData BuildInsertObjectsQuery(IRunTimeClass cls, List<ICoreObject> collection, ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> orderIndex)
        {
            lock (QueryCacheLocker)
            {
                string key = $"{cls.PersistentName}_BuildInsertObjectsQuery";
                BulkCopyQueryData query;
                if (!QueryCache.TryGetValue(key, out query))
                {
                    var table = GetTable(cls.PersistentName);
                    query = new BulkCopyQueryData(new CoreObjectDataReader(StorageBuilder, cls, table));
                    QueryCache.Add(key, query);
                }

                var reader = ((CoreObjectDataReader)query.Reader);
                reader.SetData(collection);
                reader.SetDataOrderIndex(orderIndex);

                return query;
            }
        }

        /// <summary>
        /// Same steps as BuildInsertObjectsQuery but under its own cache key, so a class gets a
        /// separate reader instance here from the one used for plain object inserts.
        /// </summary>
        public BulkCopyQueryData BuildInsertAssociationClassObjectsQuery(IRunTimeClass cls, List<ICoreObject> collection, ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> orderIndex)
        {
            lock (QueryCacheLocker)
            {
                string key = $"{cls.PersistentName}_BuildInsertAssociationClassObjectsQuery";
                BulkCopyQueryData query;
                if (!QueryCache.TryGetValue(key, out query))
                {
                    var table = GetTable(cls.PersistentName);
                    query = new BulkCopyQueryData(new CoreObjectDataReader(StorageBuilder, cls, table));
                    QueryCache.Add(key, query);
                }

                var reader = ((CoreObjectDataReader)query.Reader);
                reader.SetData(collection);
                reader.SetDataOrderIndex(orderIndex);

                return query;
            }
        }

        /// <summary>
        /// Not cached. Only members listed in memberInfos become SET columns: an attribute adds its
        /// column, a role adds its OID and CID columns. The WHERE comes from
        /// SetSearchConditionOneObject, and only the command text is written to the command.
        /// </summary>
        public void BuildUpdateObjectQuery(IDbCommand command, ITable table, ModifiedMemberInfo memberInfos)
        {
            try
            {
                var update = table.CreateUpdateCommand();
                foreach (IRunTimeClassifierMember member in memberInfos.GetInfoMembers())
                {
                    switch (member)
                    {
                        case IRunTimeAttribute attribute:
                        {
                            update.AddColumn(table.Columns[attribute.PersistentName]);
                            break;
                        }

                        case IRunTimeRole role:
                        {
                            update.AddColumn(table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameOid(role)]);
                            update.AddColumn(table.Columns[StorageBuilder.DerivedNames.AssociationColumnNameCid(role)]);
                            break;
                        }
                    }
                }

                SetSearchConditionOneObject(update.Where, table);
                command.CommandText = update.ToCommandText();
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Sets the index column of one association row, matched by the associated object's OID and
        /// CID and the owner's OID, plus the owner's CID when an association class holds the row.
        /// Without an association class the row lives in the owner's class table, found from
        /// ownerObjectId.TypeId, and the owner is matched by its OID column.
        /// </summary>
        public void BuildUpdateOrderedQuery(IQuery query, IRunTimeAssociationEnd targetEnd, CoreObjectIdentifier ownerObjectId, CoreObjectIdentifier associatedObjectId, int index)
        {
            string indexColumnName = DerivedColumnNames.IndexColumnName(targetEnd),
                oidName = StorageBuilder.DerivedNames.AssociationColumnNameOid(targetEnd.OtherEnd),
                cidName = StorageBuilder.DerivedNames.AssociationColumnNameCid(targetEnd.OtherEnd);

            short targetClassId = ownerObjectId.TypeId;

            string tableName, ownerOidName, ownerCidName;
            if (targetEnd.Association.AssociationClass is null)
            {
                if (!ModelManager.TryGetClass(targetClassId, out var cls))
                {
                    // A type id with no class in ModelManager throws ArgumentException with the
                    // text "targetClassId".
                    throw new ArgumentException(nameof(targetClassId));
                }

                tableName = cls.PersistentName;
                ownerOidName = "OID";
                ownerCidName = null;
            }
            else
            {
                tableName = targetEnd.Association.AssociationClass.PersistentName;
                ownerOidName = StorageBuilder.DerivedNames.AssociationColumnNameOid(targetEnd);
                ownerCidName = StorageBuilder.DerivedNames.AssociationColumnNameCid(targetEnd);
            }

            // For example, table "ORDERS" and oidName "X_OID" give the key
            // "ORDERS.X_OIDBuildUpdateOrderedQuery".
            string queryKeyText = $"{tableName}.{oidName}{nameof(BuildUpdateOrderedQuery)}";

            lock (QueryCacheLocker)
            {
                // Each WHERE condition uses the column's own name as its parameter name, and the
                // column is registered on fixedQuery in the same order.
                if (!QueryCache.TryGetValue(queryKeyText, out QueryData fixedQuery))
                {
                    var table = GetTable(tableName);
                    fixedQuery = new QueryData();

                    var update = table.CreateUpdateCommand();

                    var ordernColumn = table.Columns[indexColumnName];
                    update.AddColumn(ordernColumn);
                    fixedQuery.AddParameter(ordernColumn);

                    var associatedObjectOidInfo = table.Columns[oidName];
                    update.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(associatedObjectOidInfo), ComparisonMethod.Equal, oidName);
                    fixedQuery.AddParameter(associatedObjectOidInfo);

                    var associatedObjectCidInfo = table.Columns[cidName];
                    update.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(associatedObjectCidInfo), ComparisonMethod.Equal, cidName);
                    fixedQuery.AddParameter(associatedObjectCidInfo);

                    var ownerObjectOid = table.Columns[ownerOidName];
                    update.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(ownerObjectOid), ComparisonMethod.Equal, ownerOidName);
                    fixedQuery.AddParameter(ownerObjectOid);

                    if (!string.IsNullOrEmpty(ownerCidName))
                    {
                        var ownerObjectCid = table.Columns[ownerCidName];
                        update.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(ownerObjectCid), ComparisonMethod.Equal, ownerCidName);
                        fixedQuery.AddParameter(ownerObjectCid);
                    }

                    fixedQuery.CommandText = update.ToCommandText();

                    QueryCache.Add(queryKeyText, fixedQuery);
                }

                // Only the cached command text is copied to the query; parameter values are
                // created per call after the lock is released.
                query.SetCommandText(fixedQuery.CommandText);
            }

            // Parameter names match those used in the cached conditions; the index and OIDs are
            // Int32, CIDs Int16.
            query.CreateParameter(indexColumnName, DbType.Int32, index);
            query.CreateParameter(oidName, DbType.Int32, associatedObjectId.ObjectId);
            query.CreateParameter(cidName, DbType.Int16, associatedObjectId.TypeId);
            query.CreateParameter(ownerOidName, DbType.Int32, ownerObjectId.ObjectId);

            // The owner CID parameter is added only when the association-class branch set
            // ownerCidName, matching the optional condition in the cached text.
            if (!string.IsNullOrEmpty(ownerCidName))
            {
                query.CreateParameter(ownerCidName, DbType.Int16, ownerObjectId.TypeId);
            }
        }

        /// <summary>
        /// Not cached. Deletes every row whose OID is in a subquery over a virtual table with OID
        /// and CID columns; the WHERE compares only the OID.
        /// </summary>
        public QueryManyData BuildDeleteObjectQuery(IRunTimeClass cls, IReadOnlyList<CoreObjectIdentifier> identifiers)
        {
            QueryManyData query = new QueryManyData();

            var table = GetTable(cls.PersistentName);
            var delete = table.CreateDeleteCommand();

            string oidColumnName = "OID",
                cidColumnName = "CID";

            var virtuale = Database.CreateVirtualTable(oidColumnName, cidColumnName);
            var oidInfo = virtuale.GetColumnInfo(oidColumnName);

            delete.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(table.Columns[oidColumnName]), ComparisonMethod.In)
                .CreateSubQueryForWhereIn(virtuale, oidInfo);
            query.AddParameter(oidInfo);

            // The identifiers reach the virtual table through a CoreObjectIdentifiersDataReader
            // held in WhereData, filled after the command text is set.
            query.WhereData = new BulkCopyQueryData(new CoreObjectIdentifiersDataReader(virtuale));

            query.CommandText = delete.ToCommandText();
            query.WhereData.Reader.SetData(identifiers);

            return query;
        }

        /// <summary>
        /// Cached per class PersistentName: deletes by OID equal to a parameter named after the OID
        /// column. The caller supplies the value.
        /// </summary>
        public QueryData BuildDeleteObjectQuery(IRunTimeClass cls)
        {
            try
            {
                lock (QueryCacheLocker)
                {
                    string key = $"{cls.PersistentName}_BuildDeleteObjectQuery";
                    if (!QueryCache.TryGetValue(key, out QueryData query))
                    {
                        query = new QueryData();

                        var table = GetTable(cls.PersistentName);
                        var delete = table.CreateDeleteCommand();

                        var objectInfo = table.Columns["OID"];
                        delete.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(objectInfo), ComparisonMethod.Equal, objectInfo.Name);
                        query.AddParameter(objectInfo);

                        query.CommandText = delete.ToCommandText();

                        QueryCache.Add(key, query);
                    }

                    return query;
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }
    }
}
