/*
 * Holds a schema's tables and views, each in a name-keyed collection guarded by its own
 * reader-writer lock, so readers of one kind never wait on writers of the other. Reads return
 * snapshots or single lookups under a read lock. Drops, renames and the protected Add methods used
 * by subclasses change a collection under a write lock. Subclasses create the concrete tables,
 * views and group builders.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class Schema : RelationalElement, ISchema
    {
        /// <summary>
        /// Recursion is allowed so a thread already holding the lock can take it again.
        /// </summary>
        private readonly System.Threading.ReaderWriterLockSlim _tablesLock =
            new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

        private readonly System.Threading.ReaderWriterLockSlim _viewsLock =
            new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

        private readonly TableCollection _tables = new TableCollection();
        private readonly ViewCollection _views = new ViewCollection();

        protected Schema(string name, IDatabase database)
            : base(name)
        {
            Database = database;
        }

        public IDatabase Database { get; }

        public override IDriver Driver => Database.Driver;

        public IReadOnlyCollection<ITable> Tables
        {
            get
            {
                _tablesLock.EnterReadLock();
                try
                {
                    // Copies under the read lock, so callers enumerate a snapshot that later adds
                    // and drops cannot change.
                    return _tables.ToList();
                }
                finally
                {
                    _tablesLock.ExitReadLock();
                }
            }
        }

        public IReadOnlyCollection<IView> Views
        {
            get
            {
                _viewsLock.EnterReadLock();
                try
                {
                    return _views.ToList();
                }
                finally
                {
                    _viewsLock.ExitReadLock();
                }
            }
        }

        public bool TryGetTable(string tableName, out ITable table)
        {
            _tablesLock.EnterReadLock();
            try
            {
                return _tables.TryGetValue(tableName, out table);
            }
            finally
            {
                _tablesLock.ExitReadLock();
            }
        }

        public bool TryGetView(string viewName, out IView view)
        {
            _viewsLock.EnterReadLock();
            try
            {
                return _views.TryGetValue(viewName, out view);
            }
            finally
            {
                _viewsLock.ExitReadLock();
            }
        }

        public void DropTable(ITable table)
        {
            // Dropping a table that is not in the collection does nothing.
            using (_tablesLock.EnterWrite())
                _tables.Remove(table);
        }

        public void DropView(IView view)
        {
            using (_viewsLock.EnterWrite())
                _views.Remove(view);
        }

        public void RenameTable(ITable table, string tableName)
        {
            using (_tablesLock.EnterWrite())
            {
                // Removal comes before the rename because the collection keys the table by its
                // current name; a table not in this schema is left alone. A new name that differs
                // only by case passes the check, since the table itself was already removed.
                if (!_tables.Remove(table)) return;
                // Throws if another table already uses the new name; the table then keeps its
                // name and stays in the collection.
                if (_tables.TryGetValue(tableName, out ITable existing))
                {
                    _tables.Add(table);
                    throw new System.ArgumentException("A table with this name already exists in the schema.", nameof(tableName));
                }
                // The table is re-added under its new upper-cased name once renamed.
                table.Rename(tableName);
                _tables.Add(table);
            }
        }

        protected void AddTable(ITable table)
        {
            _tablesLock.EnterWriteLock();
            try
            {
                // A duplicate name throws from the collection, and the finally block still
                // releases the write lock.
                _tables.Add(table);
            }
            finally
            {
                _tablesLock.ExitWriteLock();
            }
        }

        protected void AddView(IView view)
        {
            _viewsLock.EnterWriteLock();
            try
            {
                _views.Add(view);
            }
            finally
            {
                _viewsLock.ExitWriteLock();
            }
        }

        public abstract ITable CreateTable(string name);

        public abstract ITable CreateVirtualTable(string name);

        public abstract IView CreateView(string name);

        public abstract ISqlSelectGroupBuilder CreateSqlSelectGroupBuilder(
            SelectGroupType selectType,
            ISqlSelectBuilder leftSelectBuilder, ISqlSelectBuilder rightSelectBuilder,
            bool unionAll);
    }
}
