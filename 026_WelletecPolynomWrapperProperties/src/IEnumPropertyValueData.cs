/*
 * Declares an enumerated property value whose Value is one IEnumPropertyDefinitionItemData item
 * rather than a raw value.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumPropertyValueData : ISimpleRowPropertyValueData {
    IEnumPropertyDefinitionItemData Value { get; set; }
  }
}
