/*
 * Formula function that returns the documents attached to a document owner, sorted by document
 * name. An argument that is not an owner gives an empty array rather than null.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    /// <summary>
    /// Функция, возвращающая прикрепленные к объекту документы<para/>
    /// </summary>
    internal sealed class GetDocuments : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public GetDocuments(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);
            var documentsOwner = args.Parameters[0].Evaluate() as IDocumentOwner;
            // OrderBy and Select are deferred, so the sort runs when the caller enumerates the
            // result, not inside Evaluate.
            args.Result = documentsOwner?.AllDocuments.OrderBy(x => x.Document.Name).Select(t => t.Document) ?? Array.Empty<IDocument>();
        }
    }
}
