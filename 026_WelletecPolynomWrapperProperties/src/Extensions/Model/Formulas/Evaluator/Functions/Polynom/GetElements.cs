/*
 * Formula function that takes a viewpoint and returns its stored elements sorted by name. It
 * returns an empty array when the argument is not a viewpoint.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    /// <summary>
    /// Функция, возвращающая элементы из стандартного справочинка
    /// </summary>
    internal sealed class GetElements : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public GetElements(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }
       
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);
            var group = args.Parameters[0].Evaluate() as IViewpoint;
            // Select(t => t) is an identity projection. The sequence stays deferred and is sorted
            // when enumerated.
            args.Result = group?.ElementsStored.OrderBy(x => x.Name).Select(t => t) ?? Array.Empty<IElement>();

        }
    }
}
