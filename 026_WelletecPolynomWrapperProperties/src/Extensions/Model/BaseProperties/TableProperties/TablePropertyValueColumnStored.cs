/*
 * Model object over the stored data of one table-value column, holding a custom measure unit and a
 * width. The owner value, the definition column and the measure unit are wrapped from data
 * references through registry factories on each read. Rights come from the owner table value's
 * data. Data member changes are re-raised as property changes, which the column wrapper listens
 * for.
 */
using Welletec.Polynom.Common.Extensions;
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
  public class TablePropertyValueColumnStored : ModelObject, ITablePropertyValueColumnStored
  {
    readonly IPropertiesModelRegistry _registry;

    ModelObjectRightChangedEventProvider _rightChangedEventProvider;

    public TablePropertyValueColumnStored(ITablePropertyValueColumnData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry) : base(data, subscriptionsManager, registry)
    {
      _registry = registry;
    }

    #region Data

    public new ITablePropertyValueColumnData Data => (ITablePropertyValueColumnData)base.Data;

    #endregion

    #region Properties

    #region Source Properties

    /// <summary>
    /// Obtained from the factory on each read, from the data's TablePropertyValue reference.
    /// </summary>
    public ITablePropertyValue OwnerValue => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyValue(Data.TablePropertyValue);

    public ITablePropertyDefinitionColumn TablePropertyDefinitionColumn => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyDefinitionColumn(Data.TablePropertyDefinitionColumn);

    #endregion

    #region Properties

    public IMeasureUnit MeasureUnit
    {
      get => _registry.MeasurementsModelRegistry.ModelObjectsFactory.CreateMeasureUnit(Data.MeasureUnit);
      // Stores the unit's data record; null clears it, which the column wrapper treats as the
      // basic unit.
      set => Data.MeasureUnit = value?.Data;
    }

    public int Width
    {
      get => Data.Width;
      set => Data.Width = value;
    }

    #endregion

    #endregion

    #region IModelObject

    public Right? CalculateRight()
    {
      if (OwnerValue?.Data == null)
      {
        // Without an owner or owner data, this returns a fixed Right built from true, true, false
        // and subscribes to nothing.
        return new Right(true, true, false);
      }
      ITablePropertyValueData data = OwnerValue.Data; // contract
      // The provider is built once, on the first call, and subscribes to the owner data seen at
      // that time.
      _rightChangedEventProvider ??= new ModelObjectRightChangedEventProvider(SubscriptionsManager, this).Action(provider => provider.SubscribeFor(data));  // contract
      return data.Right;
    }

    #endregion

    protected override void ProcessMemberChangedEvent(string memberName)
    {
      base.ProcessMemberChangedEvent(memberName);
      // Each data member change is forwarded as a PropertyChangedEvent under the same name, which
      // the column wrapper matches against MeasureUnit, Width and IsAlive.
      OnPropertyChanged(memberName); // ReSharper disable once ExplicitCallerInfoArgument
    }
  }
}
