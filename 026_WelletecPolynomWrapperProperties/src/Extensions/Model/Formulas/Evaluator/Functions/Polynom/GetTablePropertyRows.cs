/*
 * Formula function returning all rows of a table. With one argument that is a row, it returns that
 * row's own table rows. With any other owner and two arguments, it returns the rows of the table
 * property named by the code.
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
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class GetTablePropertyRows : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public GetTablePropertyRows(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 1, 2, _registry);

        var obj = args.Parameters[0].Evaluate() as IPropertyOwner;

        if (obj is ITablePropertyRow row)
        {
            // A row as first argument narrows the allowed one-or-two arguments to exactly one.
            args.CheckFunctionParametersCount(name, 1, _registry);

            args.Result = row.TablePropertyValue.Rows;
        }
        else
        {
            args.CheckFunctionParametersCount(name, 2, _registry);

            var propDefCode = args.Parameters[1].Evaluate() as string;

            var prop = obj?.GetProperty(propDefCode, null, true);

            // When the owner, the property or its value is missing, an empty row array is returned
            // instead of null, so callers can enumerate the result without a null check.
            args.Result = ((ITablePropertyValue)prop?.Value)?.Rows ?? (System.Collections.Generic.IEnumerable<ITablePropertyRow>)Array.Empty<ITablePropertyRow>();
        }
    }
}
