/*
 * Generates PostgreSQL DDL for a table's primary key: the CONSTRAINT clause, an ALTER TABLE ...
 * ADD wrapper around it, a drop statement, and an alter made of a drop followed by a create.
 */
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlPrimaryKey : PrimaryKey
    {
        public PostgreSqlPrimaryKey(string name, ITable table)
            : base(name, table)
        {
        }

        #region Переопределенные методы

        public override string ToCommandText()
        {
            // Returns an empty string when there are no columns; otherwise it writes, for example,
            // CONSTRAINT pk PRIMARY KEY  ( a ,b ), with " ," as the separator.
            if (Columns.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder("CONSTRAINT ");

            sb.Append(FormatName);

            sb.Append(" PRIMARY KEY ");

            sb.Append(" ( ");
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
                    sb.Append(" ,").Append(column.FormatName);
                }
            }

            sb.Append(" )");

            return sb.ToString();
        }

        public override string ToAlterText()
        {
            // Drops and re-adds the key; for a key with no columns the result is only the drop
            // statement.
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
            sb.Append(FormatName);
            sb.Append(";");

            return sb.ToString();
        }
        #endregion
    }
}
