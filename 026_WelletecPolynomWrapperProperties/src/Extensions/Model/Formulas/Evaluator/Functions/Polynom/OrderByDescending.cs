/*
 * Formula function that sorts a collection of property owners in descending order by the value of
 * one property. Keys are converted with ToPrimitiveValue before comparison. Items that are not
 * IPropertyOwner are dropped, and a first argument that is null or not enumerable gives null.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System.Collections;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class OrderByDescending : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public OrderByDescending(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 2, _registry);

        var owners = args.Parameters[0].Evaluate() as IEnumerable;

        var propDefCode = args.Parameters[1].Evaluate().ToStr(_registry);

        if (owners is null)
        {
            args.Result = null;

            return;
        }

        var propOwners = owners.OfType<IPropertyOwner>();

        // Deferred like any OrderByDescending, so lookups happen on enumeration; owners lacking
        // the property get a null key, which the default comparer treats as smallest, so they come
        // last.
        args.Result = propOwners.OrderByDescending(x =>
        {
            var prop = x.GetOwnerProperties(true).GetProperty(propDefCode, null);

            if (prop is null)
            {
                return null;
            }

            return prop.Value.ToPrimitiveValue(_registry);
        });
    }
}
