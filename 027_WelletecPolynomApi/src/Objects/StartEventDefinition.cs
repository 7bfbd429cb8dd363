/*
 * Represents the definition of a start event and adds nothing to the inherited business process
 * item definition.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Metadata.Metas;

internal class StartEventDefinition : BusinessProcessItemDefinition, IStartEventDefinition
{
    public StartEventDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
}
