/*
 * Generates PostgreSQL CREATE INDEX and DROP INDEX scripts for a table's index, with optional
 * UNIQUE and INCLUDE columns. ToAlterText joins the drop and create scripts, so an index is
 * changed by re-creating it.
 */
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlIndex : Index
    {
        public PostgreSqlIndex(string name, ITable table)
            : base(name, table)
        {
        }

        #region Свойства

        /// <summary>
        /// The schema-qualified name is used by DROP INDEX; CREATE INDEX uses the bare name because
        /// PostgreSQL always places an index in its table's schema.
        /// </summary>
        public override string FullName => Table.Schema.FormatName + "." + FormatName;

        #endregion

        #region Открытые методы

        public override string ToCommandText()
        {
            // не используется
            return string.Empty;
        }

        public override string ToAlterText()
        {
            var sb = new StringBuilder();

            sb.Append(ToDropText());
            sb.Append(ToCreateText());

            return sb.ToString();
        }

        public override string ToCreateText()
        {
            if (Columns.Count == 0)
            {
                return string.Empty;
            }
            // For example, a unique index ix on s.t with keys a and b and include column c gives,
            // with the dialect's parentheses, CREATE UNIQUE INDEX ix ON s.t(a, b) INCLUDE (c); an
            // index with no key columns gives an empty string.
            var sb = new StringBuilder("CREATE ");

            if (IsUnique)
            {
                sb.Append("UNIQUE ");
            }

            sb.Append("INDEX ");

            sb.Append(FormatName);
            sb.Append(" ON ");
            sb.Append(Table.FullName);
            sb.Append(Dialect.OpenParen);

            var isFirst = true;
            foreach (IColumn column in Columns)
            {
                var columnName = column.FormatName;

                if (isFirst)
                {
                    sb.Append(columnName);
                    isFirst = false;
                }
                else
                {
                    sb.Append(", ").Append(columnName);
                }
            }

            sb.Append(Dialect.ClosedParen);

            // Include columns go into an INCLUDE clause, not into the key.
            if (IncludeColumns.Count > 0)
            {
                sb.Append(" INCLUDE ").Append(Dialect.OpenParen);
                var isFirstInclude = true;
                foreach (var column in IncludeColumns)
                {
                    if (!isFirstInclude)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(column.FormatName);
                    isFirstInclude = false;
                }
                sb.Append(Dialect.ClosedParen);
            }

            sb.Append(";");

            return sb.ToString();
        }

        public override string ToDropText()
        {
            // There is no IF EXISTS, so the server rejects dropping an index that does not exist;
            // ToAlterText starts with this statement.
            var sb = new StringBuilder("DROP INDEX ");

            sb.Append(FullName);
            sb.Append(";");

            return sb.ToString();
        }

        #endregion
    }
}
