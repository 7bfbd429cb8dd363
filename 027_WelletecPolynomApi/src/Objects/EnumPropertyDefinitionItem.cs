/*
 * Enumeration item that adds no members of its own; all state and behaviour come from
 * SimpleRowPropertyDefinitionItem through the meta and object id passed in.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class EnumPropertyDefinitionItem : SimpleRowPropertyDefinitionItem, IEnumPropertyDefinitionItem
    {
        public EnumPropertyDefinitionItem(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        {
        }
    }
}
