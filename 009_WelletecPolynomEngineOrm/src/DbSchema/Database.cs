/*
 * Models one database as a collection of schemas, named after the driver's initial catalog and
 * quoted through the driver's dialect. Its main job is short-lived virtual tables. One
 * CreateVirtualTable overload only builds a table definition with a generated name in the driver's
 * schema, and the connection overloads then run that definition's create text on the server.
 * FillVirtualTable bulk-copies object identifiers into the table, and DropTable removes it from
 * the default schema and runs its drop text. Each server step logs its exception and rethrows it
 * unchanged, while the CreateQuery overloads wrap the driver and a connection, transaction or
 * scope in a Query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    /// <summary> Представляет базу данных. </summary>
    internal abstract class Database : RelationalElementCollection<ISchema>, IDatabase
    {
        /// <summary>
        /// The driver must be non-null, and so must its InitialCatalog, because the Name
        /// initializer throws ArgumentNullException on null.
        /// </summary>
        protected Database(IDriver driver)
        {
            ArgumentNullException.ThrowIfNull(driver, nameof(driver));
            Name = driver.InitialCatalog;
            Driver = driver;
        }

        /// <summary>
        /// Драйвер соединения.
        /// </summary>
        public IDriver Driver { get; }

        /// <summary>
        /// Диалект SQL.
        /// </summary>
        public IDialect Dialect
        {
            get { return Driver.Dialect; }
        }

        /// <summary> Возвращает имя для отображения. </summary>
        public string FormatName
        {
            // Quoted by the dialect, which caches the result; with the base Dialect's double
            // quotes the name sales becomes "sales".
            get { return Dialect.Quote(Name); }
        }

        private readonly string _name;

        /// <summary> Возвращает имя. </summary>
        public string Name
        {
            get => _name;
            private init => _name = value ??
                throw new ArgumentNullException(nameof(value));
        }

        /// <summary> Возвращает полное имя. </summary>
        public string FullName
        {
            // FullName adds no schema or server prefix; it is the same quoted name as FormatName.
            get { return FormatName; }
        }

        public bool IsSystem { get; set; }

        public abstract ISchema CreateSchema(string name);

        /// <summary>
        /// Builds a fresh name on each call: the GUID's "N" form is 32 hex digits without hyphens,
        /// and the first 22 are kept and upper-cased, so the result is "TMP_" plus 22 characters,
        /// 26 in all.
        /// </summary>
        private static string GetNameTempTable()
        {
            const int schemaMaxLength = 22;
            var guid = Guid.NewGuid();
            return "TMP_" + guid.ToString("N").Substring(0, schemaMaxLength).ToUpper();
        }

        /// <summary>
        /// Only builds the definition and sends no SQL. The schema is looked up under the driver's
        /// schema name and obtained from CreateSchema when missing. An existing table under the new
        /// name is returned without adding columns. The OID column is Int32, and the Int16 CID
        /// column is added only when its name is non-empty.
        /// </summary>
        public ITable CreateVirtualTable(string oidColumnName, string cidColumnName)
        {
            if (!TryGetValue(Driver.SchemaName, out var schema))
            {
                schema = CreateSchema(Driver.SchemaName);
            }

            var name = GetNameTempTable();
            if (!schema.TryGetTable(name, out var table))
            {
                table = schema.CreateVirtualTable(name);
                table.CreateColumn(oidColumnName).Type = DbType.Int32;
                if (!string.IsNullOrEmpty(cidColumnName))
                {
                    table.CreateColumn(cidColumnName).Type = DbType.Int16;
                }
            }
            return table;
        }

        public ITable CreateVirtualTable(IDbConnection connection, string name, string oidColumnName, string cidColumnName)
        {
            // Delegates with a null transaction, so the create command is built without one.
            return CreateVirtualTable(connection, (IDbTransaction)null, oidColumnName, cidColumnName);
        }

        public virtual ITable CreateVirtualTable(IDbConnection connection, IDbTransaction? transaction, string oidColumnName, string cidColumnName)
        {
            // A null or empty OID column name falls back to "OID", while a null or empty CID name
            // simply leaves that column out.
            if (string.IsNullOrEmpty(oidColumnName))
            {
                oidColumnName = "OID";
            }

            try
            {
                var table = CreateVirtualTable(oidColumnName, cidColumnName);
                CreateVirtualTable(connection, transaction, table);
                return table;
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                throw;
            }
        }

        public void CreateVirtualTable(IDbConnection connection, IDbTransaction? transaction, ITable table)
        {
            try
            {
                // Without a transaction the one-argument CreateCommand must be used, because
                // Driver's (connection, transaction) overload returns null when the transaction is
                // null.
                using (var command =
                    transaction is not null ? Driver.CreateCommand(connection, transaction) :
                    Driver.CreateCommand(connection))
                {
                    command.CommandText = table.ToCreateText();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                throw;
            }
        }

        public void CreateVirtualTable(IReadonlyTransactionScope scope, ITable table)
        {
            CreateVirtualTable(scope.Connection, scope.Transaction, table);
        }

        public void FillVirtualTable(IDbConnection connection, ITable table, IReadOnlyList<CoreObjectIdentifier> identityCollection)
        {
            FillVirtualTable(connection, null, table, identityCollection);
        }

        public void FillVirtualTable(IDbConnection connection, IDbTransaction transaction, ITable table, IReadOnlyList<CoreObjectIdentifier> identityCollection)
        {
            try
            {
                var dataReader = new IdsDataReader(table);
                dataReader.SetData(identityCollection);
                var bulkCopy = table.CreateBulkCopyQuery();
                bulkCopy.Execute(connection, transaction, dataReader, 5);
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                throw;
            }
        }

        public void DropTable(IDbConnection connection, IDbTransaction transaction, ITable table)
        {
            try
            {
                // The definition is removed from the default schema before the drop command runs,
                // so it is gone from the schema even if the server command then fails.
                Schema.DropTable(table);

                using (var command =
                    transaction is not null ? Driver.CreateCommand(connection, transaction) :
                    Driver.CreateCommand(connection))
                {
                    command.CommandText = table.ToDropText();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                throw;
            }
        }

        public abstract string ToCommandText();

        public abstract string ToAlterText();

        public abstract string ToCreateText();

        public abstract string ToDropText();

        /// <summary>
        /// The CreateQuery overloads differ only in where the connection and transaction come from;
        /// the timeout, 60 by default, is passed to Query as given, and the last overload hands
        /// over the whole scope.
        /// </summary>
        public IQuery CreateQuery(IDbConnection connection, string commandText, int commandTimeout = 60)
        {
            return new Query(Driver, connection, commandText, commandTimeout);
        }
        
        public IQuery CreateQuery(IDbConnection connection, IDbTransaction transaction, string commandText, int commandTimeout = 60)
        {
            return new Query(Driver, connection, transaction, commandText, commandTimeout);
        }
        
        public IQuery CreateQuery(IReadonlyTransactionScope scope, string commandText, int commandTimeout = 60)
        {
            return new Query(Driver, scope.Connection, scope.Transaction, commandText, commandTimeout);
        }

        public IQuery CreateQuery(IReadonlyTransactionScope scope, int commandTimeout = 60)
        {
            return new Query(scope, commandTimeout);
        }

        /// <summary>
        ///  Схема по умолчанию.
        /// </summary>
        public ISchema Schema
        {
            // The default schema is the element at index 0 of the collection, and DropTable
            // removes tables from it.
            get { return this[0]; }
        }
    }
}
