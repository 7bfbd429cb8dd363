/*
 * Represents a start event as a business process item with no members of its own.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Metadata.Metas;

internal class StartEvent : BusinessProcessItem, IStartEvent
{
    public StartEvent(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
}
