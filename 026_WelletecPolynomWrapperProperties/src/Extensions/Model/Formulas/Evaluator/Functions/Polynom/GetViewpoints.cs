/*
 * Formula function taking one element and returning its viewpoints sorted by Name. An argument
 * that is null or not an IElement, or an element with no viewpoint collection, gives an empty
 * array, so the result is never null.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class GetViewpoints : IEvaluator
{
    private readonly PropertiesModelRegistry _registry;
    public GetViewpoints(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 1, _registry);
        var obj = args.Parameters[0].Evaluate() as IElement;

        // OrderBy is deferred, so the viewpoint collection is read and sorted only when the result
        // is enumerated.
        args.Result = obj?.Viewpoint
                          ?.OrderBy(x => x.Name)
                          .Select(t => t)
                      ?? Array.Empty<IViewpoint>();
    }
}
