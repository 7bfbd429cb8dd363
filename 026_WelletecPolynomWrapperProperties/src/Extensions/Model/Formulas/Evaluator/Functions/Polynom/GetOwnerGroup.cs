/*
 * Formula function that takes one object and returns the group above it. That is the owner group
 * for group property owners and viewpoints, and the parent group for a group. Cases are tested top
 * to bottom. Anything else, including null, yields null.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System.Linq.Expressions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetOwnerGroup : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public GetOwnerGroup(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var objClass = args.Parameters[0].Evaluate();
            switch (objClass)
            {
                case IGroupPropertyOwner propertyOwner:
                    args.Result = propertyOwner.OwnerGroup;
                    break;
                case IViewpoint viewpoint:
                    args.Result = viewpoint.OwnerGroup;
                    break;
                // This case comes after the property-owner case, so an object implementing both
                // IGroupPropertyOwner and IGroup would return OwnerGroup, not ParentGroup.
                case IGroup group:
                    args.Result = group.ParentGroup;
                    break;
                default:
                    args.Result = null;
                    break;
            }
        }
    }
}
