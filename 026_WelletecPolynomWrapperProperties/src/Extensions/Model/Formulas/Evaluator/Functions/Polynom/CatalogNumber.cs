/*
 * Formula function with one argument. If the argument evaluates to a serial-number owner, it
 * returns that owner's catalog number; otherwise it returns 0.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    /// <summary>
    /// Получить каталожный номер у владельца серийных номеров.
    /// </summary>
    internal sealed class CatalogNumber : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public CatalogNumber(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);
            var owner = args.Parameters[0].Evaluate() as SerialNumbersPackage.ISerialNumberOwner;
            // The ?. applies only to the owner. When the argument is not an owner, the whole chain
            // yields null and ?? turns it into 0, which looks the same as a real catalog number of
            // 0.
            args.Result = owner?.SerialNumbers.CatalogNumber ?? 0;
        }
    }
}
