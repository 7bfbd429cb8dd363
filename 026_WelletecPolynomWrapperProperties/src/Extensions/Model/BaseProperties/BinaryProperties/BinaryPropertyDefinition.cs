using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties
{
    /// <summary>
    /// Определение свойства типа BinaryPropertyDefinitionData.
    /// </summary>
    public class BinaryPropertyDefinition : PropertyDefinition, IBinaryPropertyDefinition
    {
        /// <summary>
        /// Создает определение свойства типа BinaryPropertyDefinitionData.
        /// </summary>
        public BinaryPropertyDefinition(IBinaryPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        { }

        /// <summary>
        /// Возвращает строковый идентификатор класса BinaryPropertyDefinitionData.
        /// </summary>
        public static string LocationClassId { get { return "BinaryPropertyDefinitionData"; } }

        /// <summary>
        /// Возвращает информацию о времени выполнения, связанную с классом BinaryPropertyDefinitionData.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass { get { return BinaryPropertyDefinitionData.RunTimeClass(); } }

        /// <summary>
        ///  Данные определения свойства.
        /// </summary>
        public new IBinaryPropertyDefinitionData Data
        { get { return (IBinaryPropertyDefinitionData)base.Data; } }

        /// <inheritdoc />
        public override IPropertyDefinitionMetadata Meta
        {
            get { return Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Binary)); }
        }

        /// <inheritdoc />
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        { return new BinaryPropertyValueProxy(Registry.CommonModelRegistry); }

        /// <inheritdoc />
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // These casts throw InvalidCastException unless the proxy is a BinaryPropertyValueProxy
            // and the value is an IBinaryPropertyValue. Callers must pass a matching pair.
            var valueProxy_ = (BinaryPropertyValueProxy)valueProxy;
            var mainValue = (IBinaryPropertyValue)propertyValue;
            mainValue.Value = valueProxy_.Value;
        }

        /// <inheritdoc />
        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions
        { get { return base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault; } }
    }
}
