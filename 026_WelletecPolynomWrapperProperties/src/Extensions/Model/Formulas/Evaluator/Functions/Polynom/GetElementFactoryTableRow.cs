/*
 * Formula function that takes an absolute code and returns the matching element factory table row.
 * The lookup goes through the Registry property's element factories package registry, so Registry
 * must be set before Evaluate.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    /// <summary>
    /// Функция, возвращающая строки таблицы фабрики элементов.
    /// </summary>
    internal sealed class GetElementFactoryTableRow : IEvaluatorWithRegistry
    {
        private readonly PropertiesModelRegistry _registry;
        public GetElementFactoryTableRow(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public IPropertiesModelRegistry Registry { get; set; }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);
            var id = args.Parameters[0].Evaluate().ToStr(_registry);
            // The code is passed on with the null-forgiving operator, so null handling is left to
            // the lookup. Whatever the lookup returns, null included, becomes the result
            // unchanged.
            IElementFactoryTableRow element = Registry.ElementFactoriesPackageRegistry.GetElementFactoryTableRowByAbsoluteCode(id!);

            args.Result = element;
        }
    }
}
