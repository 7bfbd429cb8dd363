/*
 * Declares the schema and transaction operations behind one entry point. Tables, indexes and views
 * are each found through a TryGet lookup. Creating one is split into a Begin call that returns the
 * new object and an End call that takes it back. Columns are created and dropped from the column
 * itself, without a table argument.
 */
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
    public interface IPolynomSql
    {
        bool TryGetTable(string tableName, out ITable table);

        ITable BeginCreateTable(string tableName);
        void EndCreateTable(ITable table);

        void RenameTable(ITable table, string tableName);

        void DropTable(ITable table);

        void ReorderTableColumns(ITable table, IReadOnlyList<IColumn> newColumns);

        void CreatePrimaryKey(ITable table, string pkName, IReadOnlyCollection<IColumn> columns);

        bool TryGetColumn(ITable table, string columnName, out IColumn column);

        void CreateColumn(IColumn column);

        void DropColumn(IColumn column);

        bool TryGetIndex(ITable table, string indexName, out IIndex index);

        IIndex BeginCreateIndex(ITable table, string indexName, bool isUnique);
        void EndCreateIndex(IIndex index);

        void DropIndex(IIndex index);

        void RenameIndex(IIndex index, string indexName);

        bool TryGetView(string viewName, out IView view);

        IView BeginCreateView(string viewName);

        void EndCreateView(IView view);

        void DropView(IView view);

        /// <summary>
        /// Leaving out the argument gives ReadCommitted. The returned transaction produces the
        /// insert, select, update and delete commands.
        /// </summary>
        IPolynomSqlTransaction BeginTransaction(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);
    }
}
