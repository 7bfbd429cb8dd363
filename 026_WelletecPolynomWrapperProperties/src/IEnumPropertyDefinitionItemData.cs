/*
 * Declares one item of an enumerated property definition, with its owning
 * IEnumPropertyDefinitionData and the collection of IEnumPropertyValueData objects that refer to
 * this item.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumPropertyDefinitionItemData : ISimpleRowPropertyDefinitionItemData {

  #region Owned classes.
    ICoreObjectWrapperCollection<IEnumPropertyValueData> EnumPropertyValue { get; }
    IEnumPropertyDefinitionData PropertyDefinition { get; set; }
  #endregion
  }
}
