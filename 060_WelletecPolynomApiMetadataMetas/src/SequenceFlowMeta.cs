/*
 * Adds no members to BusinessProcessItemMeta and only forwards the object type.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class SequenceFlowMeta : BusinessProcessItemMeta
{
    public SequenceFlowMeta(ObjectType objectType) : base(objectType)
    {
    }
}
