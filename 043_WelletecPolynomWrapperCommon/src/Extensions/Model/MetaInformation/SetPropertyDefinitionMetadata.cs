/*
 * Describes the set property type: one PartialEntry option and eight comparison operations,
 * registered by Define before the constructor calls BindOperationsAndOptions. The overrides report
 * Set as the definition type, TextBased as the mixed-comparison type, an empty Guid as Id, and
 * that values are comparable.
 */
using System;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class SetPropertyDefinitionMetadata : EnumBasedPropertyDefinitionMetadata
  {
    public SetPropertyDefinitionMetadata() : base(StringResources.MetaInformationSetPropertyMetadata, 0)
    {
      Define();
      BindOperationsAndOptions();
    }

    #region PropertyDefinitionMetadata member overrides

    /// <summary>
    /// Sealed because the constructor calls it, so a subclass cannot alter the registered lists
    /// before binding runs.
    /// </summary>
    internal sealed override void Define()
    {
      AddOption(new ComparisonOption(
        (int)EnumComparisonOptions.PartialEntry,
        StringResources.MetaInformationPropertyDefinitionPartialEntry));

      // Equal, NotEqual, NullValue and AnyValue carry 0 as their third argument, while the four
      // containment operations carry PartialEntry, the only option this definition adds.
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.Equal,
        StringResources.MetaInformationPropertyDefinitionEqual, 0));
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.NotEqual,
        StringResources.MetaInformationPropertyDefinitionNotEqual, 0));
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.Contains, 
        StringResources.MetaInformationPropertyDefinitionContains,
        (int)EnumComparisonOptions.PartialEntry));
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.NotContains,
        StringResources.MetaInformationPropertyDefinitionNotContains,
        (int)EnumComparisonOptions.PartialEntry));
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.IsContained,
        StringResources.MetaInformationPropertyDefinitionIsContained,
        (int)EnumComparisonOptions.PartialEntry));
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.IsNotContained,
        StringResources.MetaInformationPropertyDefinitionIsNotContained, 
        (int)EnumComparisonOptions.PartialEntry));
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.NullValue,
        StringResources.MetaInformationPropertyDefinitionNullValue, 0));
      AddOperation(new ComparisonOperation(
        (int)EnumComparisonOperation.AnyValue,
        StringResources.MetaInformationPropertyDefinitionAnyValue, 0));
    }

    #endregion

    #region IPropertyDefinition member overrides

    public override PropertyDefinitionType PropertyDefinitionType
    {
      get { return PropertyDefinitionType.Set; }
    }

    public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType
    {
      // Set values fall in the same text-based group for mixed comparisons that the RTF definition
      // reports.
      get { return PropertyDefinitionMixedComparisonType.TextBased; }
    }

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
