/*
 * Defines a property whose values are images and links the stored definition data to the Image
 * metadata and to ImagePropertyValueProxy. Metadata is looked up once from the common model
 * registry and then cached in the inherited Metadata field. CreateDefaultPropertyValueProxy
 * supplies an empty proxy for editing. AssignPropertyValueProxy then writes that proxy's bytes and
 * size into an IImagePropertyValue. The concept source options add the Special flag to the base
 * set.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties
{
    /// <summary>
    /// Определение свойства типа ImagePropertyDefinitionData.
    /// </summary>
    public class ImagePropertyDefinition : PropertyDefinition, IImagePropertyDefinition
    {

        /// <summary>
        /// Создает определение свойства типа ImagePropertyDefinitionData.
        /// </summary>
        public ImagePropertyDefinition(IImagePropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        { }

        /// <summary>
        ///  Возвращает строковый идентификатор класса ImagePropertyDefinitionData.
        /// </summary>
        public static string LocationClassId { get { return "ImagePropertyDefinitionData"; } }

        /// <summary>
        /// Возвращает информацию о времени выполнения, связанную с классом ImagePropertyDefinitionData.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass { get { return ImagePropertyDefinitionData.RunTimeClass(); } }

        /// <summary>
        ///  Данные определения изображения свойства.
        /// </summary>
        public new IImagePropertyDefinitionData Data
        { get { return (IImagePropertyDefinitionData)base.Data; } }

        /// <inheritdoc />
        public override IPropertyDefinitionMetadata Meta
        {
            // The lookup happens only while Metadata is null, so one lookup serves later reads
            // unless GetMetadata returns null.
            get { return Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType .Image)); }
        }

        /// <inheritdoc />
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        { return new ImagePropertyValueProxy(Registry.CommonModelRegistry); }

        /// <inheritdoc />
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // A proxy that is not an ImagePropertyValueProxy, or a target value that is not an
            // IImagePropertyValue, makes these casts throw instead of being skipped.
            var valueProxy_ = (ImagePropertyValueProxy)valueProxy;
            var mainValue = (IImagePropertyValue)propertyValue;
            mainValue.Value = valueProxy_.Value;
            // Size is copied from the proxy as it is and is not worked out from the array length,
            // so Value and Size agree only if they agree in the proxy.
            mainValue.Size = valueProxy_.Size;
        }

        /// <inheritdoc />
        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions
        { get { return base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.Special; } }

    }
}
