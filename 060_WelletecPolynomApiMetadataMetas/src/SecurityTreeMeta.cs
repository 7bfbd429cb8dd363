/*
 * Adds nothing to TreeMeta, and the constructor only forwards the object type.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class SecurityTreeMeta : TreeMeta
{
    public SecurityTreeMeta(ObjectType objectType) : base(objectType)
    {
    }
}
