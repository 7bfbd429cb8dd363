namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

/// <summary>
/// A leaf node holding one set.
/// </summary>
public interface ISimpleNode<T> : IExpressionNode<T> where T : class
{
}

/// <summary>
/// A node joining its children with one set operation.
/// </summary>
public interface IMultiNode<T> : IExpressionNode<T> where T : class
{
}

/// <summary>
/// The empty set.
/// </summary>
public interface IEmptySetNode<T> : IExpressionNode<T> where T : class
{
}
