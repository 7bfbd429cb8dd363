using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Статистика таблицы PostgreSQL: the server keeps it by ANALYZE.
    /// </summary>
    internal class PostgreSqlStatistics : Statistics
    {
        public PostgreSqlStatistics(string name, ITable table)
            : base(name, table)
        {
        }

        public override string ToCommandText() => string.Empty;

        public override string ToAlterText() => ToCreateText();

        public override string ToCreateText() => $"ANALYZE {Table.FullName};";

        public override string ToDropText() => string.Empty;
    }
}
