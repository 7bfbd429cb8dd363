/*
 * Formula function that returns the first element of a collection satisfying a predicate. The
 * predicate is a formula parameter named by the second argument, evaluated with the element bound
 * to item. When nothing matches, or the first argument is null or not enumerable, the result is
 * null.
 */
using Welletec.Polynom.Calc;
using System.Collections;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class FindFirst : IEvaluatorWithOwnerFormula
    {
        private readonly PropertiesModelRegistry _registry;
        public FindFirst(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public FormulaEvaluator FormulaEvaluator { get; set; }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);
            var collection = args.Parameters[0].Evaluate() as IEnumerable;
            var paramCode = args.Parameters[1].Evaluate().ToStr(_registry);
            var fullParamName = FormulaEvaluator.GetQualifiedParamName(paramCode!);
            var param = FormulaEvaluator.GetFormulaParameter(fullParamName);
            // The predicate is resolved and its expression built before the collection is checked
            // for null.
            var expr = FormulaEvaluator.CreateExpression(param);
            if (collection == null)
            {
                args.Result = null;
                return;
            }

            foreach (var item in collection)
            {
                expr.Parameters["item"] = item;
                // The break stops at the first match, so later elements are never evaluated.
                // Example: a, b, c with a predicate true only for b returns b and skips c.
                if (FormulaEvaluator.InnerEvaluate(param, expr).ToBool(_registry))
                {
                    args.Result = item;
                    break;
                }
            }
            // If no element matched, Result was never assigned, so null is set explicitly.
            if (!args.HasResult)
                args.Result = null;
        }
    }
}
