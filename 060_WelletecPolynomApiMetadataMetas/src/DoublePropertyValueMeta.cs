/*
 * Holds the metadata for a stored double property value. The constructor takes only the object
 * type, passes it to PropertyValueMeta, and registers seven attributes covering mode, unit, value,
 * bounds and tolerances.
 */
using Welletec.Polynom.Api.Metadata.Base;
using System;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DoublePropertyValueMeta : PropertyValueMeta
    {
        public DoublePropertyValueMeta(ObjectType objectType) : base(objectType)
        {
            // Six of the seven attributes combine MemberTypes.Attribute and MemberTypes.Undefined
            // with a bitwise OR; only MeasureUnit differs.
            this.Mode = this.RegisterAttributeMeta("Mode", MemberTypes.Attribute | MemberTypes.Undefined);
            // RoleDefault here matches the MeasureEntity attribute on
            // DoublePropertyDefinitionMeta.
            this.MeasureUnit = this.RegisterAttributeMeta("MeasureUnit", MemberTypes.RoleDefault);
            this.Value = this.RegisterAttributeMeta("Value", MemberTypes.Attribute | MemberTypes.Undefined);
            this.MinValue = this.RegisterAttributeMeta("MinValue", MemberTypes.Attribute | MemberTypes.Undefined);
            this.MaxValue = this.RegisterAttributeMeta("MaxValue", MemberTypes.Attribute | MemberTypes.Undefined);
            this.LowerTolerance = this.RegisterAttributeMeta("LowerTolerance", MemberTypes.Attribute | MemberTypes.Undefined);
            this.UpperTolerance = this.RegisterAttributeMeta("UpperTolerance", MemberTypes.Attribute | MemberTypes.Undefined);
        }

        public AttributeMeta Mode { get; }

        public AttributeMeta MeasureUnit { get; }

        public AttributeMeta Value { get; }

        public AttributeMeta MinValue { get; }

        public AttributeMeta MaxValue { get; }

        public AttributeMeta LowerTolerance { get; }

        public AttributeMeta UpperTolerance { get; }
    }
}
