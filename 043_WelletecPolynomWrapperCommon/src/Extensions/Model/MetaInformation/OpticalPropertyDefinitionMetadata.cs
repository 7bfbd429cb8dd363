/*
 * Describes the optical property type: six Ignore options that let a comparison skip single
 * optical components, and four operations offered on such values. The overrides report Optical as
 * both the definition type and the mixed-comparison type, an empty Guid as Id, and that values are
 * comparable.
 */
using System;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class OpticalPropertyDefinitionMetadata : PropertyDefinitionMetadata
  {
    public OpticalPropertyDefinitionMetadata() : base(StringResources.MetaInformationOptical, 0)
    {
      // Define runs first, so every option and operation is already added when
      // BindOperationsAndOptions runs.
      Define();
      BindOperationsAndOptions();
    }

    #region PropertyDefinitionMetadata member overrides

    /// <summary>
    /// Sealed because the constructor calls it, so no subclass can change what is registered before
    /// binding. Equal and NotEqual carry 63 as their third argument, while NullValue and AnyValue
    /// carry 0.
    /// </summary>
    internal sealed override void Define()
    {
      AddOption(new ComparisonOption((int)OpticalComparisonOptions.IgnoreAmbient,
        StringResources.MetaInformationPropertyDefinitionIgnoreAmbient));
      AddOption(new ComparisonOption((int)OpticalComparisonOptions.IgnoreDiffuse,
        StringResources.MetaInformationPropertyDefinitionIgnoreDiffuse));
      AddOption(new ComparisonOption((int)OpticalComparisonOptions.IgnoreEmission,
        StringResources.MetaInformationPropertyDefinitionIgnoreEmission));
      AddOption(new ComparisonOption((int)OpticalComparisonOptions.IgnoreShininess,
        StringResources.MetaInformationPropertyDefinitionIgnoreShininess));
      AddOption(new ComparisonOption((int)OpticalComparisonOptions.IgnoreSpecular,
        StringResources.MetaInformationPropertyDefinitionIgnoreSpecular));
      AddOption(new ComparisonOption((int)OpticalComparisonOptions.IgnoreTransparency,
        StringResources.MetaInformationPropertyDefinitionIgnoreTransparency));

      AddOperation(new ComparisonOperation((int)OpticalComparisonOperation.Equal,
        StringResources.MetaInformationPropertyDefinitionEqual, 63));
      AddOperation(new ComparisonOperation((int)OpticalComparisonOperation.NotEqual,
        StringResources.MetaInformationPropertyDefinitionNotEqual, 63));
      AddOperation(new ComparisonOperation((int)OpticalComparisonOperation.NullValue,
        StringResources.MetaInformationPropertyDefinitionNullValue, 0));
      AddOperation(new ComparisonOperation((int)OpticalComparisonOperation.AnyValue,
        StringResources.MetaInformationPropertyDefinitionAnyValue, 0));
    }

    #endregion

    #region IPropertyDefinition member overrides

    public override PropertyDefinitionType PropertyDefinitionType
    {
      get { return PropertyDefinitionType.Optical; }
    }

    public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType
    {
      get { return PropertyDefinitionMixedComparisonType.Optical; }
    }

    /// <summary>
    /// Every instance returns Guid.Empty, so Id does not tell optical definitions apart.
    /// </summary>
    public override Guid Id
    {
      get { return Guid.Empty; }
    }

    public override bool IsComparable
    {
      get { return true; }
    }

    #endregion
  }
}
