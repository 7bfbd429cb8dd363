/*
 * Declares an element factory table and the link type that joins it to contract property sources,
 * in the same pattern the factory uses. A table has a string prefix and belongs to one factory. It
 * also owns its rows and its link objects.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties {
  /// <summary>
  /// Link object whose two settable ends are one contract property source and one table.
  /// </summary>
  public interface IElementFactoryTableContractPropertySource : ICoreObject { 
    IContractPropertySourceData CoreContractPropertySource { get; set; }
    IElementFactoryTableData ElementFactoryTable { get; set; }
  }
  public interface IElementFactoryTableData : IAbleToHaveIdData, IAbleToHaveNameData, IAbleToHaveAbsoluteCodeData, IStructureItemWithTableSettingsData, IOwnerScopeData, IConceptAppointerData {

    string Prefix { get; set; }

    ICoreObjectWrapperCollection<IContractPropertySourceData> CoreContractPropertySource { get; }
    /// <summary>
    /// Ensure, Get and Remove take a source and return or remove its link object in
    /// ElementFactoryTableContractPropertySource, while CoreContractPropertySource lists the
    /// sources.
    /// </summary>
    IElementFactoryTableContractPropertySource EnsureRoleCoreContractPropertySource(IContractPropertySourceData obj);
    IElementFactoryTableContractPropertySource GetRoleCoreContractPropertySource(IContractPropertySourceData obj);
    bool RemoveRoleCoreContractPropertySource(IContractPropertySourceData obj);
    IElementFactoryData ElementFactory { get; set; }

    #region Owned classes.
    ICoreObjectWrapperCollection<IElementFactoryTableContractPropertySource> ElementFactoryTableContractPropertySource { get; }
    /// <summary>
    /// Each row refers back to this table through IElementFactoryTableRowData.ElementFactoryTable.
    /// </summary>
    ICoreObjectWrapperCollection<IElementFactoryTableRowData> ElementFactoryTableRows { get; }
    #endregion

  }
}
