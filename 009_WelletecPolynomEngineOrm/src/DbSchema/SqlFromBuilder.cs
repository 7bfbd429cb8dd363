/*
 * Builds a FROM clause either from a subquery, which takes precedence, or from a comma-separated
 * list of tables. The first table added is also exposed as Table, which throws when none was
 * added. The text is built once and cached, so tables or a subquery set after the first call are
 * not reflected.
 */
using System.Text;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal class SqlFromBuilder : SqlCommandBuilder, ISqlFromBuilder
    {
        private ISqlSelectBuilder _subQuery;
        private readonly List<IColumnOwnership> _tables = new List<IColumnOwnership>();

        public SqlFromBuilder(IDriver driver) : base(driver)
        {
        }

        public IColumnOwnership Table
        {
            get
            {
                if (_tables.Count == 0)
                {
                    throw new TableNotFoundException();
                }

                return _tables[0];
            }
        }

        public void AddTable(IColumnOwnership table)
        {
            _tables.Add(table);
        }

        public void SetSubQuery(ISqlSelectBuilder subQuery)
        {
            _subQuery = subQuery;
        }


        public override string ToCommandText()
        {
            if (Command != null)
                return Command;
            var builder = new StringBuilder(256);
            if (_subQuery != null)
            {
                // The subquery form wraps the inner statement in the dialect's parentheses and
                // names it with the subquery's alias.
                builder.AppendLine("FROM ");
                builder.AppendLine(Dialect.OpenParen);
                builder.Append(_subQuery.ToCommandText());
                builder.Append(Dialect.ClosedParen);
                builder.Append(" AS ").Append(_subQuery.Alias);
            }
            else if (_tables.Count != 0)
            {
                builder.Append("FROM ");
                // The flag turns true once the first table is written, so the separator, the
                // dialect's comma text plus a space, precedes every later table.
                var first = false;
                foreach (var table in _tables)
                {
                    if (first)
                        builder.Append(Dialect.CommaSpace).Append(" ");
                    else first = true;
                    builder.Append(table.FullName);
                }
            }

            // With neither a subquery nor tables, the cached text is an empty string.
            return Command = builder.ToString();
        }
    }
}
