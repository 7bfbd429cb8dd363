/*
 * Formula function with two arguments, a formula code and a parameter code, that returns the value
 * of one parameter of that formula. The parameter is found by a qualified name built from the
 * formula identifier and the parameter code. Its value is memoised in the FormulaEvaluator's
 * parameter cache under that name, so later calls with the same pair reuse it. FormulaEvaluator
 * must be assigned before Evaluate.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class EvaluateParameter : IEvaluatorWithOwnerFormula
    {
        private readonly PropertiesModelRegistry _registry;
        public EvaluateParameter(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public FormulaEvaluator FormulaEvaluator { get; set; }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);
            var formulaCode = args.Parameters[0].Evaluate().ToStr(_registry);
            var paramCode = args.Parameters[1].Evaluate().ToStr(_registry);
            var formula = FormulaEvaluator.GetFormulaByCode(formulaCode!);
            // The formula's parameters are registered before the parameter is looked up by its
            // qualified name.
            FormulaEvaluator.RegisterFormulaParameters(formula);

            var fullFormulaParamName = FormulaEvaluator.GetQualifiedParamName(formula.Identifier, paramCode!);
            var param = FormulaEvaluator.GetFormulaParameter(fullFormulaParamName);

            // A cache hit skips both expression creation and evaluation. On a miss the value is
            // computed once and then stored.
            if (!FormulaEvaluator.TryGetCachedParamValue(fullFormulaParamName, out var result))
            {
                var expr = FormulaEvaluator.CreateExpression(param);

                result = FormulaEvaluator.InnerEvaluate(param, expr);

                // The cache receives the computed result under the qualified parameter name.
                FormulaEvaluator.AddCachedParamValue(fullFormulaParamName, result);
            }

            args.Result = result;
        }
    }
}
