/*
 * Formula function that evaluates another formula, named by its code, and returns that formula's
 * result. All work is delegated to the FormulaEvaluator property, which must be assigned before
 * Evaluate.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class EvaluateFormula : IEvaluatorWithOwnerFormula
    {
        private readonly PropertiesModelRegistry _registry;
        public EvaluateFormula(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public FormulaEvaluator FormulaEvaluator { get; set; }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);
            // The null-forgiving operator passes a null code straight on; GetFormulaByCode decides
            // what happens with it.
            var code = args.Parameters[0].Evaluate().ToStr(_registry);
            var formula = FormulaEvaluator.GetFormulaByCode(code!);
            var expr = FormulaEvaluator.CreateExpression(formula);
            // The looked-up formula's parameters are registered after its expression is built and
            // before InnerEvaluate runs it.
            FormulaEvaluator.RegisterFormulaParameters(formula);
            args.Result = FormulaEvaluator.InnerEvaluate(formula, expr);
        }
    }
}
