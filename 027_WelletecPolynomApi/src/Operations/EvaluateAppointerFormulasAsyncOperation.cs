/*
 * An async operation that evaluates appointer formulas for one object.
 */
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Operations
{
    internal class EvaluateAppointerFormulasAsyncOperation : AsyncOperation
    {
        /// <summary>
        /// Hands the base class this operation's Meta entry and the target object id.
        /// </summary>
        public EvaluateAppointerFormulasAsyncOperation(int objectId) : base(Meta.EvaluateAppointerFormulaAsyncOperation, objectId) { }
    }
}
