/*
 * Declares an enumerated string property definition whose Items hold its IEnumStringItemData
 * choices, each pointing back through PropertyDefinition.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IEnumStringPropertyDefinitionData : IEnumWithDescriptionPropertyDefinitionData {
    ICoreObjectWrapperCollection<IEnumStringItemData> Items { get; }
  }
}
