/*
 * Formula function that filters a collection. The second argument names a formula parameter that
 * acts as a predicate; it is evaluated once per element, with the element bound to the name item.
 * Elements whose result converts to true are collected into a new list in source order. A null or
 * non-enumerable first argument gives null.
 */
using Welletec.Polynom.Calc;
using System.Collections;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class Find : IEvaluatorWithOwnerFormula
    {
        private readonly PropertiesModelRegistry _registry;
        public Find(PropertiesModelRegistry registry)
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
            // The predicate is resolved and its expression created before the collection is
            // checked for null.
            var expr = FormulaEvaluator.CreateExpression(param);
            if (collection == null)
            {
                args.Result = null;
                return;
            }

            var list = new List<object>();
            foreach (var item in collection)
            {
                // One expression object is reused, and overwriting item rebinds the current
                // element before each evaluation. Example: elements a, b, c with a predicate true
                // for a and c give the list a, c.
                expr.Parameters["item"] = item;
                if (FormulaEvaluator.InnerEvaluate(param, expr).ToBool(_registry))
                    list.Add(item);
            }
            args.Result = list;
        }
    }
}
