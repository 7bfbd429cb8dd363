/*
 * Formula function that takes a document and returns an array of those of its owners that are
 * groups. A non-document argument, including null, falls through the null-conditional chain to an
 * empty group array instead of throwing.
 */
using System;
using System.Linq;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetGroupsForDocument : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public GetGroupsForDocument(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var doc = args.Parameters[0].Evaluate() as IDocument;

            // OfType both filters and casts, so owners of other kinds are dropped without error.
            args.Result = doc?.DocumentOwners.OfType<IGroup>().ToArray() ?? Array.Empty<IGroup>();
        }
    }
}
