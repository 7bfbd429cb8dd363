/*
 * Computes a hash for an expression tree by walking it with ExpressionVisitor and folding each
 * node's features into a running value through HashCodeCombiner. Every node contributes its node
 * type and result type. Some node classes also add their method, member, constructor, constant
 * value, parameter name or lift flags. Node classes such as blocks, loops, try, switch, goto and
 * index throw InvalidOperationException, so only these simpler trees can be hashed. The walk
 * happens in the constructor, so Value is final as soon as the object exists.
 */
using System.Linq.Expressions;

namespace Welletec.Plm.Common.Expressions;

public sealed class ExpressionHashCalculator : ExpressionVisitor
{
    /// <summary>
    /// Starts at zero, and each Add replaces it with the combination of the previous value and the
    /// new parts.
    /// </summary>
    public int Value { get; private set; }

    public ExpressionHashCalculator(Expression e)
    {
        Visit(e);
    }

    private void Add(int h1)
    {
        Value = HashCodeCombiner.Combine(Value, h1);
    }

    private void Add(int h1, int h2)
    {
        Value = HashCodeCombiner.Combine(Value, h1, h2);
    }

    /// <summary>
    /// Runs before the node-specific method, so each node's type data is mixed in ahead of its own
    /// fields and those of its children. base.Visit then dispatches to the overrides below, which
    /// reach children through this method again. Null children return early and add nothing.
    /// </summary>
    public override Expression Visit(Expression node)
    {
        if (node is null)
        {
            return null;
        }

        Add(node.NodeType.GetHashCode());

        if (node.Type is not null)
        {
            Add(node.Type.GetHashCode());
        }

        return base.Visit(node);
    }

    protected override Expression VisitBinary(BinaryExpression node)
    {
        if (node.Method is not null)
        {
            Add(node.Method.GetHashCode());
        }

        // The lift flags are hashed whether or not a method is present, because they describe the
        // operator's null handling independently of any method.
        Add(node.IsLifted.GetHashCode(), node.IsLiftedToNull.GetHashCode());
        return base.VisitBinary(node);
    }

    protected override Expression VisitConstant(ConstantExpression node)
    {
        // Uses the same default object comparer as the equality check, so constants that compare
        // equal give the same contribution. A null value also goes through that comparer.
        Add(EqualityComparer<object>.Default.GetHashCode(node.Value));
        return base.VisitConstant(node);
    }

    protected override Expression VisitListInit(ListInitExpression node)
    {
        // The add methods of all initializers are folded into one value first and then mixed in as
        // a single part. The initializer arguments are reached by the base visit.
        Add(HashCodeCombiner.Combine(node.Initializers.Select(x => x.AddMethod.GetHashCode())));
        return base.VisitListInit(node);
    }

    protected override Expression VisitMember(MemberExpression node)
    {
        Add(node.Member.GetHashCode());
        return base.VisitMember(node);
    }

    protected override Expression VisitMemberInit(MemberInitExpression node)
    {
        Add(HashCodeCombiner.Combine(node.Bindings.Select(x => x.Member.GetHashCode())));
        return base.VisitMemberInit(node);
    }

    protected override Expression VisitMethodCall(MethodCallExpression node)
    {
        Add(node.Method.GetHashCode());
        return base.VisitMethodCall(node);
    }

    protected override Expression VisitNew(NewExpression node)
    {
        if (node.Constructor is not null)
        {
            Add(node.Constructor.GetHashCode());
        }

        if (node.Members is not null)
        {
            // When present, members are folded into one value in the same way as list initializer
            // add methods.
            Add(HashCodeCombiner.Combine(node.Members.Select(x => x.GetHashCode())));
        }
        return base.VisitNew(node);
    }

    protected override Expression VisitParameter(ParameterExpression node)
    {
        if (node.Name is not null)
        {
            // Hashed by name, like the comparer's name-based parameter match. String hash codes in
            // .NET are randomized per process, so Value must not be stored or compared across
            // runs.
            Add(node.Name.GetHashCode());
        }

        return base.VisitParameter(node);
    }

    protected override Expression VisitTypeBinary(TypeBinaryExpression node)
    {
        Add(node.TypeOperand.GetHashCode());
        return base.VisitTypeBinary(node);
    }

    protected override Expression VisitUnary(UnaryExpression node)
    {
        if (node.Method is not null)
        {
            Add(node.Method.GetHashCode());
        }

        Add(node.IsLifted.GetHashCode(), node.IsLiftedToNull.GetHashCode());
        return base.VisitUnary(node);
    }

    #region Not supported
    /// <summary>
    /// These node classes are rejected outright rather than contributing only their node and result
    /// type.
    /// </summary>
    protected override Expression VisitTry(TryExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support TryExpression");
    }

    protected override Expression VisitRuntimeVariables(RuntimeVariablesExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support RuntimeVariablesExpression");
    }

    protected override Expression VisitSwitch(SwitchExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support SwitchExpression");
    }

    protected override Expression VisitLoop(LoopExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support LoopExpression");
    }

    protected override Expression VisitInvocation(InvocationExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support InvocationExpression");
    }

    protected override Expression VisitLabel(LabelExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support LabelExpression");
    }

    protected override Expression VisitBlock(BlockExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support BlockExpression");
    }

    protected override Expression VisitDebugInfo(DebugInfoExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support DebugInfoExpression");
    }

    protected override Expression VisitDefault(DefaultExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support DefaultExpression");
    }

    protected override Expression VisitDynamic(DynamicExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support DynamicExpression");
    }

    protected override Expression VisitGoto(GotoExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support GotoExpression");
    }

    protected override Expression VisitIndex(IndexExpression node)
    {
        throw new InvalidOperationException("ExpressionHash does not support IndexExpression");
    }
    #endregion
}
