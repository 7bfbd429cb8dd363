/*
 * Forwards metadata and object id to BusinessProcessItem's constructor and adds nothing beyond
 * implementing ISequenceFlow.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
	internal class SequenceFlow : BusinessProcessItem, ISequenceFlow
	{
		public SequenceFlow(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
		{ }
	}
}
