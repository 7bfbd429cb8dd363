/*
 * Declares the RTF property type on top of the string-based metadata, reporting Rtf as the
 * definition type, TextBased as the mixed-comparison type and an empty Guid as Id. Unlike the
 * optical and set metadata, its constructor calls neither Define nor BindOperationsAndOptions.
 */
using System;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class RtfPropertyDefinitionMetadata : StringBasedPropertyDefinitionMetadata
  {
    public RtfPropertyDefinitionMetadata() : base(StringResources.MetaInformationRtf, 0)
    {
    }

    #region IPropertyDefinition member overrides

    public override PropertyDefinitionType PropertyDefinitionType
    {
      get { return PropertyDefinitionType.Rtf; }
    }

    public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType
    {
      get { return PropertyDefinitionMixedComparisonType.TextBased; }
    }
    
    public override Guid Id
    {
      get { return Guid.Empty; }
    }

    #endregion
  }
}
