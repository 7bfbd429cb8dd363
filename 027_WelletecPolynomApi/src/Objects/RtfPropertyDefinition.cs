/*
 * Defines a rich-text property. It creates RTF value data, assigns it to an owner under a
 * contract, and converts values to and from the serialized form. Assignments use the inherited
 * AssignPropertyValue, or AssignPropertyValueWide when a wide operation is given. Serialization
 * wraps the text with PropertyType.Rtf and a hash of the data's bytes, which matches UseValueHash
 * returning true.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api.Objects
{
    internal class RtfPropertyDefinition : PropertyDefinition, IRtfPropertyDefinition
    {
        public RtfPropertyDefinition(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public IRtfPropertyValue AssignRtfPropertyValue(IPropertyValueOwner owner, IContract contract, string value)
        {
            // The cast through object compiles whatever static type AssignPropertyValue returns.
            // At run time it throws InvalidCastException unless the result is an RtfPropertyValue.
            return (RtfPropertyValue) (object) AssignPropertyValue(owner, contract, CreateRtfPropertyValueData(value));
        }

        public void AssignRtfPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, string value)
        {
            // A null wide operation falls back to the immediate assignment, and the returned value
            // is discarded.
            if (wideOperation is null)
            {
                AssignRtfPropertyValue(owner, contract, value);
                return;
            }

            // Inside a wide operation the value is handed over already serialized, hash included.
            AssignPropertyValueWide(wideOperation, this, owner, contract, RtfToData(value));
        }

        public IRtfPropertyValue AssignRtfPropertyValue(IPropertyValueOwner owner, IContract contract, IRtfPropertyValueData data)
        {
            return (IRtfPropertyValue) (object) AssignPropertyValue(owner, contract, data);
        }

        public IRtfPropertyValueData CreateRtfPropertyValueData(string value)
        {
            return new RtfPropertyValueData(this, value);
        }

        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // A new value defaults to an empty RTF string, not null.
            return new RtfPropertyValueData(this, string.Empty);
        }

        public override bool UseValueHash()
        {
            return true;
        }

        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // Deserialization expects the raw value to be a string; any other type throws on the
            // cast.
            return CreateRtfPropertyValueData((string) propertyValue);
        }

        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            // Null in gives null out. Any non-null value must implement IRtfValue, or the cast
            // throws.
            if (propertyValue is null) return null;

            return RtfToData(((IRtfValue) propertyValue).Value);
        }

        public static ApiPropValueData RtfToData(IRtfPropertyValueData rtfPropertyValueData)
        {
            // Static, so it needs no definition instance. The hash is computed from ToBytes of the
            // same data whose Value is stored.
            return new ApiPropValueData(PropertyType.Rtf, ValueHash.Create(rtfPropertyValueData.ToBytes()), rtfPropertyValueData.Value);
        }
        
        public ApiPropValueData RtfToData(string value)
        {
            return RtfToData(CreateRtfPropertyValueData(value));
        }
    }
}
