using System.Data;
using System.Text;
using Microsoft.Data.SqlClient;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Таблица SQL Server. A virtual table is a "#" temporary table, named without its schema.
    /// </summary>
    class SqlServerTable : Table
    {
        public SqlServerTable(string name, ISchema schema)
            : base(name, schema)
        {
        }

        public override string FullName => IsVirtual ? FormatName : base.FullName;

        public override IColumn CreateColumn(string name)
        {
            var column = new SqlServerColumn(name, this);
            Columns.Add(column);
            return column;
        }

        public override IPrimaryKey CreatePrimaryKey(string name) => PrimaryKey = new SqlServerPrimaryKey(name, this);

        public override IForeignKey CreateForeignKey(string name)
        {
            var foreignKey = new SqlServerForeignKey(name, this);
            ForeignKeys.Add(foreignKey);
            return foreignKey;
        }

        public override IIndex CreateIndex(string name)
        {
            var index = new SqlServerIndex(name, this);
            Indexes.Add(index);
            return index;
        }

        public override IStatistics CreateStatistics(string name)
        {
            var statistics = new SqlServerStatistics(name, this);
            Statistics.Add(statistics);
            return statistics;
        }

        public override ISqlSelectBuilder CreateSelectCommand()
        {
            var select = new SqlServerSelectBuilder(Driver);
            select.From.AddTable(this);
            return select;
        }

        public override ISqlInsertBuilder CreateInsertCommand() => new SqlInsertBuilder(Driver, this);

        public override ISqlUpdateBuilder CreateUpdateCommand() => new SqlServerUpdateBuilder(Driver, this);

        public override ISqlDeleteBuilder CreateDeleteCommand() => new SqlServerDeleteBuilder(Driver, this);

        public override IBulkCopyQuery CreateBulkCopyQuery() => new SqlServerBulkCopyQuery(this);

        public override string ToCommandText() => string.Empty;

        public override string ToAlterText() => string.Empty;

        public override string ToCreateText()
        {
            var sb = new StringBuilder("CREATE TABLE ");
            sb.Append(FullName).Append(' ').Append(Dialect.OpenParen);
            sb.Append(string.Join(Dialect.CommaSpace, Columns.Select(column => column.ToCommandText())));
            sb.Append(Dialect.ClosedParen);
            return sb.ToString();
        }

        public override string ToDropText() => $"DROP TABLE {FullName}";
    }

    /// <summary> Колонка таблицы SQL Server. ToCommandText is its definition inside CREATE TABLE. </summary>
    class SqlServerColumn : Column
    {
        public SqlServerColumn(string name, IColumnOwnership table)
            : base(name, table)
        {
        }

        private string TypeText => Dialect.ColumnTypeName(Type, Length, Precision, Scale);

        public override string ToCommandText()
        {
            var sb = new StringBuilder(FormatName).Append(' ').Append(TypeText);
            sb.Append(Dialect.ColumnAdditionalString(IsIdentity));
            sb.Append(Nullable ? " NULL" : " NOT NULL");
            if (DefaultValue != null)
                sb.Append(" DEFAULT ").Append(DefaultValue);
            return sb.ToString();
        }

        public override string ToAlterText() => $"ALTER TABLE {Table.FullName} ALTER COLUMN {FormatName} {TypeText}{(Nullable ? " NULL" : " NOT NULL")};";

        public override string ToCreateText() => $"ALTER TABLE {Table.FullName} ADD {ToCommandText()};";

        public override string ToDropText() => $"ALTER TABLE {Table.FullName} DROP COLUMN {FormatName};";
    }

    /// <summary> Статистика таблицы SQL Server (CREATE/UPDATE STATISTICS over the whole table). </summary>
    class SqlServerStatistics : Statistics
    {
        public SqlServerStatistics(string name, ITable table)
            : base(name, table)
        {
        }

        public override string ToCommandText() => string.Empty;

        public override string ToAlterText() => $"UPDATE STATISTICS {Table.FullName} {FormatName} WITH FULLSCAN;";

        public override string ToCreateText() => ToAlterText();

        public override string ToDropText() => $"DROP STATISTICS {Table.FullName}.{FormatName};";
    }

    class SqlServerView : View
    {
        public SqlServerView(string name, ISchema schema)
            : base(name, schema)
        {
        }

        public override ISqlSelectBuilder CreateSelectCommand()
        {
            var select = new SqlServerSelectBuilder(Driver);
            select.From.AddTable(this);
            return select;
        }
    }

    class SqlServerWhereBuilder : SqlWhereBuilder
    {
        public SqlServerWhereBuilder(IDriver driver)
            : base(driver)
        {
            ConditionTree = new SqlServerSearchConditionTree(this);
        }
    }

    class SqlServerUpdateBuilder : SqlUpdateBuilder
    {
        public SqlServerUpdateBuilder(IDriver driver, ITable table)
            : base(driver)
        {
            Table = table;
            From = new SqlServerFromBuilder(driver);
            Where = new SqlServerWhereBuilder(driver);
        }
    }

    class SqlServerDeleteBuilder : SqlDeleteBuilder
    {
        public SqlServerDeleteBuilder(IDriver driver, ITable table)
            : base(driver)
        {
            From = new SqlServerFromBuilder(driver);
            From.AddTable(table);
            Where = new SqlServerWhereBuilder(driver);
        }
    }

    /// <summary>
    /// Выборка SQL Server: TOP instead of LIMIT, UPDLOCK instead of FOR UPDATE.
    /// </summary>
    class SqlServerSelectBuilder : SqlSelectBuilder
    {
        public SqlServerSelectBuilder(IDriver driver)
            : base(driver)
        {
            From = new SqlServerFromBuilder(driver);
            Joins = new SqlServerJoinBuilderCollection(this);
            Where = new SqlServerWhereBuilder(driver);
            OrderBy = new SqlServerOrderByBuilder(driver);
        }

        public override string ToCommandText()
        {
            if (Command != null)
                return Command;

            var sb = new StringBuilder(256);
            sb.Append("SELECT ");
            if (IsDistinct)
                sb.Append(" DISTINCT ");
            if (IsTop)
                sb.Append(" TOP (").Append(TopCount).Append(") ");

            var items = AggregateFunction.Select(function => function.ToCommandText())
                .Concat(Columns.Select(column => column.ToString())).ToList();
            sb.AppendLine(items.Count == 0 ? "*" : string.Join(Dialect.CommaSpace, items));

            sb.Append(From.ToCommandText());
            if (ForUpdate)
                sb.Append(" WITH (UPDLOCK, ROWLOCK)");
            sb.AppendLine();

            foreach (var join in Joins)
                sb.AppendLine(join.ToCommandText());

            if (Where.Any())
                sb.AppendLine(Where.ToCommandText());

            var orderby = OrderBy.ToCommandText();
            if (!string.IsNullOrEmpty(orderby))
                sb.AppendLine(orderby);

            return Command = sb.ToString();
        }

        public override ISqlSelectBuilder CreateSuperSelect()
        {
            if (string.IsNullOrEmpty(Alias))
                Alias = $"Subquery_{GetHashCode()}";

            var result = new SqlServerSelectBuilder(Driver);
            result.From.SetSubQuery(this);
            return result;
        }
    }

    class SqlServerSelectGroupBuilder : SqlSelectGroupBuilder
    {
        public SqlServerSelectGroupBuilder(IDriver driver, Enums.SelectGroupType selectType, ISqlSelectBuilder leftSelectBuilder,
            ISqlSelectBuilder rightSelectBuilder, bool unionAll)
            : base(driver, selectType, leftSelectBuilder, rightSelectBuilder, unionAll)
        {
            From = new SqlServerFromBuilder(driver);
            Joins = new SqlServerJoinBuilderCollection(this);
            Where = new SqlServerWhereBuilder(driver);
            OrderBy = new SqlServerOrderByBuilder(driver);
        }

        public override ISqlSelectBuilder CreateSuperSelect()
        {
            if (string.IsNullOrEmpty(Alias))
                Alias = $"Subquery_{GetHashCode()}";

            var result = new SqlServerSelectBuilder(Driver);
            result.From.SetSubQuery(this);
            return result;
        }
    }

    /// <summary> Loads rows into a table with SqlBulkCopy, column by column in table order. </summary>
    class SqlServerBulkCopyQuery : IBulkCopyQuery
    {
        public SqlServerBulkCopyQuery(ITable destinationTable)
        {
            DestinationTable = destinationTable ?? throw new ArgumentNullException(nameof(destinationTable));
        }

        public IDriver Driver => DestinationTable.Driver;

        public ITable DestinationTable { get; }

        public void Execute(IDataReader dataReader, int maxRetries = 5)
        {
            Driver.Execute(() =>
            {
                using var connection = Driver.CreateConnection();
                Driver.OpenConnection(connection);
                Copy((SqlConnection)connection, null, dataReader);
            }, maxRetries);
        }

        public void Execute(IDbConnection connection, IDataReader dataReader, int maxRetries = 5)
        {
            Execute(connection, null, dataReader, maxRetries);
        }

        public void Execute(IDbConnection connection, IDbTransaction transaction, IDataReader dataReader, int maxRetries = 5)
        {
            try
            {
                Copy((SqlConnection)connection, (SqlTransaction)transaction, dataReader);
            }
            catch (Exception ex)
            {
                throw Driver.ExceptionHandler(ex);
            }
        }

        public void Execute(IReadonlyTransactionScope scope, IDataReader dataReader, int maxRetries = 5)
        {
            Execute(scope.Connection, scope.Transaction, dataReader, maxRetries);
        }

        private void Copy(SqlConnection connection, SqlTransaction transaction, IDataReader dataReader)
        {
            using var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction)
            {
                DestinationTableName = DestinationTable.FullName,
                BulkCopyTimeout = Driver.CommandTimeout
            };
            var index = 0;
            foreach (var column in DestinationTable.Columns)
                bulkCopy.ColumnMappings.Add(index++, column.Name);
            bulkCopy.WriteToServer(dataReader);
        }
    }

    /// <summary> База данных SQL Server: the model of its schemas. </summary>
    class SqlServerDatabase : Database
    {
        public SqlServerDatabase(IDriver driver)
            : base(driver)
        {
        }

        public override ISchema CreateSchema(string name)
        {
            var schema = new SqlServerSchema(name, this);
            Add(schema);
            return schema;
        }

        public override string ToCommandText() => string.Empty;

        public override string ToAlterText() => string.Empty;

        public override string ToCreateText() => $"CREATE DATABASE {FormatName}";

        public override string ToDropText() => $"DROP DATABASE {FormatName}";
    }
}
