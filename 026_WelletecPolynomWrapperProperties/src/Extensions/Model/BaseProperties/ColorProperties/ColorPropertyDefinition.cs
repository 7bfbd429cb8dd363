/*
 * Describes the color kind of property definition. It wraps definition data, looks up color
 * metadata from the common registry, creates empty color proxies and copies a proxy's color into a
 * property value. AssignPropertyValueProxy casts its proxy to ColorPropertyValueProxy, which is
 * the type CreateDefaultPropertyValueProxy hands out.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties
{
	public class ColorPropertyDefinition : PropertyDefinition, IColorPropertyDefinition
	{
		public ColorPropertyDefinition(IColorPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, registry, subscriptionsManager)
		{
		}

		public static string LocationClassId => "ColorPropertyDefinitionData";
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass => ColorPropertyDefinitionData.RunTimeClass();

		/// <summary>
		/// Metadata for PropertyDefinitionType.Color is fetched from the registry on first read and
		/// stored in Metadata, so later reads skip the lookup.
		/// </summary>
		public override IPropertyDefinitionMetadata Meta => Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Color));

		public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
		{
			return new ColorPropertyValueProxy(Registry.CommonModelRegistry);
		}

		/// <summary>
		/// Both casts throw InvalidCastException when given a proxy or value of another kind; only
		/// the Color is copied across.
		/// </summary>
		public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
		{
			var hybridPropertyValueProxy = (ColorPropertyValueProxy)valueProxy;
			var dateTimePropertyValue = (IColorPropertyValue)propertyValue;

			dateTimePropertyValue.Color = hybridPropertyValueProxy.Color;
		}

		/// <summary>
		/// Keeps every flag the base allows and adds UsedInModelFamiliesDefault with a bitwise OR.
		/// </summary>
		public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions => base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault;
	}
}
