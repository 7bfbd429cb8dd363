/*
 * Formula function that takes exactly one argument and returns the owner of a table row. An
 * argument that is null or not an ITablePropertyRow yields a null result rather than an error,
 * because both the cast and the owner read are null-safe. This lets a formula step from a row,
 * such as one returned by the row functions, back to the object holding its table.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class GetTableRowOwner : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public GetTableRowOwner(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 1, _registry);

        var row = args.Parameters[0].Evaluate() as ITablePropertyRow;

        args.Result = row?.Owner;
    }
}
