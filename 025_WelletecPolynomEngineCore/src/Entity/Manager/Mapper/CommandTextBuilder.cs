/*
 * Gives mapper code one access point to the storage layer: it keeps the CoreObjectStorageBuilder
 * passed in and reads the model manager, database, schema and driver from it, with the dialect
 * taken from that driver. Each instance creates its own QueryCache. Table lookup comes in a
 * throwing form and a Try form that only reports absence.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;
using ColumnInfo = Welletec.Polynom.Engine.Orm.Interfaces.ColumnInfo;
using Welletec.Polynom.Engine.Core.Exceptions;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    internal class CommandTextBuilder
    {
        protected readonly object QueryCacheLocker = new object();

        public CommandTextBuilder(StorageBuilder storageBuilder)
        {
            // A null argument throws ArgumentNullException; a non-null builder of another type
            // fails the cast instead.
            this.StorageBuilder = (CoreObjectStorageBuilder)storageBuilder ?? 
                throw new ArgumentNullException(nameof(storageBuilder));

            QueryCache = new QueryCache();
        }

        protected ITable GetTable(string name)
        {
            if (!this.Schema.TryGetTable(name, out ITable table))
            {
                throw new TableNotFoundException(name);
            }

            return table;
        }

        public bool TryGetTable(string name, out ITable table)
            => this.Schema.TryGetTable(name, out table);

        public bool TryGetView(string name, out IView view)
            => this.Schema.TryGetView(name, out view);

        public CoreObjectStorageBuilder StorageBuilder { get; }

        public QueryCache QueryCache { get; }

        public IRunTimeModelManager ModelManager => this.StorageBuilder.ModelManager;

        public IDatabase Database => this.StorageBuilder.Database;

        public ISchema Schema => this.StorageBuilder.Schema;

        public IDriver Driver => this.StorageBuilder.Driver;

        public IDialect Dialect => this.Driver.Dialect;

        public static void SetSearchConditionOneObject(ISqlWhereBuilder where, ITable table)
        {
            // Narrows a WHERE clause to one row by ANDing an equality test on the table's OID
            // column, with the column name itself passed as the last argument.
            IColumn column = table.Columns["OID"];

            where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(column),
                ComparisonMethod.Equalize, column.Name);
        }

        /// <summary>
        /// Logs every exception, then returns it rather than throwing: a CoreException comes back
        /// unchanged, anything else is wrapped in a new CoreException that keeps its message and
        /// holds the original as inner exception.
        /// </summary>
        protected Exception ExceptionHandler(Exception exception)
        {
            Logger.Current.Error(exception);

            if (exception is CoreException)
            {
                return exception;
            }

            return new CoreException(exception.Message, exception);
        }
    }
}
