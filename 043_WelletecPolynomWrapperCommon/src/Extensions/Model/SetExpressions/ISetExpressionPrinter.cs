using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions
{
    /// <summary>
    /// Выводит читаемую строку, представляющую собой набор правил, по котоорым находим элементы
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISetExpressionPrinter<T> where T : class
    {
        /// <summary>
        /// Renders the expression tree owned by the node as text that a reader can follow.
        /// </summary>
        string ToString(IExpressionNodesOwner<T> expressionNode);
    }
}
