/*
 * Generates PostgreSQL DDL for a foreign key constraint. ToCommandText writes the CONSTRAINT
 * clause, which ToCreateText wraps in ALTER TABLE ... ADD. ToAlterText drops the constraint and
 * re-creates it in one script.
 */
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlForeignKey : ForeignKey
    {
        public PostgreSqlForeignKey(string name, ITable table)
            : base(name, table)
        {
        }

        #region Переопределенные методы

        /// <summary>
        /// Lists the key and referenced columns in collection order, pairing them by position, for
        /// example CONSTRAINT fk FOREIGN KEY ( a, b )  REFERENCES s.t ( x, y ) ON DELETE CASCADE.
        /// Without cascade, PostgreSQL's default NO ACTION rule applies.
        /// </summary>
        public override string ToCommandText()
        {
            var sb = new StringBuilder("CONSTRAINT ");

            sb.Append(FormatName);

            sb.Append(" FOREIGN KEY ( ");

            bool isFirst = true;
            foreach (IColumn column in Columns)
            {
                if (isFirst)
                {
                    sb.Append(column.FormatName);
                    isFirst = false;
                }
                else
                {
                    sb.Append(", ").Append(column.FormatName);
                }
            }

            sb.Append(" ) ");

            sb.Append(" REFERENCES ").Append(ReferencedTable.FullName).Append(" ( ");
            isFirst = true;
            foreach (IColumn column in ReferencedColumns)
            {

                if (isFirst)
                {
                    sb.Append(column.FormatName);
                    isFirst = false;
                }
                else
                {
                    sb.Append(", ").Append(column.FormatName);
                }
            }

            sb.Append(" ) ");

            if (IsDeleteCascade)
            {
                sb.Append("ON DELETE CASCADE");
            }

            return sb.ToString();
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
            // A key with no columns yields an empty string, so ToAlterText then produces only the
            // drop statement.
            if (Columns.Count == 0)
            {
                return string.Empty;
            }
            var sb = new StringBuilder("ALTER TABLE ");

            sb.Append(Table.FullName);
            sb.Append(" ADD ").Append(ToCommandText());
            sb.Append(";");

            return sb.ToString();
        }

        public override string ToDropText()
        {
            var sb = new StringBuilder("ALTER TABLE ");

            sb.Append(Table.FullName);
            sb.Append(" DROP CONSTRAINT ");
            // The constraint name is not schema-qualified because the constraint is addressed
            // through its table.
            sb.Append(FormatName);
            sb.Append(";");

            return sb.ToString();
        }

        #endregion
    }
}
