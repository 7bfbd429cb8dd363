using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Image value stored through RawPropertyValue; conversion keeps the raw bytes together with
    /// the definition.
    /// </summary>
    internal class ImagePropertyValue : RawPropertyValue, IImagePropertyValue
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ImagePropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion

        #region Override parent class

        /// <summary>
        /// Converts the property value to the IPropertyValueData.
        /// </summary>
        /// <returns>The IPropertyValueData interface.</returns>
        public override IPropertyValueData ToValueData() => new ImagePropertyValueData(Definition, Value);

        #endregion
    }
}
