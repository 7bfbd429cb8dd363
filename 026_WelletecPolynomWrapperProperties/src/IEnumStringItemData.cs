/*
 * Declares one string choice of an enumerated string property: its value, the definition it
 * belongs to, and the property values that select it.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumStringItemData : IEnumWithDescriptionItemData {
    string Value { get; set; }

  IEnumStringPropertyDefinitionData PropertyDefinition { get; set; }
  #region Owned classes.
    ICoreObjectWrapperCollection<IEnumStringPropertyValueData> PropValueEnum { get; }
  #endregion
  }
}
