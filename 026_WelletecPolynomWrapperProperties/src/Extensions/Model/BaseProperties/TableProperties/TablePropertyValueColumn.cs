/*
 * Runtime, unstored view of one column of a table property value, combining the column definition,
 * optional stored column data and an optional appointed-formula qualifier owned by the table
 * value. Stored data is looked up at construction and created through the owner only when Width or
 * MeasureUnit actually change. A formula qualifier is created only when a formula or a null
 * override is set. Formula and IsFormulaOverriddenByNull distinguish three states: no qualifier, a
 * qualifier with a formula, and a qualifier holding null. The object subscribes at highest
 * priority to the stored data, the qualifier and the definition column, and its handler turns
 * their events into PropertyChangedEvents for its own members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
  #region TablePropertyValueColumn

  public class TablePropertyValueColumn : ITablePropertyValueColumn
  {
    readonly IPropertiesModelRegistry _registry;

    ITablePropertyValueColumnStored _storedColumn;

    ICalculatedMember<bool> _isFormulaOverriddenByNullMember;

    #region Ctors

    public TablePropertyValueColumn(ITablePropertyValue ownerValue, ITablePropertyDefinitionColumn column, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
    {
      _registry = registry;
      // The object has no data record of its own, so TypeId and ObjectId come from the registry's
      // id generator.
      var simpleIdentifier = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("TablePropertyValueColumn");

      TypeId = simpleIdentifier.TypeId;
      ObjectId = simpleIdentifier.Id;

      OwnerValue = ownerValue;
      TablePropertyDefinitionColumn = column;
      SubscriptionsManager = subscriptionsManager;

      InitStoredColumn();

      EventProcessing = EventProcessingHandler;

      // Events from the owner's definition column reach EventProcessingHandler, which looks up the
      // stored data again if it is missing and re-raises MeasureUnit and Width.
      SubscribeTo(OwnerValue.Data.TablePropertyDefinitionColumn);
    }

    void InitStoredColumn()
    {
      // The lookup may give null when nothing is stored for this column; MeasureUnit, Width and
      // WriteAccess then fall back to defaults or to the owner.
      StoredColumn = OwnerValue.GetRoleTablePropertyDefinitionColumn(TablePropertyDefinitionColumn);
    }

    #endregion

    #region Source Properties

    public ITablePropertyValue OwnerValue { get; }

    public ITablePropertyDefinitionColumn TablePropertyDefinitionColumn { get; }

    #endregion

    #region Properties

    ITablePropertyValueColumnStored StoredColumn
    {
      get { return _storedColumn; }
      // A subscription is made only for a non-null value, so a column without stored data listens
      // to the definition column until data appears.
      set
      {
        _storedColumn = value;
        if (_storedColumn != null)
        {
          SubscribeTo(_storedColumn);
        }
      }
    }

    public IFormula Formula
    {
      get
      {
        // The getter subscribes to the current qualifier on each read so that later Formula
        // changes on it reach the handler. Null is returned both with no qualifier and with a
        // null-holding qualifier, so IsFormulaOverriddenByNull tells those cases apart.
        var formulaTarget = GetAppointedFormula();
        if (formulaTarget != null)
        {
          SubscribeTo(formulaTarget);
        }
        return formulaTarget?.Formula;
      }
      set
      {
        // A non-null formula, or null while an override is active, is stored in an ensured
        // qualifier. Null without an override removes the qualifier instead, leaving the column
        // with no formula of its own.
        if (value != null || IsFormulaOverriddenByNull)
        {
          EnsureAppointedFormula().Formula = value;
          if (value != null)
          {
            IsFormulaOverriddenByNull = false;
          }
        }
        else
        {
          OwnerValue.RemoveRoleFormulaTargetQualifier(TablePropertyDefinitionColumn);
        }
      }
    }

    IAppointedFormula GetAppointedFormula()
    {
      return OwnerValue.GetRoleFormulaTargetQualifier(TablePropertyDefinitionColumn);
    }

    /// <summary>
    /// A qualifier is created only when missing, and only a newly created one is subscribed here.
    /// </summary>
    IAppointedFormula EnsureAppointedFormula()
    {
      var appointedFormulaTarget = OwnerValue.GetRoleFormulaTargetQualifier(TablePropertyDefinitionColumn);
      if (appointedFormulaTarget == null)
      {
        appointedFormulaTarget = OwnerValue.EnsureRoleFormulaTargetQualifier(TablePropertyDefinitionColumn);
        SubscribeTo(appointedFormulaTarget);
      }
      return appointedFormulaTarget;
    }

    ICalculatedMember<bool> IsFormulaOverriddenByNullMember
    {
      get { return _isFormulaOverriddenByNullMember ?? (_isFormulaOverriddenByNullMember = _registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(this, DeriveIsFormulaOverriddenByNull, "IsFormulaOverriddenByNull", SubscribeIsFormulaOverriddenByNull, ReverseDeriveIsFormulaOverriddenByNull)); }
    }

    /// <summary>
    /// The flag recalculates when the owner's FormulaTargetQualifier publishes and, if a qualifier
    /// exists, when its Formula member changes through a hard proxy.
    /// </summary>
    IList<IPublisher> SubscribeIsFormulaOverriddenByNull()
    {
      var publishers = new List<IPublisher>
      {
        OwnerValue.FormulaTargetQualifier
      };
      var formulaTarget = GetAppointedFormula();
      if (formulaTarget != null)
      {
        publishers.Add(new MemberProxy(formulaTarget, "Formula", SubscriptionMode.Hard));  // ReSharper disable once ExplicitCallerInfoArgument
      }
      return publishers;
    }

    public bool IsFormulaOverriddenByNull
    {
      get { return IsFormulaOverriddenByNullMember.Value; }
      set { IsFormulaOverriddenByNullMember.Value = value; }
    }

    /// <summary>
    /// Returns false when nothing changes. Setting false removes the qualifier entirely; setting
    /// true ensures a qualifier and stores a null formula in it.
    /// </summary>
    bool ReverseDeriveIsFormulaOverriddenByNull(bool value)
    {
      if (value == IsFormulaOverriddenByNull)
      {
        return false;
      }
      if (value == false)
      {
        OwnerValue.RemoveRoleFormulaTargetQualifier(TablePropertyDefinitionColumn);
      }
      else
      {
        EnsureAppointedFormula().Formula = null;
      }
      return true;
    }

    /// <summary>
    /// True only when a qualifier exists and its formula is null; a missing qualifier counts as not
    /// overridden.
    /// </summary>
    bool DeriveIsFormulaOverriddenByNull()
    {
      var formulaTargetQualifier = OwnerValue.GetRoleFormulaTargetQualifier(TablePropertyDefinitionColumn);
      if (formulaTargetQualifier == null)
      {
        return false;
      }
      return formulaTargetQualifier.Formula == null;
    }
    
    public IMeasureUnit MeasureUnit
    {
      get
      {
        // For a double definition the default is the basic unit of its measure entity; any other
        // definition yields null once stored data exists.
        IMeasureUnit defaultUnit = null;
        IMeasureEntity definitionMeasureEntity = null;
        var propertyDefDouble = TablePropertyDefinitionColumn.GetPropertyDefinition() as IDoublePropertyDefinition;
        if (propertyDefDouble != null)
        {
          definitionMeasureEntity = propertyDefDouble.MeasureEntity;
          defaultUnit = definitionMeasureEntity.BasicUnit;
        }
        if (StoredColumn == null)
        {
          return defaultUnit;
        }
        if (propertyDefDouble == null)
        {
          return null;
        }
        var unit = StoredColumn.MeasureUnit;
        // A stored unit whose measure entity differs from the definition's, including a stored
        // null, falls back to the basic unit. The setter stores the basic unit as null, so it
        // reads back as the basic unit.
        if (!Equals(unit?.MeasureEntity, definitionMeasureEntity))
        {
          // если единица измерения не подходит к МЕ определения, берём по умолчанию
          return defaultUnit;
        }
        return unit;
      }
      set
      {
        var propertyDef = TablePropertyDefinitionColumn.GetPropertyDefinition() as IDoublePropertyDefinition;
        // A non-double definition silently accepts null and throws for any other unit.
        if (propertyDef is null)
        {
          if (value is null)
          {
            return;
          }
          throw new CannotSetMeasureUnitForNotDoubleTablePropertyValueColumnException(StringResources.CannotSetMeasureUnitForNotDouble);
        }
        var definitionMeasureEntity = propertyDef.MeasureEntity;
        if (value is not null && !Equals(value.MeasureEntity, definitionMeasureEntity))
        {
          throw new CannotSetMeasureUnitForTablePropertyValueColumnWithNotSuitableMeasureEntityException(StringResources.CannotSetMeasureUnitForTablePropertyValue);
        }

        // The basic unit is normalised to null, so stored data records only non-default units.
        if (ReferenceEquals(value, definitionMeasureEntity.BasicUnit))
        {
          value = null;
        }

        // не требует создания данных
        if (Equals(value, StoredColumn?.MeasureUnit))
        {
          return;
        }

        if (StoredColumn == null)
        {
          StoredColumn = EnsureData();
        }
        StoredColumn.MeasureUnit = value;

        // дочерние единицы в строках переводим в единицу данной колонки
        foreach (var row in OwnerValue.Rows)
        {
          // For each row, this finds the property whose contract source is this column, searching
          // own, linked, non-linked and dynamic-with-value properties and ignoring events, then
          // reassigns its value using this column's unit.
          var targetProperty = row.GetProperties(OwnerPropertiesOptions.IgnoreEvents
                                                  | OwnerPropertiesOptions.OwnProperties
                                                  | OwnerPropertiesOptions.LinkedProperties
                                                  | OwnerPropertiesOptions.NonLinkedProperties
                                                  | OwnerPropertiesOptions.DynamicWithValue)
                                    .FirstOrDefault(processingProperty => Equals(processingProperty.ContractPropertySource, TablePropertyDefinitionColumn));
          if (targetProperty != null)
          {
            // Reading the MeasureUnit getter rather than the assigned value turns a normalised
            // null back into the basic unit.
            targetProperty.Assign(targetProperty.Value, MeasureUnit);
          }
        }
      }
    }
    // Width

    public int Width
    {
      // Width is 0 when nothing is stored.
      get { return StoredColumn?.Width ?? 0; }
      set
      {
        // Unchanged widths never create stored data; for example, setting 0 on a column without
        // data returns immediately.
        if (value == Width)
        {
          return;
        }
        if (StoredColumn == null)
        {
          StoredColumn = EnsureData();
        }
        StoredColumn.Width = value;
      }
    }

    // WriteAccess

    public bool WriteAccess => StoredColumn?.WriteAccess ?? OwnerValue.WriteAccess;

    #endregion

    #region Methods
    private ITablePropertyValueColumnStored EnsureData()
    {
      // The owner creates the stored record for this column, or returns the existing one, and the
      // caller assigns it to StoredColumn so it is subscribed.
      return OwnerValue.EnsureRoleTablePropertyDefinitionColumn(TablePropertyDefinitionColumn);
    }

    void SubscribeTo(IPublisher publisher)
    {
      // All of this object's subscriptions use highest priority.
      this.SubscribeTo(publisher, new SubscriptionInfo(SubscriptionPriority.Highest));  // ReSharper disable once ExplicitCallerInfoArgument
    }

    void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      EmitEvent(new PropertyChangedEvent(propertyName));
    }

    /// <summary>
    /// Подписаться на все связи, которые образуют вычисляемые параметры
    /// Необходимо, чтобы события об изменении производных переменных при их получении помечались как обработанные
    /// </summary>
    public void SignAllDerived()
    {
      IsFormulaOverriddenByNullMember.SubscribeValue();
    }

    #endregion

    #region ISubscriber

    /// <summary>
    /// Emission is always allowed; the setter ignores assignments.
    /// </summary>
    public bool CanEmit
    {
      get { return true; }
      set { }
    }

    public IEnumerable<ISubscriber> Subscribers { get; set; }

    public void EmitEvent(Event anEvent)
    {
      // Without a subscriptions manager, events are not emitted.
      SubscriptionsManager?.EmitEvent(this, anEvent);
    }

    public ISubscriptionsManager SubscriptionsManager { get; }

    void EventProcessingHandler(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
    {
      // Changes to the stored column's MeasureUnit and Width are re-raised under this object's
      // member names, and its IsAlive change triggers a fresh lookup. On a formula qualifier,
      // Formula or IsAlive changes raise Formula.
      if (@event is PropertyChangedEvent changedEvent)
      {
        var memberName = changedEvent.PropertyName;
        if (Equals(publisher, StoredColumn))
        {
          switch (memberName)
          {
            case nameof(ITablePropertyValueColumnStored.MeasureUnit):
              OnPropertyChanged(nameof(MeasureUnit));
              break;
            case nameof(ITablePropertyValueColumnStored.Width):
              OnPropertyChanged(nameof(Width));
              break;
            case "IsAlive":
              InitStoredColumn();
              break;
          }
        }
        else if (publisher is IAppointedFormula)
        {
          switch (memberName)
          {
            case nameof(IAppointedFormula.Formula):
            case "IsAlive":
              OnPropertyChanged(nameof(Formula));
              break;
          }
        }
      }
      // Stored data may have been created elsewhere since the last lookup.
      if (StoredColumn == null)
      {
        InitStoredColumn();
      }
      // MeasureUnit and Width are raised for every incoming event, whatever its type or publisher.
      OnPropertyChanged(nameof(MeasureUnit));
      OnPropertyChanged(nameof(Width));
    }

    public IReadOnlyCollection<IPublisher> Publishers { get; set; }

    public EventProcessing EventProcessing { get; }

    #endregion

    #region IIdentificable

    public int ObjectId { get; }
    public short TypeId { get; }

    #endregion

    /// <summary>
    /// The column always reports persistent storage.
    /// </summary>
    public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;
  }

  #endregion
}
