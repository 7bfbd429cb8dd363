using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Raw;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Definition of an image property: values are byte arrays, and their data is hashed when
    /// serialized.
    /// </summary>
    internal class ImagePropertyDefinition : PropertyDefinition, IImagePropertyDefinition
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ImagePropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #endregion

        #region IImagePropertyDefinition Members

        /// <summary>
        /// Assigns the image property value for specified IPropertyValueOwner with given contract.
        /// </summary>
        /// <param name="owner">The IPropertyValueOwner interface.</param>
        /// <param name="contract">The IContract interface.</param>
        /// <param name="value">The value to assign.</param>
        /// <returns>The new instance of IImagePropertyValue.</returns>
        public IImagePropertyValue AssignImagePropertyValue(IPropertyValueOwner owner, IContract contract,
            byte[] value)
        {
            // The cast holds only if AssignPropertyValue returns an image value for an image
            // definition; otherwise it throws InvalidCastException.
            return (IImagePropertyValue)AssignPropertyValue(owner, contract, CreateImagePropertyValueData(value));
        }

        /// <summary>
        /// Assigns the image property value for specified IPropertyValueOwner with given contract.
        /// </summary>
        /// <param name="wideOperation">The IWideOperation interface.</param>
        /// <param name="owner">The IPropertyValueOwner interface.</param>
        /// <param name="contract">The IContract interface.</param>
        /// <param name="value">The value to assign.</param>
        public void AssignImagePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner,
            IContract contract, byte[] value)
        {
            // With no wide operation the value is assigned at once and returned value discarded;
            // otherwise it is queued on the wide operation as serialized data.
            if (wideOperation == null)
            {
                AssignImagePropertyValue(owner, contract, value);
                return;
            }
            
            AssignPropertyValueWide(wideOperation, this, owner, contract, ImageToData(value));
        }

        /// <summary>
        /// Assigns the image property value for specified IPropertyValueOwner with given contract.
        /// </summary>
        /// <param name="owner">The IPropertyValueOwner interface.</param>
        /// <param name="contract">The IContract interface.</param>
        /// <param name="data">The property value data to assign.</param>
        /// <returns>The IImagePropertyValue interface with assigned value.</returns>
        public IImagePropertyValue AssignImagePropertyValue(IPropertyValueOwner owner, IContract contract,
            IImagePropertyValueData data)
        {
            return (IImagePropertyValue)AssignPropertyValue(owner, contract, data);
        }

        /// <summary>
        /// Creates the image property value data for current IImagePropertyDefinition.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <returns>The IImagePropertyValueData interface with value.</returns>
        public IImagePropertyValueData CreateImagePropertyValueData(byte[] value)
        {
            return new ImagePropertyValueData(this, value);
        }

        /// <summary>
        /// Gets the default value data object for property value.
        /// </summary>
        /// <returns>The property value data.</returns>
        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // The default is an empty array rather than null, so hashing and serialization always
            // have bytes to work on.
            return new ImagePropertyValueData(this, System.Array.Empty<byte>());
        }

        /// <summary>
        /// Image values are compared by content hash, unlike integers, which send an empty hash.
        /// </summary>
        public override bool UseValueHash()
        {
            return true;
        }

        /// <summary>
        /// Метод создает структуру для хранения заданного свойства.
        /// </summary>
        /// <param name="propertyValue">Объект хранимого свойства.</param>
        /// <returns>Созданная структура.</returns>
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // Throws InvalidCastException if the stored object is not a byte array; a null passes
            // through as null.
            return CreateImagePropertyValueData((byte[])propertyValue);
        }

        /// <summary>
        /// Метод создает структуру для хранения заданного свойства.
        /// </summary>
        /// <param name="propertyValue">Объект хранимого свойства.</param>
        /// <returns>The ApiPropValueData structure.</returns>
        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            // A null value serializes to null instead of throwing. The cast requires every value
            // passed here to implement IRawValue.
            if (propertyValue == null)
                return null;
            return ImageToData(((IRawValue)propertyValue).Value);
        }

        /// <summary>
        /// Преобразование в ApiPropValueData.
        /// </summary>
        /// <param name="imagePropertyValueData">Значение свойства.</param>
        /// <returns>Значение ApiPropValueData.</returns>
        public static ApiPropValueData ImageToData(IImagePropertyValueData imagePropertyValueData)
        {
            // The hash is taken over ToBytes() while the payload is the raw Value; both come from
            // the same data object, so hash and payload describe the same image.
            return new ApiPropValueData(PropertyType.Image, ValueHash.Create(imagePropertyValueData.ToBytes()),
                ((IRawPropertyValueData)imagePropertyValueData).Value);
        }

        /// <summary>
        /// Преобразование в ApiPropValueData.
        /// </summary>
        /// <param name="value"> Значение свойства.</param>
        /// <returns>Значение ApiPropValueData.</returns>
        public ApiPropValueData ImageToData(byte[] value) => ImageToData(CreateImagePropertyValueData(value));

        #endregion
    }
}
