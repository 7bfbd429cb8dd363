/*
 * Declares one bool choice of an enumerated bool property: its value, the definition it belongs
 * to, and the property values that select it.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumBoolItemData : IEnumWithDescriptionItemData {
    bool Value { get; set; }

  IEnumBoolPropertyDefinitionData PropertyDefinition { get; set; }
  #region Owned classes.
    ICoreObjectWrapperCollection<IEnumBoolPropertyValueData> PropValueEnum { get; }
  #endregion
  }
}
