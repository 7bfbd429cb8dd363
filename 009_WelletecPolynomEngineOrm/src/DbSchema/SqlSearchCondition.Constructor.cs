using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal abstract partial class SqlSearchCondition
{
    /// <summary>
    /// A condition on the left column alone (IS NULL, IN with values); the other constructors add
    /// their right side to it.
    /// </summary>
    protected SqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod)
        : base(parent.Driver)
    {
        LeftColumnInfo = leftColumnInfo ?? throw new ArgumentNullException(nameof(leftColumnInfo));
        ComparisonMethod = compMethod;
        RightColumnInfo = ColumnInfo.Empty;
    }
}
