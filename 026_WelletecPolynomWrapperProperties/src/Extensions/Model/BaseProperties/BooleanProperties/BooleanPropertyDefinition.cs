using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties
{
    /// <summary>
    /// Определение свойства типа BooleanPropertyDefinitionData.
    /// </summary>
    public class BooleanPropertyDefinition : PropertyDefinition, IBooleanPropertyDefinition
    {
        /// <summary>
        /// Создает определение свойства типа BooleanPropertyDefinitionData.
        /// </summary>
        public BooleanPropertyDefinition(IBooleanPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        { }

        /// <summary>
        /// Возвращает строковый идентификатор класса BooleanPropertyDefinitionData.
        /// </summary>
        public static string LocationClassId { get { return "BooleanPropertyDefinitionData"; } }

        /// <summary>
        /// Возвращает информацию о времени выполнения, связанную с классом BooleanPropertyDefinitionData.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass { get { return BooleanPropertyDefinitionData.RunTimeClass(); } }

        /// <summary>
        ///  Данные определения свойства.
        /// </summary>
        public new IBooleanPropertyDefinitionData Data
        { get { return (IBooleanPropertyDefinitionData)base.Data; } }

        /// <inheritdoc />
        public override IPropertyDefinitionMetadata Meta
        {
            get { return Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Boolean)); }
        }

        /// <inheritdoc />
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        { return new BooleanPropertyValueProxy(Registry.CommonModelRegistry); }

        /// <inheritdoc />
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // These casts throw InvalidCastException unless the proxy is a BooleanPropertyValueProxy
            // and the value is an IBooleanPropertyValue. Callers must pass a matching pair.
            var valueProxy_ = (BooleanPropertyValueProxy)valueProxy;
            var mainValue = (IBooleanPropertyValue)propertyValue;
            mainValue.Value = valueProxy_.Value;
        }

        /// <inheritdoc />
        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions
        { get { return base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault; } }
    }
}
