using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    /// <summary>
    /// A node of the condition tree: it has no column of its own, only its two sides.
    /// </summary>
    internal partial class SqlBinarySearchCondition
    {
        public ISqlSelectBuilder CreateSubQueryForWhereIn(ITable table, ColumnInfo column)
        {
            throw new NotSupportedException();
        }

        public void SetSubQuery(ISqlSelectBuilder subQuery)
        {
            throw new NotSupportedException();
        }

        public string ToCommandText()
        {
            return $"{LeftCondition.ToCommandText()} {Operator.GetDescription()} {RightCondition.ToCommandText()}";
        }
    }
}
