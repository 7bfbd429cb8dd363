/*
 * Base for property values that hold an enum-with-description item. The explicit interface Value
 * forwards to the abstract ValueCommon, so subclasses supply only ValueCommon and interface
 * callers see that item.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.EnumWithDescription;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class EnumWithDescriptionValue : PropertyValue, IEnumWithDescriptionPropertyValue
    {
        protected EnumWithDescriptionValue(ApiObjectMeta apiObjectMeta, int objectId, PropertyType type) 
            : base(apiObjectMeta, objectId, type)
        {
        }

        Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionPropertyValueData.Value => this.ValueCommon;

        protected abstract Common.Values.EnumWithDescription.IEnumWithDescriptionItem ValueCommon { get; }
    }
}
