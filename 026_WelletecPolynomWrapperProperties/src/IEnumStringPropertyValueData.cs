/*
 * Declares a string enumeration property value whose Value refers to one IEnumStringItemData
 * instead of holding a raw string.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumStringPropertyValueData : IEnumWithDescriptionPropertyValueData {
    IEnumStringItemData Value { get; set; }
  }
}
