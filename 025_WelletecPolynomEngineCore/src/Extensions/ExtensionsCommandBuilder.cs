/*
 * Builds the SQL that loads the objects linked to a set of owner objects through one association
 * end, plus the queries for those objects' class ids and their count. Two dispatchers choose the
 * storage shape. When the association has no association class, or the target class is that class,
 * a single end is read through the owner's row and a multiple end through owner columns on the
 * target table. Otherwise the association class table sits between owner and target. The ByIds
 * builders return a QueryManyData whose command inner-joins a virtual table of owner OID/CID pairs
 * supplied through WhereData, while the ByIdentifiers builders write an IN list and parameters
 * straight into the given IQuery.
 */
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Extensions;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.Extensions
{
  /// <summary>
  /// Shapes association selects on top of the inherited select helpers; every table and column name
  /// comes from the inherited StorageBuilder.
  /// </summary>
  internal class ExtensionsCommandBuilder : CoreObjectCommandBuilder
  {
    public ExtensionsCommandBuilder(StorageBuilder storageBuilder)
      : base(storageBuilder)
    {
    }

    /// <summary>
    /// Returns the distinct class ids of the objects reached through targetEnd from the owners
    /// placed in the virtual id table. The source is the association class table, the owner table
    /// for a single end, or the association's own table for a multiple end.
    /// </summary>
    public QueryManyData BuildSelectAssociatedObjectClassesByIds(IRunTimeClass ownerClass, IRunTimeAssociationEnd targetEnd)
    {
      string ownerOidColumnName = StorageBuilder.Oid;
      string ownerCidColumnName = StorageBuilder.Cid;
      // By default the owner is matched through the columns the opposite end keeps in the
      // association storage, such as the owner OID/CID columns of a link table.
      string referencedOidColumnName = StorageBuilder.AssociationColumnNameOid(targetEnd.OtherEnd);
      string referencedCidColumnName = StorageBuilder.AssociationColumnNameCid(targetEnd.OtherEnd);

      string tableName;
      if (targetEnd.Association.AssociationClass != null)
        tableName = targetEnd.Association.AssociationClass.PersistentName;
      else if (!targetEnd.IsMultiple)
      {
        // With no association class and a single end, the reference is held on the owner's row. The
        // owner table is then filtered by its own OID/CID, and the selected column gives the class
        // id of the referenced object.
        tableName = ownerClass.PersistentName;
        referencedOidColumnName = StorageBuilder.Oid;
        referencedCidColumnName = StorageBuilder.Cid;
      }
      else
        tableName = targetEnd.Association.PersistentName;

      QueryManyData queryManyData = new QueryManyData();
      ISqlSelectBuilder cb;
      ITable table;

      // Lookup falls back from table to view, so the source may be a view; if neither exists,
      // TableNotFoundException is thrown before anything is built.
      if (TryGetTable(tableName, out table))
      {
        cb = table.CreateSelectCommand();
      }
      else
      {
        IView view;
        if (TryGetView(tableName, out view))
          cb = view.CreateSelectCommand();

        else throw new TableNotFoundException(tableName);
      }

      // DISTINCT collapses repeats: if ten owners reference objects of the same class, that class
      // id comes back once.
      cb.IsDistinct = true;
      // The selected column is the target end's CID column, read from whichever table or view was
      // chosen above.
      ColumnInfo referencedName = cb.From.Table.GetColumnInfo(StorageBuilder.AssociationColumnNameCid(targetEnd));
      cb.AddColumn(referencedName);

      // The virtual table has one column for owner OID and one for owner CID; both are registered
      // as QueryManyData parameters, OID first, then CID.
      var virtualTable = Database.CreateVirtualTable(ownerOidColumnName, ownerCidColumnName);
      ColumnInfo paramOid = virtualTable.GetColumnInfo(ownerOidColumnName);
      queryManyData.AddParameter(paramOid);
      ColumnInfo paramCid = virtualTable.GetColumnInfo(ownerCidColumnName);
      queryManyData.AddParameter(paramCid);

      // join
      var referencedOidProp = cb.From.Table.GetColumnInfo(referencedOidColumnName);
      var referencedCidProp = cb.From.Table.GetColumnInfo(referencedCidColumnName);
      
      // The inner join keeps only rows whose owner OID and CID both equal a pair in the virtual
      // table, so rows of unlisted owners drop out.
      var sqlJoin = cb.Joins.Add(virtualTable, JoinType.Inner);
      sqlJoin.ConditionTree.Add(LogicalOperator.And, referencedOidProp, ComparisonMethod.Equal, paramOid);
      sqlJoin.ConditionTree.Add(LogicalOperator.And, referencedCidProp, ComparisonMethod.Equal, paramCid);

      // Owner ids reach the query as bulk-copy data read from the virtual table rather than as SQL
      // literals; the text is rendered only after all joins are in place.
      queryManyData.WhereData = new BulkCopyQueryData(new IdsDataReader(virtualTable));
      queryManyData.CommandText = StringInternator.Instance.Add(cb.ToCommandText());

      return queryManyData;
    }


    /// <summary>
    /// Picks the load strategy. No association class, or the target being the association class,
    /// means owner or target rows hold the link: a single end goes through the owner table, a
    /// multiple end through owner columns on the target table. Any other association class routes
    /// through its own table.
    /// </summary>
    public QueryManyData BuildSelectAssociatedObjectsByIds(IQuery query, IRunTimeClass ownerClass, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType)
    {
      if (targetEnd.Association.AssociationClass == null || targetEnd.Association.AssociationClass == targetClass)
      {
        if (!targetEnd.IsMultiple)
          return BuildSelectAssociatedObjectByIds(query, ownerClass, targetClass, targetEnd, loadType);
        else
          return BuildSelectAssociatedObjectsByIdsOverTargetTable(targetClass, targetEnd, loadType);
      }
      else
        return BuildSelectAssociatedObjectsByIdsOverAssociationTable(query, targetClass, targetEnd, loadType);
    }

    /// <summary>
    /// Loads the single object each listed owner references. The target table is the base, and the
    /// owner table is left-joined where the owner's reference columns point at the target. The
    /// owner OID is selected under OwnerOidAlias so each row can be tied back to its owner. The
    /// command text is both stored in the returned QueryManyData and set on query.
    /// </summary>
    public QueryManyData BuildSelectAssociatedObjectByIds(IQuery query, IRunTimeClass ownerClass, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType)
    {
      string ownerTableName = ownerClass.PersistentName;
      string targetTableName = targetClass.PersistentName;
      string ownerOidName = StorageBuilder.Oid;
      string ownerCidName = StorageBuilder.Cid;

      QueryManyData queryManyData = new QueryManyData();

      // get all from target table 
      ITable targetTable = GetTable(targetTableName);
      ISqlSelectBuilder cb = CreateSelectObjectBuilder(targetClass, targetTable, loadType);

      //LEFT JOIN EF1 ON EF1.USLUGIREF1OID = TRA.OID AND EF1.USLUGIREF1CID = TRA.CID
      ITable ownerTable = GetTable(ownerTableName);
      var join = cb.Joins.Add(ownerTable, JoinType.Left);
      join.ConditionTree.Add(LogicalOperator.And, join.GetColumnInfo(
                  StorageBuilder.AssociationColumnNameOid(targetEnd.PersistentName)), ComparisonMethod.Equal,
                  targetTable.GetColumnInfo(ownerOidName));

      // The string ownerCidName names a parameter that is bound at the end of the method to
      // targetClass.ShortClassId, so only references whose CID is the target class match.
      join.ConditionTree.Add(LogicalOperator.And, join.GetColumnInfo(
                  StorageBuilder.AssociationColumnNameCid(targetEnd.PersistentName)), ComparisonMethod.Equal, ownerCidName);

      // add owner oid column to the list of selected columns
      ColumnInfo ownerOid = join.GetColumnInfo(ownerOidName);
      cb.AddColumn(ownerOid, OwnerOidAlias);

      // Despite its name, this virtual table holds both the owner OID and CID columns; both are
      // registered as parameters in that order.
      ITable ownerOidTable = Database.CreateVirtualTable(ownerOidName, ownerCidName);
      var ownerOidColumn = ownerOidTable.GetColumnInfo(ownerOidName);
      queryManyData.AddParameter(ownerOidColumn);
      var ownerCidColumn = ownerOidTable.GetColumnInfo(ownerCidName);
      queryManyData.AddParameter(ownerCidColumn);

      // The inner join compares the selected owner OID with the listed OIDs, restricting targets
      // to the requested owners.
      var joinOwn = cb.Joins.Add(ownerOidTable, JoinType.Inner);
      joinOwn.ConditionTree.Add(
        LogicalOperator.And,
        ownerOid,
        ComparisonMethod.Equal,
        ownerOidColumn);

      // fill list of own oid
      queryManyData.WhereData = new BulkCopyQueryData(new IdsDataReader(ownerOidTable));
      queryManyData.CommandText = StringInternator.Instance.Add(cb.ToCommandText());
      query.SetCommandText(queryManyData.CommandText);

      // The value is bound as Int16, so the target's short class id must fit that type.
      query.CreateParameter(ownerCidName, System.Data.DbType.Int16, targetClass.ShortClassId); 
      return queryManyData;
    }

    /// <summary>
    /// Same query shape as BuildSelectAssociatedObjectByIds, but the owners come as explicit
    /// identifiers. Their ObjectIds become an IN list on the owner table's OID, and the SQL is
    /// written straight into query without a QueryManyData.
    /// </summary>
    public void BuildSelectAssociatedObjectByIdentifiers(IQuery query, IRunTimeClass ownerClass, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType, IReadOnlyCollection<CoreObjectIdentifier> ownerIds)
    {
      string ownerTableName = ownerClass.PersistentName;
      string targetTableName = targetClass.PersistentName;
      string ownerOidName = StorageBuilder.Oid;
      string ownerCidName = StorageBuilder.Cid;

      // get all from target table 
      ITable targetTable = GetTable(targetTableName);
      ISqlSelectBuilder cb = CreateSelectObjectBuilder(targetClass, targetTable, loadType);

      //LEFT JOIN EF1 ON EF1.USLUGIREF1OID = TRA.OID AND EF1.USLUGIREF1CID = TRA.CID
      ITable ownerTable = GetTable(ownerTableName);
      var join = cb.Joins.Add(ownerTable, JoinType.Left);
      join.ConditionTree.Add(LogicalOperator.And, join.GetColumnInfo(
                  StorageBuilder.AssociationColumnNameOid(targetEnd.PersistentName)), ComparisonMethod.Equal,
                  targetTable.GetColumnInfo(ownerOidName));

      join.ConditionTree.Add(LogicalOperator.And, join.GetColumnInfo(
                  StorageBuilder.AssociationColumnNameCid(targetEnd.PersistentName)), ComparisonMethod.Equal, ownerCidName);

      // add owner oid column to the list of selected columns
      ColumnInfo ownerOid = join.GetColumnInfo(ownerOidName);
      cb.AddColumn(ownerOid, OwnerOidAlias);

      //usage ids to find associated objects
      cb.Where.ConditionTree.Add(
        LogicalOperator.And,
        ownerTable.GetColumnInfo(ownerOidName),
        ComparisonMethod.In).Value =
        ownerIds.Select(t => (object)t.ObjectId).ToList();
      
      // The IN test is on the left-joined owner table; a target row with no matching owner has
      // NULL there, so the IN test drops it.
      query.SetCommandText(cb.ToCommandText());
      query.CreateParameter(ownerCidName, System.Data.DbType.Int16, targetClass.ShortClassId);
    }

    /// <summary>
    /// Used when the target table itself stores the owner's OID/CID, as for a multiple end without
    /// an association class. Both owner columns are selected under the owner aliases and are
    /// inner-joined against the virtual id table. For example, owners (5, 12) and (7, 12) return
    /// every target row whose owner columns hold either pair.
    /// </summary>
    public QueryManyData BuildSelectAssociatedObjectsByIdsOverTargetTable(IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType)
    {
      string targetTableName = targetClass.PersistentName;
      string ownerOidColumnName = StorageBuilder.AssociationColumnNameOid(targetEnd.OtherEnd);
      string ownerCidColumnName = StorageBuilder.AssociationColumnNameCid(targetEnd.OtherEnd);

      QueryManyData queryManyData = new QueryManyData();

      ITable targetTable = GetTable(targetTableName);
      ISqlSelectBuilder cb = CreateSelectObjectBuilder(targetClass, targetTable, loadType);

      //oid cid
      var ownerOid = targetTable.GetColumnInfo(ownerOidColumnName);
      cb.AddColumn(ownerOid, OwnerOidAlias);
      var ownerCid = targetTable.GetColumnInfo(ownerCidColumnName);
      cb.AddColumn(ownerCid, OwnerCidAlias);

      var virtualTable = Database.CreateVirtualTable(ownerOidColumnName, ownerCidColumnName);

      ColumnInfo paramOid = virtualTable.GetColumnInfo(ownerOidColumnName);
      queryManyData.AddParameter(paramOid);
      ColumnInfo paramCid = virtualTable.GetColumnInfo(ownerCidColumnName);
      queryManyData.AddParameter(paramCid);

      // join
      var sqlJoin = cb.Joins.Add(virtualTable, JoinType.Inner);
      sqlJoin.ConditionTree.Add(LogicalOperator.And, ownerOid, ComparisonMethod.Equal, paramOid);
      sqlJoin.ConditionTree.Add(LogicalOperator.And, ownerCid, ComparisonMethod.Equal, paramCid);

      queryManyData.WhereData = new BulkCopyQueryData(new IdsDataReader(virtualTable));
      queryManyData.CommandText = StringInternator.Instance.Add(cb.ToCommandText());

      return queryManyData;
    }

    /// <summary>
    /// Identifier form of the target-table query. Owner OIDs become an IN list, and the owner CID
    /// column must equal the Cid parameter.
    /// </summary>
    public void BuildSelectAssociatedObjectsByIdentifiersOverTargetTable(IQuery query, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType, IReadOnlyCollection<CoreObjectIdentifier> ownerIds)
    {
      string targetTableName = targetClass.PersistentName;
      string ownerOidColumnName = StorageBuilder.AssociationColumnNameOid(targetEnd.OtherEnd);
      string ownerCidColumnName = StorageBuilder.AssociationColumnNameCid(targetEnd.OtherEnd);
            
      ITable targetTable = GetTable(targetTableName);
      ISqlSelectBuilder cb = CreateSelectObjectBuilder(targetClass, targetTable, loadType);

      //owner oid & cid
      var ownerOid = targetTable.GetColumnInfo(ownerOidColumnName);
      cb.AddColumn(ownerOid, OwnerOidAlias);
      var ownerCid = targetTable.GetColumnInfo(ownerCidColumnName);
      cb.AddColumn(ownerCid, OwnerCidAlias);

      //usage ids to find associated objects
      cb.Where.ConditionTree.Add(
        LogicalOperator.And,
        ownerOid,
        ComparisonMethod.In).Value =
        ownerIds.Select(t => (object)t.ObjectId).ToList();

      cb.Where.ConditionTree.Add(
        LogicalOperator.And,
        new ColumnInfo(ownerCid),
        ComparisonMethod.Equal,
        StorageBuilder.Cid);

      query.SetCommandText(cb.ToCommandText());
      // Only the first identifier's TypeId is bound, so all ownerIds are expected to share one
      // class. An empty collection makes First() throw InvalidOperationException after the command
      // text is already set.
      query.CreateParameter(StorageBuilder.Cid, DbType.Int16, ownerIds.First().TypeId);
    }
    
    /// <summary>
    /// Used when a distinct association class links owner and target. Its table is inner-joined
    /// where its target-end OID equals the target OID and its target-end CID equals the Cid
    /// parameter. The owner OID/CID then come from that association row, are selected under the
    /// owner aliases, and are inner-joined with the virtual id table.
    /// </summary>
    public QueryManyData BuildSelectAssociatedObjectsByIdsOverAssociationTable(IQuery query, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType)
    {
      string targetTableName = targetClass.PersistentName;
      string ownerOidColumnName = StorageBuilder.AssociationColumnNameOid(targetEnd.OtherEnd);
      string ownerCidColumnName = StorageBuilder.AssociationColumnNameCid(targetEnd.OtherEnd);

      QueryManyData queryManyData = new QueryManyData();

      ITable targetTable = GetTable(targetTableName);
      ISqlSelectBuilder cb = CreateSelectObjectBuilder(targetClass, targetTable, loadType);

      // AssociationClass is non-null here: both dispatchers route to this method only when it is
      // set and differs from the target class.
      ITable associationClassTable = GetTable(targetEnd.Association.AssociationClass.PersistentName);
      string associationOidColumnName = StorageBuilder.AssociationColumnNameOid(targetEnd);
      string associationCidColumnName = StorageBuilder.AssociationColumnNameCid(targetEnd);

      var join = cb.Joins.Add(associationClassTable, JoinType.Inner);

      join.ConditionTree.Add(
        LogicalOperator.And,
        join.GetColumnInfo(associationOidColumnName),
        ComparisonMethod.Equal,
        targetTable.GetColumnInfo(StorageBuilder.Oid));

      join.ConditionTree.Add(
        LogicalOperator.And,
        join.GetColumnInfo(associationCidColumnName),
        ComparisonMethod.Equal,
        StorageBuilder.Cid);
      
      // AddIndexColumn receives the association join, so it must run after that join is added.
      AddIndexColumn(cb, join, targetEnd);

      ColumnInfo ownerOid = join.GetColumnInfo(ownerOidColumnName);
      cb.AddColumn(ownerOid, OwnerOidAlias);
      ColumnInfo ownerCid = join.GetColumnInfo(ownerCidColumnName);
      cb.AddColumn(ownerCid, OwnerCidAlias);

      var virtualTable = Database.CreateVirtualTable(ownerOidColumnName, ownerCidColumnName);
      ColumnInfo paramOid = virtualTable.GetColumnInfo(ownerOidColumnName);
      queryManyData.AddParameter(paramOid);
      ColumnInfo paramCid = virtualTable.GetColumnInfo(ownerCidColumnName);
      queryManyData.AddParameter(paramCid);

      // join
      var sqlJoin = cb.Joins.Add(virtualTable, JoinType.Inner);
      sqlJoin.ConditionTree.Add(LogicalOperator.And, ownerOid, ComparisonMethod.Equal, paramOid);
      sqlJoin.ConditionTree.Add(LogicalOperator.And, ownerCid, ComparisonMethod.Equal, paramCid);

      queryManyData.WhereData = new BulkCopyQueryData(new IdsDataReader(virtualTable));
      queryManyData.CommandText = StringInternator.Instance.Add(cb.ToCommandText());
      
      //query parameter
      queryManyData.AddParameter(StorageBuilder.Cid, DbType.Int16);
      queryManyData.CreateParameter(query, StorageBuilder.Cid, targetClass.ShortClassId);

      return queryManyData;
    }

    /// <summary>
    /// Identifier form of the association-table query. Cid carries the target class for the
    /// association's target-end CID, OWNCID carries the owner class for its owner-end CID, and the
    /// owner ObjectIds form an IN list.
    /// </summary>
    public void BuildSelectAssociatedObjectsByIdentifierOverAssociationTable(IQuery query, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType, IReadOnlyCollection<CoreObjectIdentifier> ownerIds)
    {
      string targetTableName = targetClass.PersistentName;
      string ownerOidColumnName = StorageBuilder.AssociationColumnNameOid(targetEnd.OtherEnd);
      string ownerCidColumnName = StorageBuilder.AssociationColumnNameCid(targetEnd.OtherEnd);

      ITable targetTable = GetTable(targetTableName);
      ISqlSelectBuilder cb = CreateSelectObjectBuilder(targetClass, targetTable, loadType);

      ITable associationClassTable = GetTable(targetEnd.Association.AssociationClass.PersistentName);
      string associationOidColumnName = StorageBuilder.AssociationColumnNameOid(targetEnd);
      string associationCidColumnName = StorageBuilder.AssociationColumnNameCid(targetEnd);

      var join = cb.Joins.Add(associationClassTable, JoinType.Inner);

      join.ConditionTree.Add(
        LogicalOperator.And,
        join.GetColumnInfo(associationOidColumnName),
        ComparisonMethod.Equal,
        targetTable.GetColumnInfo(StorageBuilder.Oid));

      join.ConditionTree.Add(
        LogicalOperator.And,
        join.GetColumnInfo(associationCidColumnName),
        ComparisonMethod.Equal,
        StorageBuilder.Cid);

      AddIndexColumn(cb, join, targetEnd);

      ColumnInfo ownerOid = join.GetColumnInfo(ownerOidColumnName);
      cb.AddColumn(ownerOid, OwnerOidAlias);
      ColumnInfo ownerCid = join.GetColumnInfo(ownerCidColumnName);
      cb.AddColumn(ownerCid, OwnerCidAlias);

      cb.Where.ConditionTree.Add(
        LogicalOperator.And,
        ownerOid,
        ComparisonMethod.In).Value =
        ownerIds.Select(t => (object)t.ObjectId).ToList();

      // A separate name, OWNCID, keeps the owner-class value apart from Cid, which the join above
      // already uses for the target class.
      cb.Where.ConditionTree.Add(
        LogicalOperator.And,
        new ColumnInfo(ownerCid),
        ComparisonMethod.Equal,
        "OWNCID");

      query.SetCommandText(cb.ToCommandText());

      //query parameter
      query.CreateParameter(StorageBuilder.Cid, DbType.Int16, targetClass.ShortClassId);
      // OWNCID takes the first identifier's TypeId, so owners are expected to share one class; an
      // empty ownerIds makes First() throw.
      query.CreateParameter("OWNCID", DbType.Int16, ownerIds.First().TypeId);
    }

    /// <summary>
    /// Counts target rows, or association class rows when a distinct association class exists,
    /// whose owner OID/CID pair appears in the virtual id table. The single-end case has no branch
    /// of its own: the opposite end's owner columns are always read from the chosen table. One
    /// COUNT aggregate is added, and no grouping is set here.
    /// </summary>
    public QueryManyData BuildCountAssociatedObjects(IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd)
    {
      string tableName;
      if (targetEnd.Association.AssociationClass == null || targetEnd.Association.AssociationClass == targetClass)
        tableName = targetClass.PersistentName;
      else
        tableName = targetEnd.Association.AssociationClass.PersistentName;

      string ownerKeyColumn = StorageBuilder.AssociationColumnNameOid(targetEnd.OtherEnd);
      string ownerCidColumn = StorageBuilder.AssociationColumnNameCid(targetEnd.OtherEnd);

      QueryManyData queryManyData = new QueryManyData();
      ITable table = GetTable(tableName);
      ISqlSelectBuilder cb = table.CreateSelectCommand();
      cb.AddAggregateFunction(AggregateFunction.Count);

      var virtualTable = Database.CreateVirtualTable(ownerKeyColumn, ownerCidColumn);

      ColumnInfo paramOid = virtualTable.GetColumnInfo(ownerKeyColumn);
      queryManyData.AddParameter(paramOid);
      ColumnInfo paramCid = virtualTable.GetColumnInfo(ownerCidColumn);
      queryManyData.AddParameter(paramCid);

      var join = cb.Joins.Add(virtualTable, JoinType.Inner);
      join.ConditionTree
                    .Add(LogicalOperator.And,
                        table.GetColumnInfo(ownerKeyColumn), ComparisonMethod.Equal, paramOid);
      join.ConditionTree
          .Add(LogicalOperator.And,
              table.GetColumnInfo(ownerCidColumn), ComparisonMethod.Equal, paramCid);

      queryManyData.WhereData = new BulkCopyQueryData(new IdsDataReader(virtualTable));
      queryManyData.CommandText = StringInternator.Instance.Add(cb.ToCommandText());

      return queryManyData;
    }

    /// <summary>
    /// Identifier counterpart of BuildSelectAssociatedObjectsByIds with the same routing, only
    /// testing IsMultiple first. It returns nothing because each branch writes its SQL and
    /// parameters into query.
    /// </summary>
    public void BuildSelectAssociatedObjectsByIdentifiers(IQuery query, IRunTimeClass ownerClass, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd, DataObjectLoadType loadType, IReadOnlyCollection<CoreObjectIdentifier> ownerIds)
    {
      if (targetEnd.Association.AssociationClass == null || targetEnd.Association.AssociationClass == targetClass)
      {
        if (targetEnd.IsMultiple)
          BuildSelectAssociatedObjectsByIdentifiersOverTargetTable(query, targetClass, targetEnd, loadType, ownerIds);
        else
          BuildSelectAssociatedObjectByIdentifiers(query, ownerClass, targetClass, targetEnd, loadType, ownerIds);
      }
      else
        BuildSelectAssociatedObjectsByIdentifierOverAssociationTable(query, targetClass, targetEnd, loadType, ownerIds);
    }
  }
}
