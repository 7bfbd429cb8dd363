/*
 * Declares one int choice of an enumerated int property: its value, the definition it belongs to,
 * and the property values that select it.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumIntItemData : IEnumWithDescriptionItemData {
    int Value { get; set; }

  IEnumIntPropertyDefinitionData PropertyDefinition { get; set; }
  #region Owned classes.
    ICoreObjectWrapperCollection<IEnumIntPropertyValueData> PropValueEnum { get; }
  #endregion
  }
}
