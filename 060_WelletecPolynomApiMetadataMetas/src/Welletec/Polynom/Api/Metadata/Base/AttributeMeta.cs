/*
 * Marks a member as an attribute; the index, mask and name handling all come from MemberMeta, and
 * the caller supplies the member type flags.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public class AttributeMeta : MemberMeta
    {
        public AttributeMeta(ClassifierMeta classifier, int index, string name, MemberTypes types) : base(classifier, index, name, types)
        {
        }
    }
}
