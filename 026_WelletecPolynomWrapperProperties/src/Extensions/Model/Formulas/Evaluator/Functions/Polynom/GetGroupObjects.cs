/*
 * Formula function that takes one argument and returns the direct members of a group as a list. It
 * picks which member collection to read from the argument's runtime type, covering three kinds of
 * group. Any other value gives an empty array.
 */
using Welletec.Polynom.Calc;
using System;
using System.Linq;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System.Linq.Expressions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetGroupObjects : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public GetGroupObjects(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            // The argument is evaluated here, so a parameter that is itself an expression is
            // computed before the type switch sees it.
            var groupClass = args.Parameters[0].Evaluate();
            switch (groupClass)
            {
                case IGroup group:
                    args.Result = group.GroupElements.ToList();
                    break;
                case IDocumentGroup docGroup:
                    args.Result = docGroup.GroupElements.ToList();
                    break;
                case IViewpointGroup viewpointGroup:
                    args.Result = viewpointGroup.Viewpoints.ToList();
                    break;
                default:
                    // A null argument matches no type pattern and lands here too, so the result is
                    // an empty array rather than null.
                    args.Result = Array.Empty<object>();
                    break;
            }
        }
    }
}
