/*
 * Declares an enum property value that points at one enum definition item through RowItem and
 * reports a string Value and an int Index.
 */
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum
{
  public interface IEnumPropertyValue : IPropertyValue, IPropertyValueCommon, IEnumValue
  {
    /// <summary>Внутренние данные объекта.</summary>
    IEnumPropertyValueData Data { get; }
    IEnumPropertyDefinitionItem RowItem { get; set; }
    /// <summary>
    /// No setter is declared here; RowItem is the member of this interface that can be set.
    /// </summary>
    string Value { get; }
    int Index { get; }
  }
}
