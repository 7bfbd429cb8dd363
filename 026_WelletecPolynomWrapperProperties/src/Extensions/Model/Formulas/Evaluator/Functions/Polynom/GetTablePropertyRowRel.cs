/*
 * Formula function that takes a table row and an offset and returns the row that many positions
 * away in the same table, or null when the first argument is not a row.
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
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class GetTablePropertyRowRel : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public GetTablePropertyRowRel(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 2, _registry);

        var obj = args.Parameters[0].Evaluate() as IPropertyOwner;

        if (obj is ITablePropertyRow row)
        {
            var rowIndex = args.Parameters[1].Evaluate().ToInt(_registry);

            // The target index is the row's Position plus the offset, e.g. position 2 with offset
            // -1 gives the row at index 1; a sum below zero or past the last row makes ElementAt
            // throw ArgumentOutOfRangeException.
            args.Result = row.TablePropertyValue.Rows.ElementAt(row.Position + rowIndex);
        }
        else
        {
            args.Result = null;
        }
    }
}
