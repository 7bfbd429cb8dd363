/*
 * Declares the base shared by the bool, double, int and string enumeration items, adding a
 * description text, an int Hash and a Guid BigHash.
 */
using System;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumWithDescriptionItemData : IRowPropertyDefinitionItemData {
    Guid BigHash { get; set; }
    string Description { get; set; }
    int Hash { get; set; }
  }
}
