/*
 * Defines a property whose values are Guids and connects the stored definition data to the
 * property model's metadata and value proxies. Metadata for the Guid type is fetched from the
 * common model registry on first read and kept in the inherited Metadata field. Editing works in
 * two steps: CreateDefaultPropertyValueProxy gives a blank GuidPropertyValueProxy, and
 * AssignPropertyValueProxy later copies that proxy's Value into a real Guid property value.
 * AvailableConceptPropertySourceOptions adds the UsedInModelFamiliesDefault flag to whatever the
 * base class allows.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties
{
    /// <summary>
    /// Определение свойства типа GuidPropertyDefinitionData.
    /// </summary>
    public class GuidPropertyDefinition : PropertyDefinition, IGuidPropertyDefinition
    {
        /// <summary>
        /// Создает определение свойства типа GuidPropertyDefinitionData.
        /// </summary>
        public GuidPropertyDefinition(IGuidPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        { }

        /// <summary>
        /// Возвращает строковый идентификатор класса GuidPropertyDefinitionData.
        /// </summary>
        public static string LocationClassId { get { return "GuidPropertyDefinitionData"; } }

        /// <summary>
        /// Возвращает информацию о времени выполнения, связанную с классом GuidPropertyDefinitionData.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass { get { return GuidPropertyDefinitionData.RunTimeClass(); } }

        /// <summary>
        ///  Данные определения гуида свойства.
        /// </summary>
        public new IGuidPropertyDefinitionData Data
        { get { return (IGuidPropertyDefinitionData)base.Data; } }

        /// <inheritdoc />
        public override IPropertyDefinitionMetadata Meta
        {
            // The lookup runs only while Metadata is null, so normally it happens once per
            // instance; if GetMetadata yields null, the lookup is repeated on every read.
            get { return Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Guid)); }
        }

        /// <inheritdoc />
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        { return new GuidPropertyValueProxy(Registry.CommonModelRegistry); }

        /// <inheritdoc />
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // Both casts throw InvalidCastException if given a proxy or value of another property
            // type, so the caller must pair this definition with Guid proxies and Guid values.
            var valueProxy_ = (GuidPropertyValueProxy)valueProxy;
            var mainValue = (IGuidPropertyValue)propertyValue;
            // Value is the only member moved from the proxy to the stored property value.
            mainValue.Value = valueProxy_.Value;
        }

        /// <inheritdoc />
        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions
        { get { return base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault; } }
    }
}
