/*
 * Converts between plain strings, string value data and the serialized ApiPropValueData form for
 * string properties, and assigns such values to an owner under a contract. Assign overloads build
 * a StringPropertyValueData tied to this definition and pass it to the base AssignPropertyValue,
 * or, when a wide operation is given, pass serialized data to AssignPropertyValueWide.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.String;

namespace Welletec.Polynom.Api.Objects
{
    internal class StringPropertyDefinition :
        PropertyDefinition,
        IStringPropertyDefinition
    {
        #region Конструкторы

        public StringPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #endregion

        #region Реализация IStringPropertyDefinition

        public IStringPropertyValue AssignStringPropertyValue(IPropertyValueOwner owner, IContract contract, string value)
        {
            return (StringPropertyValue)AssignPropertyValue(owner, contract, CreateStringPropertyValueData(value));
        }

        public void AssignStringPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, string value)
        {
            // With no wide operation the value is assigned at once and the returned value object
            // is discarded.
            if (wideOperation == null)
                AssignStringPropertyValue(owner, contract, value);
            else
                AssignPropertyValueWide(wideOperation, this, owner, contract, StringToData(value));
        }

        public IStringPropertyValue AssignStringPropertyValue(IPropertyValueOwner owner, IContract contract, IStringPropertyValueData data)
        {
            return (IStringPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        public IStringPropertyValueData CreateStringPropertyValueData(string value)
        {
            return new StringPropertyValueData(this, value);
        }

        #endregion

        #region Реализация PropertyDefinition

        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            // A null value serializes to null, not to an empty string.
            if (propertyValue == null)
                return null;
            // The value is rebuilt from its string, so serialization goes through a fresh
            // StringPropertyValueData of this definition.
            return StringToData(((IStringValue)propertyValue).Value);
        }

        public ApiPropValueData StringToData(string value)
        {
            return StringToData(CreateStringPropertyValueData(value));
        }

        public static ApiPropValueData StringToData(IStringPropertyValueData stringPropertyValueData)
        {
            // The hash covers the data's ToBytes output, while the plain string travels alongside
            // it.
            return new ApiPropValueData(PropertyType.String,
                ValueHash.Create(stringPropertyValueData.ToBytes()), stringPropertyValueData.Value);
        }

        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // An unset string property defaults to an empty string rather than null.
            return new StringPropertyValueData(this, string.Empty);
        }

        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // A non-string input makes this cast throw InvalidCastException, while null passes
            // through as a null string.
            return CreateStringPropertyValueData((string)propertyValue);
        }

        #endregion
    }
}
