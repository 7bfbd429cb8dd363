/*
 * Adds nothing to ClassificationTreeMeta and only passes the object type to the base.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class ScopeClassificationTreeMeta : ClassificationTreeMeta
{
    public ScopeClassificationTreeMeta(ObjectType objectType) : base(objectType)
    {
    }
}
