/*
 * A list entry of an enumeration property definition, backed by IEnumPropertyDefinitionItemData.
 * Its owning definition is rebuilt through the model-objects factory from the stored data
 * reference each time it is read. When values change, every enum property value that points at
 * this entry gets a hash recomputed from the entry's Value.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum
{
  /// <summary>
  /// Element of list of enumeration property definition.
  /// </summary>
  /// <inheritdoc cref="IEnumPropertyDefinitionItem"/>
  public class EnumPropertyDefinitionItem : SimpleRowPropertyDefinitionItem, IEnumPropertyDefinitionItem
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="data">Data storage.</param>
    /// <param name="registry">Model registry.</param>
    /// <param name="subscriptionsManager">Subscriptions functionality.</param>
    /// <exception cref="System.ArgumentNullException">data or registry is null.</exception>
    public EnumPropertyDefinitionItem(IEnumPropertyDefinitionItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
    }

    /// <summary>
    /// Narrows the base data to the enum item data interface passed to the constructor.
    /// </summary>
    public new IEnumPropertyDefinitionItemData Data => (IEnumPropertyDefinitionItemData)base.Data;

    /// <summary>
    /// There is no caching, so each read asks the factory again for a definition built from
    /// Data.PropertyDefinition.
    /// </summary>
    public IEnumPropertyDefinition PropertyDefinition => Registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumPropertyDefinition(Data.PropertyDefinition);

    protected override void UpdateValuesHashes()
    {
      // Every linked value receives the same hash, taken from this entry's Value bytes rather than
      // from the value data itself; if the collection is empty, nothing changes.
      foreach (IEnumPropertyValueData enumPropertyValueData in Data.EnumPropertyValue)
      {
        ((IPropValueData)enumPropertyValueData).Hash = PropertyValueProxy.ComputeIntHash(EnumValueTools.GetBytes(Value));
      }
    }

    /// <summary>
    /// Both row views return the same enum definition, so the row and simple-row logic in the base
    /// class works against it.
    /// </summary>
    protected override IRowPropertyDefinition RowPropertyDefinition => PropertyDefinition;
    protected override ISimpleRowPropertyDefinition SimpleRowPropertyDefinition => PropertyDefinition;
  }
}
