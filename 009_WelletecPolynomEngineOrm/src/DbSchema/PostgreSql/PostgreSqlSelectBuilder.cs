/*
 * Builds PostgreSQL SELECT text using the PostgreSQL FROM, join, WHERE and ORDER BY builders set
 * up in the constructor. ToCommandText assembles the parts in SQL order and caches the result.
 * CreateSuperSelect wraps this query as the FROM source of a new outer select.
 */
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlSelectBuilder : SqlSelectBuilder
    {
        #region Конструкторы

        public PostgreSqlSelectBuilder(IDriver driver)
            : base(driver)
        {
            From = new PostgreSqlFromBuilder(driver);

            Joins = new PostgreSqlJoinBuilderCollection(this);

            Where = new PostgreSqlWhereBuilder(driver);

            OrderBy = new PostgreSqlOrderByBuilder(driver);
        }
        #endregion

        #region Методы

        public override string ToCommandText()
        {
            // The first text built is kept in Command and returned on later calls, so parts
            // changed afterwards are not reflected while Command is set.
            if (Command != null)
            {
                return Command;
            }

            var sb = new StringBuilder(256);

            sb.Append("SELECT ");

            if (IsDistinct)
            {
                sb.Append(" DISTINCT ");
            }

            // With no columns and no aggregates the list is *. Otherwise aggregates come first,
            // then columns, each on its own line, with CommaSpace before every item except the
            // first.
            if (Columns.Count == 0 && AggregateFunction.Count == 0)
            {
                sb.Append("*");
            }
            else
            {
                bool anyWritten = false;

                foreach (var agreg in AggregateFunction)
                {
                    if (anyWritten)
                    {
                        sb.Append(Dialect.CommaSpace);
                    }
                    else
                    {
                        anyWritten = true;
                    }

                    sb.AppendLine(agreg.ToCommandText());
                }

                foreach (var column in Columns)
                {
                    if (anyWritten)
                    {
                        sb.Append(Dialect.CommaSpace);
                    }
                    else
                    {
                        anyWritten = true;
                    }

                    sb.AppendLine(column.ToString());
                }
            }

            sb.AppendLine(From.ToCommandText());

            foreach (var join in Joins)
            {
                sb.AppendLine(join.ToCommandText());
            }

            if (Where.Any())
            {
                sb.AppendLine(Where.ToCommandText());
            }

            var orderby = OrderBy.ToCommandText();
            if (!string.IsNullOrEmpty(orderby))
            {
                sb.AppendLine(orderby);
            }

            // LIMIT follows ORDER BY, for example a TopCount of 10 gives " LIMIT 10 "; FOR UPDATE
            // comes last, after LIMIT.
            if (IsTop)
            {
                sb.Append(" LIMIT ").Append(TopCount).Append(' ');
            }

            if (ForUpdate)
            {
                sb.Append(" FOR UPDATE ");
            }

            return Command = sb.ToString();
        }

        public override ISqlSelectBuilder CreateSuperSelect()
        {
            // Gives this query an alias if it has none, Subquery_ followed by its hash code, so
            // the outer query can name it. It then returns a new select whose FROM is this query.
            if (string.IsNullOrEmpty(Alias))
            {
                Alias = $"Subquery_{GetHashCode()}";
            }

            var result = new PostgreSqlSelectBuilder(Driver);
            result.From.SetSubQuery(this);

            return result;
        }

        #endregion
    }
}
