/*
 * Declares one double choice of an enumerated double property: its value, the definition it
 * belongs to, and the property values that select it.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumDoubleItemData : IEnumWithDescriptionItemData {
    double Value { get; set; }

  IEnumDoublePropertyDefinitionData PropertyDefinition { get; set; }
  #region Owned classes.
    ICoreObjectWrapperCollection<IEnumDoublePropertyValueData> PropValueEnum { get; }
  #endregion
  }
}
