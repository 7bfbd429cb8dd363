/*
 * Adds nothing to TreeMeta: its constructor only forwards the object type and registers no members
 * of its own.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ElementLinksTreeMeta : TreeMeta
    {
        public ElementLinksTreeMeta(ObjectType objectType) : base(objectType)
        {

        }
    }
}
