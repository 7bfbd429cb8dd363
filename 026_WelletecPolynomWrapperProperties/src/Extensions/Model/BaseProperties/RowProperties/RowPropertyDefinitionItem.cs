/*
 * Abstract model object for one item in a row property definition. Its position is a calculated
 * member: it is derived as the item's index in the owning definition's Items, recalculated
 * whenever Items publishes, and writing it moves the item through ItemsMove. Delete hands removal
 * to the data layer. Rights come from the registry's shared definitions-security data rather than
 * from the item itself. Subclasses must supply RowPropertyDefinition, which the position logic
 * depends on.
 */
using Welletec.Polynom.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties
{
  /// <summary>
  /// Вспомогательный объект, описывающий позицию строки (<see cref="IRowPropertyDefinitionItem"/>)
  /// </summary>
  public abstract class RowPropertyDefinitionItem : ModelObject, IRowPropertyDefinitionItem
  {
    #region Fields

    protected readonly IPropertiesModelRegistry Registry;
    protected readonly IMembersFactory CollectionWrappersFactory;

    #endregion

    #region Ctor

    public RowPropertyDefinitionItem(IRowPropertyDefinitionItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) 
      : base(data, subscriptionsManager, registry)
    {
      Registry = registry;
      // The members factory comes from the common registry and is used only when Position is first
      // touched.
      this.CollectionWrappersFactory = Registry.CommonModelRegistry.MembersFactory;
    }

    #endregion

    #region Data

    public new IRowPropertyDefinitionItemData Data => (IRowPropertyDefinitionItemData)base.Data;

    #endregion

    #region Properties

    ICalculatedMember<int> _positionMember;

    /// <summary>
    /// Created lazily on first access and cached, so the derive, subscribe and reverse-derive
    /// delegates are bound once per item.
    /// </summary>
    ICalculatedMember<int> PositionMember => _positionMember ?? (_positionMember = CollectionWrappersFactory.CreateCalculatedMember<int>(this, DerivePosition, nameof(Position), SubscribePosition, ReverseDerivePosition));

    /// <summary>
    /// Takes a snapshot list of Items and returns this item's index, so the third item gives 2. If
    /// the item is absent, IndexOf gives -1.
    /// </summary>
    int DerivePosition()
    {
      // contract: RowPropertyDefinition всегда не null, т.к. этот объект скрыт
      return RowPropertyDefinition.Items.ToList().IndexOf(this);
    }

    /// <summary>
    /// Returns false and moves nothing when the value already equals the current index. Otherwise
    /// it moves the item, so setting 0 on an item at index 2 calls ItemsMove(2, 0).
    /// </summary>
    bool ReverseDerivePosition(int value)
    {
      var position = Position;
      if (position == value)
      {
        return false;
      }
      RowPropertyDefinition.ItemsMove(position, value);
      return true;
    }

    /// <summary>
    /// The member recalculates whenever the Items collection publishes an event, so reordering done
    /// elsewhere refreshes Position.
    /// </summary>
    IList<IPublisher> SubscribePosition()
    {
      return new List<IPublisher> { RowPropertyDefinition.Items };
    }

    public int Position
    {
      get { return PositionMember.Value; }
      set { PositionMember.Value = value; }
    }

    #endregion

    #region IRowPropertyDefinitionItem

    IRowPropertyDefinition IRowPropertyDefinitionItem.PropertyDefinition => RowPropertyDefinition;

    #endregion

    #region IDeleteable

    public void Delete()
    {
      Data.PrivateDelete();
    }

    #endregion

    #region IObjectWithCalculatableRight

    ModelObjectRightChangedEventProvider _rightChangedEventProvider;

    public Right? CalculateRight()
    {
      // The provider is built once, on the first call, and subscribes to the definitions-security
      // data so that right changes are raised for this item. The returned right is shared by every
      // item, not computed per item.
      _rightChangedEventProvider ??= new ModelObjectRightChangedEventProvider(SubscriptionsManager, this).Action(provider => provider.SubscribeFor(Registry.DefinitionsSecurity.Data));  // contract
      return Registry.DefinitionsSecurity.Data.Right;
    }

    #endregion

    #region IAbleToHaveId

    public Guid Id
    {
      get => Data.Id;
      set => Data.Id = value;
    }

    #endregion

    protected abstract IRowPropertyDefinition RowPropertyDefinition { get; }
  }
}
