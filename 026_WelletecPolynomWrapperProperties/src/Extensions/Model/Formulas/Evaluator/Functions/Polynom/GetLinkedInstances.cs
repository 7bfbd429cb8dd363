/*
 * Formula function that takes an element and a link code and returns the link instances attached
 * to the element for the link definition end found by that code. The result is set to an empty
 * array first. A non-element argument, an unknown code or an element without that role link each
 * leave it unchanged.
 */
using System;
using System.Linq;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetLinkedInstances : IEvaluatorWithRegistry
    {
        private readonly PropertiesModelRegistry _registry;

        /// <summary>
        /// The links package registry is read from this settable property rather than the
        /// constructor's registry, so the property has to be assigned before Evaluate reaches the
        /// lookup with a non-null element.
        /// </summary>
        public IPropertiesModelRegistry Registry { get; set; }

        public GetLinkedInstances(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);

            var element = args.Parameters[0].Evaluate() as IElement;
            // The code argument is turned into text through the constructor's registry, while the
            // definition lookup below goes through the Registry property.
            var linkCode = args.Parameters[1].Evaluate().ToStr(_registry);

            args.Result = Array.Empty<ILinkInstance>();

            if (element == null) { return; }

            var linkDefEnd = Registry.LinksPackageRegistry.GetLinkDefinitionEndByAbsoluteCode(linkCode);
            if (linkDefEnd == null) { return; }

            var link = element.GetRoleLinkDefEnd(linkDefEnd);

            if (link != null)
            {
                args.Result = link.LinkedInstances.ToList();
            }
        }
    }
}
