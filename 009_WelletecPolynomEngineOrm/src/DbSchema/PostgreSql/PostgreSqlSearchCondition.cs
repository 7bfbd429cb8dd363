/*
 * PostgreSQL search condition whose only change to SqlSearchCondition is how the comparison
 * operator is written, so that case-insensitive pattern matching uses ILIKE.
 */
using System.Text;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Условие отбора для PostgreSQL.
    /// </summary>
    internal class PostgreSqlSearchCondition : SqlSearchCondition
    {
        public PostgreSqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod)
            : base(parent, leftColumnInfo, compMethod)
        {
        }

        public PostgreSqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, ColumnInfo rightColumnInfo)
            : base(parent, leftColumnInfo, compMethod, rightColumnInfo)
        {
        }

        public PostgreSqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, string parameterName)
         : base(parent, leftColumnInfo, compMethod, parameterName)
        {
        }

        public PostgreSqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, ISqlSelectBuilder subQuery)
            : base(parent, leftColumnInfo, compMethod, subQuery)
        {
        }

        protected override void SetComparisonMethodString(StringBuilder commandText)
        {
            // Writes the operator with a space on each side. With IgnoreCase, Like becomes ILIKE
            // and NotLike becomes NOT ILIKE. Every other method, with or without IgnoreCase, is
            // written as its description text, so IgnoreCase has no effect on equality or other
            // comparisons here.
            commandText.Append(" ");

            if (IgnoreCase)
            {
                if (ComparisonMethod == ComparisonMethod.Like)
                    commandText.Append("ILIKE");
                else if (ComparisonMethod == ComparisonMethod.NotLike)
                {
                    commandText.Append("NOT ILIKE");
                }
                else
                {
                    commandText.Append(ComparisonMethod.GetDescription());
                }
            }
            else
            {
                commandText.Append(ComparisonMethod.GetDescription());
            }

            commandText.Append(" ");
        }
    }
}
