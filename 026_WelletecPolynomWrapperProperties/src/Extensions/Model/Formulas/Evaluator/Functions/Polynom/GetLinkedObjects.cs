/*
 * Formula function that takes an element and a link code and returns all items linked to the
 * element through the link definition end named by that code. It reads AllLinkedItems rather than
 * the instance list. An empty element array is returned for a non-element argument, an unknown
 * code or an element lacking that role link.
 */
using System;
using System.Linq;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetLinkedObjects : IEvaluatorWithRegistry
    {
        private readonly PropertiesModelRegistry _registry;

        public IPropertiesModelRegistry Registry { get; set; }

        public GetLinkedObjects(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);

            var element = args.Parameters[0].Evaluate() as IElement;
            var linkCode = args.Parameters[1].Evaluate().ToStr(_registry);

            // Assigned before the early returns, so every exit path leaves a defined, enumerable
            // result.
            args.Result = Array.Empty<IElement>();

            if (element == null) { return; }

            var linkDefEnd = Registry.LinksPackageRegistry.GetLinkDefinitionEndByAbsoluteCode(linkCode);
            if (linkDefEnd == null) { return; }

            var link = element.GetRoleLinkDefEnd(linkDefEnd);

            if (link != null)
            {
                args.Result = link.AllLinkedItems.ToList();
            }
        }
    }
}
