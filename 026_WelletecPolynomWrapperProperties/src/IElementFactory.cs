/*
 * Declares an element factory and the link type that ties it to contract property sources.
 * LocationContractPropertySource lists the linked sources, and
 * ElementFactoryContractPropertySource holds the link objects themselves. The Ensure, Get and
 * Remove methods take a source and return or remove its link object. The factory also exposes its
 * tables, a group and template viewpoint table definitions.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties {
  /// <summary>
  /// Link object whose two settable ends are one factory and one contract property source.
  /// </summary>
  public interface IElementFactoryContractPropertySource : ICoreObject { 
    IElementFactoryData ElementFactory { get; set; }
    IContractPropertySourceData LocationContractPropertySource { get; set; }
  }
  public interface IElementFactoryData : IAbleToHaveIdData, IAbleToHaveCodeData, IAbleToHaveAbsoluteCodeData, IHavingSiblingsData, IStringAttributeOwnerData {
    ICoreObjectWrapperCollection<IElementFactoryContractPropertySource> ElementFactoryContractPropertySource { get; }
    /// <summary>
    /// Each table in this collection refers back to its factory through
    /// IElementFactoryTableData.ElementFactory.
    /// </summary>
    ICoreObjectWrapperCollection<IElementFactoryTableData> ElementFactoryTables { get; }
    IGroupData Group { get; set; }
    ICoreObjectWrapperCollection<IContractPropertySourceData> LocationContractPropertySource { get; }
    IElementFactoryContractPropertySource EnsureRoleLocationContractPropertySource(IContractPropertySourceData obj);
    IElementFactoryContractPropertySource GetRoleLocationContractPropertySource(IContractPropertySourceData obj);
    bool RemoveRoleLocationContractPropertySource(IContractPropertySourceData obj);
    ICoreObjectWrapperCollection<IViewpointTableDefinitionData> TemplateViewpointTableDefinitions { get; }
  }
}
