using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting 
{ 
    /// <summary>  
    /// Преобразовать значение к типу int.  
    /// </summary> 
    /// <param name="value">Преобразуемое значение.</param> 
    /// <returns>Возвращает преобразованное значение.</returns> 
    /// <example>Пример использования для преобразования значения в типе string к типу int. 
    /// <code>ToInt("0")</code> 
    /// Результат расчета: формулы вернет значение: <b>'0'</b>. 
    /// </example>      
	internal sealed class ToInt : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public ToInt(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {   
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, _registry);
            object value = args.Parameters[0].Evaluate();
            args.Result = value.ToInt(_registry);
        }
    }
}
