/*
 * Combines search conditions into a left-deep binary tree and renders it as one expression. Each
 * Add wraps the current Root and the new condition in a SqlBinarySearchCondition, so conditions
 * stay in insertion order, and rendering and enumeration both walk the tree left to right. Derived
 * classes decide which concrete condition type each Add overload creates.
 */
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System.Text;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal abstract class SqlSearchConditionTree : SqlCommandBuilder, ISqlSearchConditionTree
{
    protected readonly ISqlCommandBuilder Parent;

    /// <summary>
    /// The driver is read from parent, so parent must be non-null here.
    /// </summary>
    protected SqlSearchConditionTree(ISqlCommandBuilder parent) : base(parent.Driver)
    {
        Parent = parent;
    }

    #region Public Methods

    public ISqlSearchCondition Root { get; private set; }

    public abstract ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo leftColumnInfo,
        ComparisonMethod compMethod, ColumnInfo rightColumnInfo);

    public abstract ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo,
        ComparisonMethod compMethod, string parameterName);

    public abstract ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo,
        ComparisonMethod compMethod);

    public abstract ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo,
        ComparisonMethod compMethod, ISqlSelectBuilder subQuery);

    #endregion

    protected void Add(ISqlSearchCondition condition, LogicalOperator logicalOperator)
    {
        // The operator passed with the first condition is not used. Adding A, then B with And,
        // then C with Or gives the Root ((A And B) Or C).
        Root = Root == null ? condition : new SqlBinarySearchCondition(Root, logicalOperator, condition);
    }


    #region ISqlCommandBuilder Members

    public override string ToCommandText()
    {
        // An empty tree yields an empty string that is not cached, so conditions added later still
        // count.
        if (Root == null) return string.Empty;

        if (Command != null) return Command;
        StringBuilder commandText = new StringBuilder(256);
        TraverseCommand(commandText, Root);

        return Command = commandText.ToString();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Operators are written between operands without added parentheses. The grouping of a mixed
    /// And/Or tree is therefore left to the database's operator precedence, not to the tree's
    /// shape.
    /// </summary>
    private static void TraverseCommand(StringBuilder commandText, ISqlSearchCondition condition)
    {
        if (condition is ISqlBinarySearchCondition binaryCondition)
        {
            TraverseCommand(commandText, binaryCondition.LeftCondition);
            commandText.Append($" {binaryCondition.Operator.GetDescription()} ");
            TraverseCommand(commandText, binaryCondition.RightCondition);
        }
        else
            commandText.Append(condition.ToCommandText());
    }

    /// <summary>
    /// Collects only the leaf conditions, from left to right; binary nodes never appear in the
    /// list.
    /// </summary>
    private static void TraverseEnumerator(ISqlSearchCondition condition, List<ISqlSearchCondition> list)
    {
        if (condition is ISqlBinarySearchCondition binaryCondition)
        {
            TraverseEnumerator(binaryCondition.LeftCondition, list);
            TraverseEnumerator(binaryCondition.RightCondition, list);
        }
        else
            list.Add(condition);
    }

    #endregion

    #region GenericIEnumerator<ISqlSearchCondition> Members

    /// <summary>
    /// Enumerates a snapshot list built at call time, so conditions added during enumeration are
    /// not seen. An empty tree gives an empty sequence.
    /// </summary>
    public IEnumerator<ISqlSearchCondition> GetEnumerator()
    {
        var list = new List<ISqlSearchCondition>();
        if (Root != null)
            TraverseEnumerator(Root, list);
        return list.GetEnumerator();
    }

    #endregion

    #region IEnumerator Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
