/*
 * Represents one item of a set property definition and adds nothing beyond the Value inherited
 * from the simple row item.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Metadata.Metas;

internal class SetPropertyDefinitionItem : SimpleRowPropertyDefinitionItem, ISetPropertyDefinitionItem
{
    public SetPropertyDefinitionItem(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
}
