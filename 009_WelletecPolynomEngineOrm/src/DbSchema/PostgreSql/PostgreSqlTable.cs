using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Таблица PostgreSQL. A virtual table is a temporary table: it lives outside the schema, so its
    /// full name is its bare name.
    /// </summary>
    internal class PostgreSqlTable : Table
    {
        public PostgreSqlTable(string name, ISchema schema)
            : base(name, schema)
        {
        }

        public override string FullName => IsVirtual ? FormatName : base.FullName;

        public override IColumn CreateColumn(string name)
        {
            var column = new PostgreSqlColumn(name, this);
            Columns.Add(column);
            return column;
        }

        public override IPrimaryKey CreatePrimaryKey(string name)
        {
            return PrimaryKey = new PostgreSqlPrimaryKey(name, this);
        }

        public override IForeignKey CreateForeignKey(string name)
        {
            var foreignKey = new PostgreSqlForeignKey(name, this);
            ForeignKeys.Add(foreignKey);
            return foreignKey;
        }

        public override IIndex CreateIndex(string name)
        {
            var index = new PostgreSqlIndex(name, this);
            Indexes.Add(index);
            return index;
        }

        public override IStatistics CreateStatistics(string name)
        {
            var statistics = new PostgreSqlStatistics(name, this);
            Statistics.Add(statistics);
            return statistics;
        }

        public override ISqlSelectBuilder CreateSelectCommand()
        {
            var select = new PostgreSqlSelectBuilder(Driver);
            select.From.AddTable(this);
            return select;
        }

        public override ISqlInsertBuilder CreateInsertCommand() => new PostgreSqlInsertBuilder(Driver, this);

        public override ISqlUpdateBuilder CreateUpdateCommand() => new PostgreSqlUpdateBuilder(Driver, this);

        public override ISqlDeleteBuilder CreateDeleteCommand() => new PostgreSqlDeleteBuilder(Driver, this);

        public override IBulkCopyQuery CreateBulkCopyQuery() => new PostgreSqlBulkCopyQuery(this);

        public override string ToCommandText() => string.Empty;

        public override string ToAlterText() => string.Empty;

        public override string ToCreateText()
        {
            var sb = new StringBuilder(IsVirtual ? "CREATE TEMP TABLE " : "CREATE TABLE ");
            sb.Append(FullName).Append(' ').Append(Dialect.OpenParen);
            sb.Append(string.Join(Dialect.CommaSpace, Columns.Select(column => column.ToCommandText())));
            sb.Append(Dialect.ClosedParen);
            return sb.ToString();
        }

        public override string ToDropText() => $"DROP TABLE {FullName}";
    }
}
