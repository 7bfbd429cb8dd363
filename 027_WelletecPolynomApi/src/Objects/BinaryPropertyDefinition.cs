/*
 * Defines a binary-valued property. It wraps byte arrays in BinaryPropertyValueData and assigns
 * them to an owner and contract, either directly or inside a wide operation. It converts values to
 * ApiPropValueData tagged PropertyType.Binary, carrying a ValueHash of the data's bytes alongside
 * the raw value. UseValueHash returns true, and the default value is an empty byte array.
 */
using System;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Raw;

namespace Welletec.Polynom.Api.Objects;

internal class BinaryPropertyDefinition : PropertyDefinition, IBinaryPropertyDefinition
{
    public BinaryPropertyDefinition(ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
    {
    }

    public IBinaryPropertyValue AssignBinaryPropertyValue(IPropertyValueOwner owner, IContract contract, Byte[] value) => (IBinaryPropertyValue)AssignPropertyValue(owner, contract,
            CreateBinaryPropertyValueData(value));

    /// <summary>
    /// A null wide operation falls back to the direct overload above and discards its returned
    /// value. Otherwise the bytes are converted with BinaryToData and passed to
    /// AssignPropertyValueWide along with this definition.
    /// </summary>
    public void AssignBinaryPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, Byte[] value)
    {
        if (wideOperation == null)
        {
            AssignBinaryPropertyValue(owner, contract, value);
            return;
        }

        AssignPropertyValueWide(wideOperation, this, owner, contract, BinaryToData(value));
    }

    public IBinaryPropertyValue AssignBinaryPropertyValue(IPropertyValueOwner owner, IContract contract, IBinaryPropertyValueData data) => (IBinaryPropertyValue)AssignPropertyValue(owner, contract,
            data);

    public IBinaryPropertyValueData CreateBinaryPropertyValueData(Byte[] value) => new BinaryPropertyValueData(this, value);

    public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
    {
        if (propertyValue == null)
        {
            return null;
        }

        // Null maps to null. Any other value is cast to IRawValue, which throws
        // InvalidCastException if the data does not implement it.
        return BinaryToData(((IRawValue)propertyValue).Value);
    }

    public override Boolean UseValueHash() => true;

    public ApiPropValueData BinaryToData(Byte[] value) => BinaryToData(CreateBinaryPropertyValueData(value));

    public static ApiPropValueData BinaryToData(IBinaryPropertyValueData binaryPropertyValueData) => new ApiPropValueData(PropertyType.Binary,
        ValueHash.Create(binaryPropertyValueData.ToBytes()),
        ((IRawPropertyValueData)binaryPropertyValueData).Value);

    public override IPropertyValueData GetDefaultPropertyValueData() => new BinaryPropertyValueData(this, Array.Empty<byte>());

    /// <summary>
    /// The object is cast to Byte[]. A null reference passes through the cast, and any other type
    /// throws.
    /// </summary>
    public override IPropertyValueData ToApiPropValueDataDeserializeInternal(Object propertyValue) => CreateBinaryPropertyValueData((Byte[])propertyValue);
}
