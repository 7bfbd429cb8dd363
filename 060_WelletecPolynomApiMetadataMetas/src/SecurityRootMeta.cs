/*
 * Security root metadata takes its ObjectType from the caller. It registers the two interface
 * metas it is given, IntfAbleToHaveDescriptionMeta and then IntfCodeableMeta, after the
 * ApiObjectMeta base has registered its own members.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class SecurityRootMeta : ApiObjectMeta
    {
        public SecurityRootMeta(ObjectType objectType, IntfAbleToHaveDescriptionMeta ableToHaveDescriptionMeta, IntfCodeableMeta codeableMeta) :
            base(objectType)
        {
            RegisterInterface<IntfAbleToHaveDescriptionMeta>(ableToHaveDescriptionMeta);
            RegisterInterface<IntfCodeableMeta>(codeableMeta);
        }
    }
}
