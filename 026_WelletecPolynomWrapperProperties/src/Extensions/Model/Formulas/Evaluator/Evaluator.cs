using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator
{
    using Welletec.Polynom.Calc;

    /// <summary>
    /// Вычислитель формулы (такой объект создается под каждую формулу)
    /// </summary>
    public interface IEvaluator
    {
        /// <summary>
        /// Задача вычислителя формулы - запомнить все параметры для исползьования этих параметров в процессе выполнения, но вычислениями не заниматься
        /// </summary>
        void Evaluate(string name, FunctionArgs args);
    }

    //Интерфейс необходимый для предоставления формуле хоть какой-то информации с реестра (такой объект создается под каждую формулу)
    interface IEvaluatorWithRegistry : IEvaluator
    {
        /// <summary>
        /// Registry access for evaluators that need model lookups while running.
        /// </summary>
        IPropertiesModelRegistry Registry { get; set; }
    }

    //Интерфейс необходимый для предоставления формуле хоть какой-то информации с назначенными формами (такие назначения могут быть созданны сколь-угодно много раз)
    interface IEvaluatorWithOwnerFormula : IEvaluator
    {
        /// <summary>
        /// Lets the evaluator reach the evaluator of the current owner formula.
        /// </summary>
        FormulaEvaluator FormulaEvaluator { get; set; }
    }
}
