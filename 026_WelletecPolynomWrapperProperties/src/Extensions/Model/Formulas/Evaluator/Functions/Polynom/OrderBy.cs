/*
 * Formula function that sorts a collection of property owners in ascending order by the value of
 * one property. Items that are not IPropertyOwner are dropped. A first argument that is null or
 * not enumerable gives null.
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

internal sealed class OrderBy : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public OrderBy(PropertiesModelRegistry registry)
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

        var propOwners = owners
            .OfType<IPropertyOwner>();

        // The sort is deferred, so property lookups run when the result is enumerated; an owner
        // lacking the property gets a null key, which the default comparer places before every
        // non-null key.
        args.Result = propOwners.OrderBy(x =>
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
