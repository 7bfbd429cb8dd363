/*
 * Wraps the data of one set-typed property value and exposes its members as model collections.
 * InnerItems mirrors the stored data collection. Items is derived from InnerItems in Position
 * order and is subscribed to the collection and to each item. Values derives the item strings from
 * Items and is subscribed to Items and to each item's Value. ClearInnerItems and AddInnerItem
 * write straight to the data. Matching and ordering are delegated to SetPropertyValueProxy, and
 * equality checks type and hash before a full comparison.
 */
using Polynom.Values;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set
{
    public class SetPropertyValue : PropertyValue, ISetPropertyValue
    {
        #region Variables
        private WeakReference<Common.Extensions.Model.Members.IStoredCollectionMember<ISetPropertyDefinitionItem>> _innerItemsMember;
        private WeakReference<ICalculatedCollectionMember<ISetPropertyDefinitionItem>> _itemsMember;
        /// <summary>
        /// Unlike the two weak references above, this member is held strongly once Values first
        /// creates it.
        /// </summary>
        private ICalculatedMember<List<string>> _valuesMember;
        #endregion Variables

        public SetPropertyValue(ISetPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) 
            : base(data, registry, subscriptionsManager){ }
        public Common.Extensions.Model.IModelCollection<ISetPropertyDefinitionItem> Items
        {
            // DeriveItems computes the collection, and SubscribeItems gives the publishers it is
            // subscribed to.
            get { return MembersFactory.EnsureCalculatedCollectionMember<ISetPropertyDefinitionItem>(ref _itemsMember, this, DeriveItems, SubscribeItems, nameof(Items)).Collection; }
        }
        public new ISetPropertyValueData Data
        {
            get { return (ISetPropertyValueData)base.Data; }
        }
        public Common.Extensions.Model.IModelCollection<ISetPropertyDefinitionItem> InnerItems
        {
            get { return MembersFactory.EnsureStoredCollectionMember(ref _innerItemsMember, (Engine.Core.Interfaces.IPublisherEnumerable<ISetPropertyDefinitionItemData>)Data.InnerItems, this, nameof(InnerItems)).Collection; }
        }
        public List<string> Values
        {
            get
            {
                // Created lazily on the first Values read and reused afterwards.
                if (_valuesMember is null)
                {
                    _valuesMember = MembersFactory.CreateCalculatedMemberWeakObject<List<string>>(this, DeriveValues, nameof(Values), SubscribeValues);
                }
                return _valuesMember.Value;
            }
        }
        private List<string> DeriveValues()
        {
            // Follows Items, so order is by Position: inner items "B" at position 2 and "A" at
            // position 1 give ["A", "B"].
            return Items.Select(x => x.Value).ToList();
        }
        private List<IPublisher> SubscribeValues()
        {
            // Items covers additions and removals, and each MemberProxy below covers a change to
            // one item's Value.
            var result = new List<IPublisher>() { Items };
            foreach (var item in Items)
            {
                result.Add(new Common.Extensions.Model.Members.MemberProxy(item, nameof(item.Value)));
            }
            return result;
        }

        #region Public interface

        public void ClearInnerItems()
        {
            // Edits the data collection directly, not the InnerItems wrapper.
            Data.InnerItems.Clear();
        }

        public void AddInnerItem(ISetPropertyDefinitionItem setPropertyDefinitionItem)
        {
            Data.InnerItems.Add(setPropertyDefinitionItem.Data);
        }

        public override PropertyDefinitionType GetPropertyValueType()
        {
            return PropertyDefinitionType.Set;
        }

        public override Common.Extensions.Model.MetaInformation.Common.PropertyValueProxy ToProxy()
        {
            // Built from InnerItems in stored order, not from the Position-ordered Items.
            return new Common.Extensions.Model.MetaInformation.SetPropertyValueProxy(InnerItems.Select(t => new EnumItem(t.Value)).ToArray(), this.Registry.CommonModelRegistry);
        }
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return Common.Extensions.Model.MetaInformation.SetPropertyValueProxy.Suited(this, operation, options, pattern);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return Common.Extensions.Model.MetaInformation.SetPropertyValueProxy.CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            var otherSetValue = otherValue as ISetValue;
            // The cheap type and hash checks come first, so SetValueTools.Equal runs only when
            // both pass.
            return otherSetValue != null && Hash == otherValue.Hash && SetValueTools.Equal(this, otherSetValue);
        }

        public IList<EnumItem> SetItems
        {
            // A new array is built on every get, in stored order.
            get { return InnerItems.Select(t => new EnumItem(t.Value)).ToArray(); }
        }
        public override byte[] ToBytes()
        {
            // These are the same bytes that SetPropertyDefinitionItem.UpdateValuesHashes hashes
            // into the data's Hash.
            return SetValueTools.GetBytes(this);

        }
        #endregion Public interface

        #region Helpers
        private IEnumerable<ISetPropertyDefinitionItem> DeriveItems()
        {
            // OrderBy is stable, so items with equal Position keep their stored order.
            return InnerItems.OrderBy(item => item.Position);
        }
        private IList<IPublisher> SubscribeItems()
        {
            // Both the collection and each item are returned, so adding, removing or changing any
            // item affects Items.
            var subs = new List<IPublisher>() { InnerItems };
            subs.AddRange(InnerItems);
            return subs;
        }
        #endregion
    }
}
