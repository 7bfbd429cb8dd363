/*
 * Decides structural equality of two expression trees by flattening each into its pre-order node
 * list via ExpressionList and comparing the lists pairwise with the nested comparer. Because child
 * nodes appear in the sequence themselves, the per-node comparer only checks a node's own
 * attributes. These are node type, result type and, depending on the node class, its method,
 * member, constant value or parameter name. Hash codes come from ExpressionHashCalculator, which
 * walks the tree and hashes the same kinds of node fields.
 */
using System.Linq.Expressions;

namespace Welletec.Plm.Common.Expressions;

public class ExpressionEqualityComparer : IEqualityComparer<Expression>
{
    public static readonly ExpressionEqualityComparer Default = new();

    /// <summary>
    /// Compares one node shallowly, without looking at its children. It is meant for aligned
    /// elements of two flattened lists, not for whole trees.
    /// </summary>
    private class Comparer : IEqualityComparer<Expression>
    {
        public static readonly Comparer Default = new();

        public bool Equals(Expression x, Expression y)
        {
            // ExpressionList records empty child slots as nulls, such as the missing instance of a
            // static call. Two nulls at the same position therefore count as a match.
            if (x is null && y is null)
            {
                return true;
            }

            if (x is null)
            {
                return false;
            }

            if (x.NodeType != y!.NodeType ||
                x.Type != y.Type)
            {
                return false;
            }

            // Lambdas, conditionals and array creations carry nothing beyond their children that
            // is compared here, so matching node type and result type is enough. Any node class
            // not listed throws rather than being treated as equal.
            return x switch
            {
                LambdaExpression or
                ConditionalExpression or
                NewArrayExpression => true,
                BinaryExpression b => EqualsBinary(b, (BinaryExpression)y),
                ConstantExpression c => EqualsConstant(c, (ConstantExpression)y),
                ListInitExpression l => EqualsListInit(l, (ListInitExpression)y),
                MemberExpression m => EqualsMember(m, (MemberExpression)y),
                MemberInitExpression m => EqualsMemberInit(m, (MemberInitExpression)y),
                MethodCallExpression m => EqualsMethodCall(m, (MethodCallExpression)y),
                NewExpression nex => EqualsNew(nex, (NewExpression)y),
                ParameterExpression p => EqualsParameter(p, (ParameterExpression)y),
                TypeBinaryExpression t => EqualsTypeBinary(t, (TypeBinaryExpression)y),
                UnaryExpression u => EqualsUnary(u, (UnaryExpression)y),
                _ => throw new InvalidOperationException(
                    $"ExpressionEqualityComparer does not support {x.GetType().Name}"),
            };
        }

        private static bool EqualsUnary(UnaryExpression x, UnaryExpression y) =>
            x.Method == y.Method &&
            x.IsLifted == y.IsLifted &&
            x.IsLiftedToNull == y.IsLiftedToNull;

        private static bool EqualsTypeBinary(
            TypeBinaryExpression x, TypeBinaryExpression y) =>
                x.TypeOperand == y.TypeOperand;

        /// <summary>
        /// Parameters match by name, not by instance. So x =&gt; x.Id built twice with separate
        /// ParameterExpression objects compares equal.
        /// </summary>
        private static bool EqualsParameter(ParameterExpression x, ParameterExpression y) =>
            x.Name == y.Name;

        private static bool EqualsNew(NewExpression x, NewExpression y)
        {
            // Members is null for constructors not tied to member names. Both sides must be null,
            // or both present with the same members in the same order.
            return (x.Constructor == y.Constructor) &&
                ((x.Members is null && y.Members is null) ||
                (x.Members != null && y.Members != null && x.Members.SequenceEqual(y.Members)));
        }

        private static bool EqualsMethodCall(MethodCallExpression x, MethodCallExpression y) =>
            x.Method == y.Method;

        private static bool EqualsMemberInit(MemberInitExpression x, MemberInitExpression y) =>
            x.Bindings.Select(b => b.Member).SequenceEqual(
                y.Bindings.Select(b => b.Member));

        private static bool EqualsMember(MemberExpression x, MemberExpression y) =>
            x.Member == y.Member;

        private static bool EqualsListInit(
            ListInitExpression x, ListInitExpression y) =>
            x.Initializers.Select(i => i.AddMethod).SequenceEqual(
                y.Initializers.Select(i => i.AddMethod));

        /// <summary>
        /// Values are compared with object equality, so a boxed 5 equals another boxed 5 even
        /// though they are distinct objects.
        /// </summary>
        private static bool EqualsConstant(ConstantExpression x, ConstantExpression y) =>
            EqualityComparer<object>.Default.Equals(x.Value, y.Value);

        private static bool EqualsBinary(BinaryExpression x, BinaryExpression y) =>
            x.Method == y.Method &&
            x.IsLifted == y.IsLifted &&
            y.IsLiftedToNull == y.IsLiftedToNull;

        /// <summary>
        /// Only node type and result type feed this hash, and every non-null Equals branch requires
        /// both to match.
        /// </summary>
        public int GetHashCode(Expression obj)
        {
            return obj is null ? 0 : HashCode.Combine(obj.NodeType, obj.Type);
        }
    }

    /// <summary>
    /// Example: x =&gt; x.X flattens to lambda, member access, parameter (from the body) and
    /// parameter (the declaration). Writing it as y =&gt; y.X makes the two parameter entries
    /// differ by name, so the trees compare unequal.
    /// </summary>
    public bool Equals(Expression x, Expression y) => new ExpressionList(x).SequenceEqual(new ExpressionList(y), Comparer.Default);

    /// <summary>
    /// Builds a fresh calculator on each call, walking the whole tree every time.
    /// </summary>
    public int GetHashCode(Expression obj)
    {
        var calculator = new ExpressionHashCalculator(obj);
        return calculator.Value;
    }
}
