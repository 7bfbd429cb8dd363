/*
 * A finish event in a business process, adding nothing to BusinessProcessItem.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    class FinishEvent : BusinessProcessItem, IFinishEvent
    {
        public FinishEvent(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }
    }
}
