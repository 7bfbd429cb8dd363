/*
 * Adds Value and UseTime attribute metas to PropertyValueMeta. Both registrations combine
 * MemberTypes.Attribute with MemberTypes.Undefined, so each member carries both flags.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DateTimePropertyValueMeta : PropertyValueMeta
    {
        public DateTimePropertyValueMeta(ObjectType objectType) : base(objectType)
        {
            Value = RegisterAttributeMeta(nameof(Value), MemberTypes.Attribute | MemberTypes.Undefined);
            UseTime = RegisterAttributeMeta(nameof(UseTime), MemberTypes.Attribute | MemberTypes.Undefined);
        }

        public AttributeMeta Value { get; }
        public AttributeMeta UseTime { get; }
    }
}
