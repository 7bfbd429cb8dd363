/*
 * Formula function returning one row of a table property by absolute index. Given a row, it takes
 * two arguments and indexes into that row's own table. Given any other owner, it takes three
 * arguments: the second is a property code, and it indexes into that property's table. The
 * int.MinValue and int.MaxValue indexes act as first-row and last-row markers.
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

internal sealed class GetTablePropertyRowAbs : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public GetTablePropertyRowAbs(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 2, 3, _registry);

        var obj = args.Parameters[0].Evaluate() as IPropertyOwner;

        if (obj is ITablePropertyRow row)
        {
            // Narrows the earlier two-or-three check, so a row as first argument allows exactly
            // two.
            args.CheckFunctionParametersCount(name, 2, _registry);

            var rowIndex = args.Parameters[1].Evaluate().ToInt(_registry);

            var rows = row.TablePropertyValue.Rows;

            // Markers are mapped before indexing, e.g. with 4 rows MaxValue becomes 3 and MinValue
            // becomes 0; an empty table maps MaxValue to -1, which gives a null result.
            if (rowIndex == int.MinValue)
            {
                rowIndex = 0;
            }
            else if (rowIndex == int.MaxValue)
            {
                rowIndex = rows is not null ? rows.Count - 1 : -1;
            }

            // Negative indexes other than the markers give null, while an index at or past the row
            // count makes ElementAt throw ArgumentOutOfRangeException.
            args.Result = rowIndex >= 0
                ? rows is not null ? rows.ElementAt(rowIndex) : null
                : null;
        }
        else
        {
            args.CheckFunctionParametersCount(name, 3, _registry);

            var propDefCode = args.Parameters[1].Evaluate() as string;

            var prop = obj?.GetProperty(propDefCode, null, true);

            var rowIndex = args.Parameters[2].Evaluate().ToInt(_registry);

            // A missing property or an empty value leaves rows null, so the result is null for any
            // index.
            var rows = ((ITablePropertyValue)prop?.Value)?.Rows;

            if (rowIndex == int.MinValue)
            {
                rowIndex = 0;
            }
            else if (rowIndex == int.MaxValue)
            {
                rowIndex = rows is not null ? rows.Count - 1 : -1;
            }

            args.Result = rowIndex >= 0
                ? rows is not null ? rows.ElementAt(rowIndex) : null
                : null;
        }
    }
}
