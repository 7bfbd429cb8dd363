/*
 * Wraps optic property-definition data so that optical property values can be created and filled
 * in. Metadata for the Optical kind is fetched from the common registry on first use and then
 * cached. CreateDefaultPropertyValueProxy builds an empty optical proxy. AssignPropertyValueProxy
 * later copies that proxy's six optical channels into a concrete property value.
 */
using System;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties
{
  /// <summary>
  /// Optic property definition.
  /// </summary>
  /// <inheritdoc cref="IOpticPropertyDefinition"/>
  public class OpticPropertyDefinition: PropertyDefinition, IOpticPropertyDefinition
  {
    /// <summary>
    /// The id is the data type's name, produced by nameof, so renaming that type changes the id.
    /// </summary>
    public static string LocationClassId => nameof(OpticPropertyDefinitionData);

    public static IRunTimeClass LocationDataRunTimeClass => OpticPropertyDefinitionData.RunTimeClass();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="data">Data storage.</param>
    /// <param name="registry">Model registry.</param>
    /// <param name="subscriptionsManager">Subscriptions functionality.</param>
    /// <exception cref="ArgumentNullException">data or registry is null.</exception>
    public OpticPropertyDefinition(IOpticPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
    }

    /// <summary>
    /// Narrows the base data to the optic data interface that the constructor receives.
    /// </summary>
    public new IOpticPropertyDefinitionData Data => (IOpticPropertyDefinitionData)base.Data;

    /// <summary>
    /// The first read stores the lookup result in Metadata, and later reads reuse it; if the lookup
    /// returns null, each read repeats it.
    /// </summary>
    public override IPropertyDefinitionMetadata Meta => Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Optical));

    public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
    {
      return new OpticalPropertyValueProxy(Registry.CommonModelRegistry);
    }

    public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
    {
      // Both casts are hard casts, so a proxy or value of another kind throws InvalidCastException
      // instead of being skipped.
      OpticalPropertyValueProxy optic = (OpticalPropertyValueProxy)valueProxy;
      IOpticPropertyValue optical = (IOpticPropertyValue)propertyValue;

      // Each of the six channels is copied separately; a channel left out here would keep its old
      // value on the target.
      optical.Ambient = optic.Ambient;
      optical.Diffuse = optic.Diffuse;
      optical.Transparency = optic.Transparency;
      optical.Specularity = optic.Specularity;
      optical.Shininess = optic.Shininess;
      optical.Emission = optic.Emission;
    }

    /// <summary>
    /// The bitwise OR keeps every option the base allows and adds UsedInModelFamiliesDefault.
    /// </summary>
    public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions => base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault;
  }
}
