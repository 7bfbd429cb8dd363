/*
 * Declares an int enumeration property value whose Value refers to one IEnumIntItemData instead of
 * holding a raw int.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumIntPropertyValueData : IEnumWithDescriptionPropertyValueData {
    IEnumIntItemData Value { get; set; }
  }
}
