using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Колонка таблицы PostgreSQL. ToCommandText is its definition inside CREATE TABLE.
    /// </summary>
    internal class PostgreSqlColumn : Column
    {
        public PostgreSqlColumn(string name, IColumnOwnership table)
            : base(name, table)
        {
        }

        private string TypeText => Dialect.ColumnTypeName(Type, Length, Precision, Scale);

        public override string ToCommandText()
        {
            var sb = new StringBuilder(FormatName).Append(' ').Append(TypeText);
            sb.Append(Dialect.ColumnAdditionalString(IsIdentity));
            if (!Nullable)
                sb.Append(" NOT NULL");
            if (DefaultValue != null)
                sb.Append(" DEFAULT ").Append(DefaultValue);
            return sb.ToString();
        }

        public override string ToAlterText()
        {
            return $"ALTER TABLE {Table.FullName} ALTER COLUMN {FormatName} TYPE {TypeText};";
        }

        public override string ToCreateText()
        {
            return $"ALTER TABLE {Table.FullName} ADD COLUMN {ToCommandText()};";
        }

        public override string ToDropText()
        {
            return $"ALTER TABLE {Table.FullName} DROP COLUMN {FormatName};";
        }
    }
}
