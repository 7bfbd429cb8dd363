/*
 * Describes one async operation type by passing the fixed
 * ObjectType.EvaluateAppointerFormulaAsyncOperation to AsyncOperationMeta; it takes no arguments
 * and adds no members.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Meta
{
	public class EvaluateAppointerFormulaAsyncOperationMeta : AsyncOperationMeta
	{
		public EvaluateAppointerFormulaAsyncOperationMeta()
			: base(ObjectType.EvaluateAppointerFormulaAsyncOperation)
		{
		}

	}
}
