/*
 * Formula function that takes one argument and returns a group's own members followed by the
 * members of every group nested below it, flattened into one list. Each of the three group kinds
 * is walked through its own child collection. The direct members come first, then descendants in
 * the order Traverse yields them. Other inputs, including null, give an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System.Linq.Expressions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetGroupObjectsRecursively : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public GetGroupObjectsRecursively(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var groupClass = args.Parameters[0].Evaluate();
            switch (groupClass)
            {
                case IGroup group:
                    {
                        // Traverse starts from the child nodes, not the group itself, so seeding
                        // the list with the group's own elements is the only step that includes
                        // them, and it places them ahead of all descendants.
                        var propetyOwners = new List<IPropertyOwner>(group.GroupElements);
                        propetyOwners.AddRange(group.ChildNodes.Traverse(x => x.ChildNodes).SelectMany(x => x.GroupElements));

                        args.Result = propetyOwners;
                    }
                    break;
                case IDocumentGroup docGroup:
                    {
                        var propetyOwners = new List<IPropertyOwner>(docGroup.GroupElements);
                        // Document groups nest through ChildGroups rather than ChildNodes, so the
                        // walk follows that collection at every level.
                        propetyOwners.AddRange(docGroup.ChildGroups.Traverse(x => x.ChildGroups).SelectMany(x => x.GroupElements));

                        args.Result = propetyOwners;
                    }
                    break;
                case IViewpointGroup viewpointGroup:
                    {
                        // Viewpoints are collected as IPropertyOwner, so all three branches
                        // produce a list with the same element type.
                        var viewpoints = new List<IPropertyOwner>(viewpointGroup.Viewpoints);
                        viewpoints.AddRange(viewpointGroup.ChildGroups.Traverse(x => x.ChildGroups).SelectMany(x => x.Viewpoints));

                        args.Result = viewpoints;
                    }
                    break;
                default:
                    args.Result = Array.Empty<object>();
                    break;
            }
        }
    }
}
