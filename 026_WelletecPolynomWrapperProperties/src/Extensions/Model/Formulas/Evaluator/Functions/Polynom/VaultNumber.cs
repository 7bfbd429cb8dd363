/*
 * Formula function that takes exactly one argument and returns the VaultNumber held in its
 * SerialNumbers. When the argument is null or not an ISerialNumberOwner, the result is 0 instead
 * of an error. It has the same shape as ReferenceNumber and GroupNumber, and only the field read
 * differs.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class VaultNumber : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public VaultNumber(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 1, _registry);

        // Any object that does not implement ISerialNumberOwner becomes null here and takes the 0
        // fallback.
        var owner = args.Parameters[0].Evaluate() as ISerialNumberOwner;

        args.Result = owner?.SerialNumbers.VaultNumber ?? 0;
    }
}
