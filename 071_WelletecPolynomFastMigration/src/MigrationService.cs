/*
 * Keeps migration records in the database and reads the migration catalogue from disk. A
 * one-column history table stores the full number of each applied migration. A storage info table
 * holds the database version as a dotted string. Each read or write opens its own read-committed
 * transaction on the shared IPolynomSql. Methods that need a table first check it and its column
 * through PolynomSqlHelper, which throws UnexpectedStructureStateException if either is absent.
 * HasUnappliedMigrations compares the highest recorded number with the last catalogue name the
 * running build allows.
 */
using Welletec.Polynom.FastMigration.Contracts.Xml;
using Welletec.Polynom.Sql;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.FastMigration.Contracts.Exceptions;
using Welletec.Polynom.FastMigration.Model;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.FastMigration
{
    /// <summary>
    /// Реализация сервиса для миграции.
    /// </summary>
    internal sealed class MigrationService : IMigrationService
    {
        private const string MigrationHistoryTable = "SYS_MIGRATIONHISTORY";
        private const string MigrationHistoryColumnFullNumber = "FullNumber";
        private const string SysStorageInfoTableName = "SYS_STORAGEINFO";
        private const string ColumnNameVersion = "VERSION";

        private readonly IPolynomSql _polynomSql;

        public MigrationService(IPolynomSql polynomSql)
        {
            _polynomSql = polynomSql;
        }

        /// <inheritdoc />
        public void EnsureMigrationHistoryTable()
        {
            // The table is created only when the lookup fails, so calling this on every run leaves
            // an existing table and its rows untouched.
            if (!_polynomSql.TryGetTable(MigrationHistoryTable, out var table))
            {
                table = _polynomSql.BeginCreateTable(MigrationHistoryTable);

                table.CreateColumn(MigrationHistoryColumnFullNumber, DbType.String, false, 0);

                _polynomSql.EndCreateTable(table);
            }
        }

        /// <inheritdoc />
        public void ApplyMigration(string fullNumber)
        {
            // Throws UnexpectedStructureStateException before any transaction starts if the table
            // or its FullNumber column is missing, so EnsureMigrationHistoryTable has to run
            // first.
            PolynomSqlHelper.CheckTableExists(_polynomSql, MigrationHistoryTable, out var table,
                new[] { MigrationHistoryColumnFullNumber });
            using (IPolynomSqlTransaction t = _polynomSql.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    IPolynomSqlInsert insert = t.CreateSqlInsert(table);
                    // One row holding one value, matching the table's single FullNumber column.
                    List<IReadOnlyList<object>> rows = new() { new object[] { fullNumber } };
                    insert.Insert(rows);
                    t.Commit();
                }
                catch (Exception ex)
                {
                    // The insert is rolled back and the error is rethrown, wrapped with the same
                    // message and the original kept as the inner exception.
                    t.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <inheritdoc />
        public Version GetPolynomVersion()
        {
            PolynomSqlHelper.CheckTableExists(_polynomSql, SysStorageInfoTableName, out var table,
                new[] { ColumnNameVersion });

            var versionColumn = table.Columns[ColumnNameVersion];
            var selectBuilder = table.CreateSelectCommand();
            selectBuilder.AddColumn(versionColumn);
            // Only the first row is read, so if the storage info table has several rows, the
            // version comes from whichever one the select returns first.
            selectBuilder.SetTop(1);

            using (var transaction = _polynomSql.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                using (IPolynomSqlSelect select = transaction.CreateSqlSelect(selectBuilder.ToCommandText()))
                {
                    using (IPolynomSqlReader reader = select.Select())
                    {
                        // Stays null when the table has no rows, and the method then returns null.
                        // A stored string that is not a valid version makes the Version
                        // constructor throw.
                        Version? result = null;
                        while (reader.Read())
                        {
                            result = new Version(reader.GetString(ColumnNameVersion));
                            break;
                        }

                        return result;
                    }
                }
            }
        }

        /// <inheritdoc />
        public void SetPolynomVersion(Version newVersion)
        {
            PolynomSqlHelper.CheckTableExists(_polynomSql, SysStorageInfoTableName, out var table,
                new[] { ColumnNameVersion });

            var c = table.Columns[ColumnNameVersion];

            var selectBuilder = table.CreateUpdateCommand();
            selectBuilder.AddColumn(c);

            using (var transaction = _polynomSql.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                using (IPolynomSqlUpdate select = transaction.CreateSqlUpdate(selectBuilder.ToCommandText()))
                {
                    // The value is written as Major.Minor.Build, and the revision is dropped. An
                    // unset Build is -1, so Math.Max turns new Version(5, 2) into "5.2.0". The
                    // parameter is addressed by the column name.
                    select.SetParameterValue(ColumnNameVersion, DbType.String,
                        $"{newVersion.Major}.{newVersion.Minor}.{Math.Max(newVersion.Build, 0)}");
                    select.Update();
                    transaction.Commit();
                }
            }
        }

        /// <inheritdoc />
        public bool HasUnappliedMigrations
        {
            get
            {
                // Without a history table nothing counts as pending, and the catalogue file is not
                // read.
                if (!_polynomSql.TryGetTable(MigrationHistoryTable, out _))
                {
                    return false;
                }

                // Max uses the default string comparer and gives null when the history is empty.
                var lastMigrationFullNumber = GetMigrationHistory().Max();

                // A missing Migration.xml throws here rather than returning null, so the null
                // check only covers a null result from the deserializer.
                var xmlMigrationInfo = GetMigrationXmlInfo();
                if (xmlMigrationInfo != null)
                {
                    var polynomVersion = new Version(Environment.BuildVersion);

                    // Only major migrations whose Version is at most the running build contribute
                    // their minor migrations.
                    var lastExistedMinorMigration = xmlMigrationInfo.MajorMigrations
                        .Where(v => Version.Parse(v.Version) <= polynomVersion)
                        .SelectMany(item => item.MinorMigrations)
                        .ToList();

                    if (!lastExistedMinorMigration.Any())
                        return false;

                    var lastMigration = lastExistedMinorMigration.OrderBy(x => x.Name).ToList();
                    // The test is inequality, not "greater than". With catalogue names A, B, C and
                    // a history maximum of B, the result is true. With an empty history, any name
                    // differs from null, so the result is also true.
                    return lastMigration[lastMigration.Count - 1].Name != lastMigrationFullNumber;
                }

                return false;
            }
        }

        /// <inheritdoc />
        public IList<string> GetMigrationHistory()
        {
            PolynomSqlHelper.CheckTableExists(_polynomSql, MigrationHistoryTable, out var table,
                new List<string> { MigrationHistoryColumnFullNumber });
            var column = table.Columns[MigrationHistoryColumnFullNumber];

            using var transaction = _polynomSql.BeginTransaction(IsolationLevel.ReadCommitted);

            var selectBuilder = table.CreateSelectCommand();
            selectBuilder.AddColumn(column);

            using IPolynomSqlSelect select = transaction.CreateSqlSelect(selectBuilder.ToCommandText());
            using IPolynomSqlReader reader = select.Select();
            List<string> result = new();
            // Values come back in reader order without sorting, so callers compute Max themselves.
            while (reader.Read())
            {
                string fullNumber = reader.GetString(MigrationHistoryColumnFullNumber);

                result.Add(fullNumber);
            }

            return result;
        }

        /// <inheritdoc />
        public MigrationXmlDto GetMigrationXmlInfo()
        {
            // FileMode.Open makes a missing Migration.xml throw instead of creating the file.
            using (FileStream xmlStream =
                   new FileStream(Path.Combine(Environment.MigrationPath, "Migration.xml"), FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new(typeof(MigrationXmlDto));
                // With CheckCharacters false, the reader accepts characters that XML normally
                // rejects. With IgnoreWhitespace false, whitespace nodes are kept.
                return (MigrationXmlDto)serializer.Deserialize(XmlReader.Create(xmlStream,
                    new XmlReaderSettings { IgnoreWhitespace = false, CheckCharacters = false }));
            }
        }
    }
}
