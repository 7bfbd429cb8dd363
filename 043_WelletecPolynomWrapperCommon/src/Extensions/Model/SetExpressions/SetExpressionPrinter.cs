/*
 * Renders a set expression as readable text by recursing over its nodes. A tree passes its root
 * on, a multi-node joins its rendered children with an operator symbol inside parentheses, and
 * leaves print their content. Keeps no state, so one instance can print any number of expressions.
 */
using System;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions
{
    public class SetExpressionPrinter<T> : ISetExpressionPrinter<T> where T : class
    {
        public string ToString(IExpressionNodesOwner<T> expressionNode)
        {
            string result;
            switch (expressionNode)
            {
                case IExpressionTree<T> expressionTree:
                    result = ToString(expressionTree.RootNode);
                    break;
                case IMultiNode<T> multiNode:
                    // Any operation other than Intersect prints as union. An intersection of A and
                    // B renders as "(A ∩ B)", and putting it in a union with C gives "((A ∩ B) ∪
                    // C)".
                    var operatorString = multiNode.Operation == SetExpressionOperation.Intersect
                        ? " ∩ "
                        : " ∪ ";
                    result = string.Empty;
                    foreach (var child in multiNode.Children)
                    {
                        if (result != string.Empty)
                        {
                            result += operatorString;
                        }

                        result += ToString(child);
                    }

                    // A multi-node with no children still shows its operation, so an empty
                    // intersection prints "( ∩ )".
                    if (string.IsNullOrEmpty(result))
                    {
                        result = operatorString;
                    }

                    result = "(" + result + ")";
                    break;
                case ISimpleNode<T> simpleNode:
                    result = simpleNode.Content.ToString();
                    if (simpleNode.Content is IModelObject modelObject)
                    {
                        // Model objects print as their type name followed directly by their
                        // identifier, with no separator, replacing the content's own text.
                        result = modelObject.Data.TypeInfo.Name + modelObject.Data.Identifier;
                    }

                    break;
                case IEmptySetNode<T> emptySetNode:
                    result = emptySetNode.ToString();
                    break;
                default:
                    // A null node matches no case, so it also lands here and throws.
                    throw new ArgumentOutOfRangeException(nameof(expressionNode));
            }

            return result;
        }
    }
}
