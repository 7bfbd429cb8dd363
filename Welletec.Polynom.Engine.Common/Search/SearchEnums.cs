using System.ComponentModel;

namespace Welletec.Polynom.Engine.Common.Search
{
    /// <summary>
    /// How a search condition compares a column with its value. The Description of each member is
    /// its SQL operator text (read with GetDescription); members that share an operator are the
    /// other names callers use for it, each a value of its own so they can stand in one switch -
    /// except the names of IN and NOT IN, which are one value (the SQL builders know only In/NotIn).
    /// </summary>
    public enum ComparisonMethod
    {
        [Description("=")]
        Equal,

        [Description("=")]
        Equals,

        [Description("=")]
        Eq,

        [Description("=")]
        EqualTo,

        [Description("=")]
        eq,

        [Description("=")]
        IsEqual,

        [Description("=")]
        Equalize,

        [Description("=")]
        StringUnconditionalEquals,

        [Description("<>")]
        NotEqual,

        [Description("<>")]
        NotEquals,

        [Description("<>")]
        IsNotEqual,

        [Description("<")]
        Less,

        [Description("<")]
        LessThan,

        [Description("<")]
        IsLess,

        [Description("<=")]
        LessOrEqual,

        [Description("<=")]
        LessThanOrEqual,

        [Description("<=")]
        IsLessOrEqual,

        [Description(">")]
        Greater,

        [Description(">")]
        GreaterThan,

        [Description(">")]
        IsGreater,

        [Description(">=")]
        GreaterOrEqual,

        [Description(">=")]
        GreaterThanOrEqual,

        [Description(">=")]
        IsGreaterOrEqual,

        [Description("LIKE")]
        Like,

        [Description("LIKE")]
        LikeOperator,

        [Description("LIKE")]
        Contains,

        [Description("LIKE")]
        StartWith,

        [Description("NOT LIKE")]
        NotLike,

        [Description("NOT LIKE")]
        LikeOperatorNot,

        [Description("IN")]
        In,

        [Description("IN")]
        IsIn = In,

        [Description("IN")]
        Inside = In,

        [Description("IN")]
        InSubQuery = In,

        [Description("IN")]
        InIdentifier = In,

        [Description("NOT IN")]
        NotIn,

        [Description("NOT IN")]
        NotInIdentifier = NotIn,

        [Description("IS NULL")]
        Null,

        [Description("IS NULL")]
        IsNull,

        [Description("IS NOT NULL")]
        NotNull,

        [Description("IS NOT NULL")]
        IsNotNull,

        [Description("ANY")]
        Any,

        [Description("ALL")]
        All,

        [Description("EXISTS")]
        Exist,

        [Description("<>")]
        OperatorNot,

        [Description("=")]
        Operator,

        [Description("")]
        Skip,
    }

    /// <summary>
    /// How a condition joins the conditions before it; the Description is its SQL text.
    /// </summary>
    public enum LogicalOperator
    {
        [Description("")]
        None,

        [Description("AND")]
        And,

        [Description("OR")]
        Or,

        [Description("AND")]
        AND,
    }
}
