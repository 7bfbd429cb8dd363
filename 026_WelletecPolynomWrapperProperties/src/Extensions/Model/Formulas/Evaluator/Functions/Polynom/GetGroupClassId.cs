using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    /// <summary>
    /// Функция, возвращающая класс-идентификатор объекта. Если у объекта нет класса идентификатора, то берется класс идентификатора из родительских объектов.
    /// </summary>
    internal sealed class GetGroupClassId : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public GetGroupClassId(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var group = args.Parameters[0].Evaluate() as IAbleToHaveClassId;
            // A non-matching argument gives null. Otherwise GetEffectiveClassId decides how a
            // class id is looked up.
            args.Result = group?.GetEffectiveClassId();
        }
    }
}
