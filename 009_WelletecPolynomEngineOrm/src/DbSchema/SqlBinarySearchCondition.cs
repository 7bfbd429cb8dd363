/*
 * Combines two search conditions with a logical operator.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal partial class SqlBinarySearchCondition : ISqlBinarySearchCondition
    {
        /// <summary>
        /// Only the two conditions and the operator are set here. The other get-only properties
        /// keep their default values for objects built by this constructor, and Value and
        /// IgnoreCase stay at their defaults until assigned.
        /// </summary>
        public SqlBinarySearchCondition(
            ISqlSearchCondition leftCondition,
            LogicalOperator logicalOperator,
            ISqlSearchCondition rightCondition)
        {
            LeftCondition = leftCondition;
            Operator = logicalOperator;
            RightCondition = rightCondition;
        }

        public IDriver Driver { get; }
        public IDialect Dialect { get; }

        public bool IgnoreCase { get; set; }
        public ComparisonMethod ComparisonMethod { get; }
        public ColumnInfo LeftColumnInfo { get; }
        public string ParameterName { get; }
        public ISqlSelectBuilder SubQuery { get; }

        public object Value { get; set; }

        public ISqlSearchCondition LeftCondition { get; }
        public LogicalOperator Operator { get; }
        public ISqlSearchCondition RightCondition { get; }
    }
}
