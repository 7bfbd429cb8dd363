/*
 * Formula function that takes one serial-number owner and returns its SerialNumbers.GroupNumber.
 * The result is 0 when the argument is null or not an ISerialNumberOwner, so a formula still gets
 * a number.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class GroupNumber : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public GroupNumber(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 1, _registry);

        var owner = args.Parameters[0].Evaluate() as ISerialNumberOwner;

        args.Result = owner?.SerialNumbers.GroupNumber ?? 0;
    }
}
