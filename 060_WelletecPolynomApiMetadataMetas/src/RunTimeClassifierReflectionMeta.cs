/*
 * Describes an API object type with a single member, RunTimeType, registered as an attribute with
 * the Undefined flag also set.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RunTimeClassifierReflectionMeta : ApiObjectMeta
{
    public RunTimeClassifierReflectionMeta(ObjectType objectType) : base(objectType)
    {
        RunTimeType = RegisterAttributeMeta("RunTimeType", MemberTypes.Attribute | MemberTypes.Undefined);
    }
    public AttributeMeta RunTimeType { get; }
}
