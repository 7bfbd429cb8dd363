/*
 * Works out which inheritable table settings apply to a structure item and exposes them through
 * calculated members. The lookup walks up the parent chain from the item and stops at the first
 * settings that exist and inherit. Inherit, IsOverridden, the column definitions and the default
 * property qualifiers are each derived from those effective settings, and each is re-derived when
 * the publishers its subscribe method returns emit changes. Setting IsOverridden gives the item
 * settings of its own, seeded from the effective ones, or deletes them. Column definitions can
 * only be added or removed while the settings are overridden, and moves go straight to the
 * effective settings' data list.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Common.Subscriptions;
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
    public class HierarchicalTableSettings : IHierarchicalTableSettings
    {
        private readonly IPropertiesModelRegistry _registry;
        private IStructureItemWithTableSettings _structureItem;
        private ICalculatedMember<bool> _inheritMember;
        private ICalculatedMember<bool> _isOverriddenMember;
        /// <summary>
        /// Held only weakly; EnsureCalculatedCollectionMember receives this field by ref and fills
        /// it when the collection is read.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IPropertyQualifier>> _defaultPropertyQualifiersMember;
        private ICalculatedMember<IInheritableTableSettings> _structureItemTableSettingsMember;
        private WeakReference<ICalculatedCollectionMember<ITableColumnDefinition>> _tableColumnDefinitionsMember;

        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        public HierarchicalTableSettings(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        {
            SubscriptionsManager = subscriptionsManager;
            _registry = registry;
            // The id generator is keyed by the class name, and both parts of the returned id are
            // kept for the object's lifetime.
            var id = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(HierarchicalTableSettings));
            TypeId = id.TypeId;
            ObjectId = id.Id;
        }

        public ISubscriptionsManager SubscriptionsManager { get; }
        /// <summary>
        /// Built on first read from the derive, subscribe and reverse-derive delegates below, so
        /// assigning Inherit goes through ReverseDeriveInherit.
        /// </summary>
        private ICalculatedMember<bool> InheritMember => _inheritMember ??=
            MembersFactory.CreateCalculatedMember<bool>(this, DeriveInherit, nameof(Inherit),
                SubscribeInherit, ReverseDeriveInherit);

        public CoreObjectStorageType StorageType => CoreObjectStorageType.Permanent;

        public bool Inherit
        {
            get => InheritMember.Value;
            set => InheritMember.Value = value;
        }

        /// <summary>
        /// Assigning IsOverridden runs ReverseDeriveIsOverridden, which creates or deletes the
        /// item's own settings.
        /// </summary>
        private ICalculatedMember<bool> IsOverriddenMember => _isOverriddenMember ??=
            MembersFactory.CreateCalculatedMember<bool>(this, DeriveIsOverridden, nameof(IsOverridden),
                SubscribeIsOverridden, ReverseDeriveIsOverridden);

        public bool IsOverridden
        {
            get => IsOverriddenMember.Value;
            set => IsOverriddenMember.Value = value;
        }
        public IModelCollection<IPropertyQualifier> DefaultPropertyQualifiers => MembersFactory.EnsureCalculatedCollectionMember(ref _defaultPropertyQualifiersMember,
            this, DeriveDefaultPropertyQualifiers, SubscribeDefaultPropertyQualifiers).Collection;

        public IStructureItemWithTableSettings StructureItem
        {
            get => _structureItem;
            set
            {
                _structureItem = value;
                // A change event is emitted on every assignment, even of the same item, so each
                // member that watches StructureItem through a MemberProxy is re-derived.
                OnPropertyChanged(nameof(StructureItem));
            }
        }
        private ICalculatedMember<IInheritableTableSettings> StructureItemTableSettingsMember => _structureItemTableSettingsMember ??=
            MembersFactory.CreateCalculatedMemberWeakModelObject(this, DeriveStructureItemTableSettings,
                SubscribeStructureItemTableSettings, nameof(StructureItemTableSettings));

        public IInheritableTableSettings StructureItemTableSettings => StructureItemTableSettingsMember.Value;

        /// <summary>
        /// This is the item that owns the effective settings: the item itself when overridden,
        /// otherwise the ancestor at which the upward walk stopped.
        /// </summary>
        public IStructureItemWithTableSettings InheritedFrom => StructureItemTableSettings.StructureItem;
        public int ObjectId { get; }
        public short TypeId { get; }

        public IModelCollection<ITableColumnDefinition> TableColumnDefinitions => MembersFactory.EnsureCalculatedCollectionMember(ref _tableColumnDefinitionsMember,
            this, DeriveTableColumnDefinitions, SubscribeTableColumnDefinitions).Collection;


        public ITableColumnDefinition AddTableColumnDefinition(IPropertyQualifier propertyQualifier)
        {
            // Once the settings are overridden, the effective settings are the item's own, because
            // the derive step returns them first, so new columns never land on an ancestor.
            if (!IsOverridden)
                throw new CannotCreateTableColumnDefinitionForNotOverriddenTableSettingsException(StringResources.OwnerCannotCreateTableColumnDefinitionForNotOverriddenTableSettingsException);

            return StructureItemTableSettings.EnsureRolePropertyQualifier(propertyQualifier);
        }

        public bool CanRemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition)
        {
            return IsOverridden && TableColumnDefinitions.Contains(tableColumnDefinition);
        }

        public void RemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition)
        {
            // The overridden check runs before the membership check, so an inherited column
            // reports the not-overridden error rather than the wrong-owner error.
            if (!IsOverridden)
                throw new CannotRemoveTableColumnDefinitionForNotOverriddenTableSettingsException(StringResources.OwnerCannotRemoveTableColumnDefinitionForNotOverriddenTableSettingsException);
            if (!TableColumnDefinitions.Contains(tableColumnDefinition))
                throw new CannotRemoveTableColumnDefinitionFromAnotherTableSettingsException(StringResources.OwnerCannotRemoveTableColumnDefinitionFromAnotherTableSettingsException);

            tableColumnDefinition.Delete();
        }


        public int GetTableColumnDefinitionPosition(ITableColumnDefinition tableColumnDefinition)
        {
            if (tableColumnDefinition == null)
                return -1;
            // The position is looked up by the definition's Data in the effective settings' data
            // list, which is the list that MoveTableColumnDefinition reorders.
            return StructureItemTableSettings.Data.TableColumnDefinitionData.IndexOf(tableColumnDefinition.Data);
        }

        public void MoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition, int newPosition)
        {
            if (tableColumnDefinition == null)
                return;
            int oldPosition = GetTableColumnDefinitionPosition(tableColumnDefinition);
            // The old index comes from the same data list, so the move reorders the entries
            // directly and the TableColumnDefinitions collection follows through its subscription
            // to that list.
            StructureItemTableSettings.Data.TableColumnDefinitionData.Move(oldPosition, newPosition);
        }

        #region PRIVATE

        private IEnumerable<IPropertyQualifier> DeriveDefaultPropertyQualifiers()
        {
            // Explicit columns win; for example, two defined columns give their two qualifiers
            // even when the item also has appointed concepts.
            if (TableColumnDefinitions.Any())
            {
                return TableColumnDefinitions.Select(definition => definition.PropertyQualifier);
            }

            if (StructureItem is IConceptAppointer conceptAppointer)
            {
                // Without columns, the property sources of all appointed concepts are merged, and
                // Distinct drops a source shared by two concepts.
                return conceptAppointer.AllAppointedConcepts.SelectMany(concept => concept.Concept.ConceptPropertySources).Distinct();
            }
            return Array.Empty<IPropertyQualifier>();
        }

        private bool DeriveInherit()
        {
            // With no effective settings this gives false, not an exception.
            return StructureItemTableSettings?.Inherit == true;
        }

        private bool DeriveIsOverridden()
        {
            // Overridden means the item holds settings of its own, whether or not they inherit.
            return StructureItem.TableSettingsStorable != null;
        }

        private IInheritableTableSettings DeriveStructureItemTableSettings()
        {
            if (StructureItem == null)
                return null;
            var structureItem = StructureItem;
            if (structureItem.TableSettingsStorable != null)
                return structureItem.TableSettingsStorable;
            // The starting item has no own settings, so the first pass moves to its parent. For
            // the chain A (none), B (Inherit false), C (Inherit true) the walk returns C's
            // settings. If the root is reached first, the root's settings are returned as they
            // are, even when they are null or do not inherit.
            while (structureItem.TableSettingsStorable == null || !structureItem.TableSettingsStorable.Inherit)
            {
                if (structureItem.ParentStructureItemWithTableSettings == null)
                {
                    break;
                }
                structureItem = structureItem.ParentStructureItemWithTableSettings;
            }


            return structureItem.TableSettingsStorable;
        }

        private IEnumerable<ITableColumnDefinition> DeriveTableColumnDefinitions()
        {
            var role = StructureItemTableSettings as ITableSettings;
            // Effective settings that are not ITableSettings are treated the same as missing
            // settings and give an empty sequence.
            return role?.TableColumnDefinitionData ?? (IEnumerable<ITableColumnDefinition>)Array.Empty<ITableColumnDefinition>();
        }

        private bool ReverseDeriveInherit(bool value)
        {
            // The write goes to the effective settings, which are the item's own only when it is
            // overridden; otherwise an ancestor's flag changes.
            StructureItemTableSettings.Inherit = value;
            return true;
        }

        private bool ReverseDeriveIsOverridden(bool value)
        {
            // Returning false for an unchanged value means no settings are created or deleted.
            if (value == IsOverridden)
                return false;
            // A catalog must keep its own settings, so only the switch to non-overridden is
            // blocked for it.
            if (StructureItem is IBaseCatalog && !value)
                throw new CannotChangeTableSettingsIsOverriddenForCatalogException(StringResources
                    .OwnerCannotChangeTableSettingsIsOverriddenForCatalogException);

            if (!value)
            {
                StructureItem.TableSettingsStorable.Delete();
            }
            else
            {
                // The new settings are seeded from whatever currently applies, which is null when
                // neither the item nor any ancestor has settings.
                var tableSettings = StructureItemTableSettings; 
                var newTableSettings =
                    _registry.OwnershipPackageRegistry.CreateInheritableTableSettings(tableSettings);
                StructureItem.TableSettingsStorable = newTableSettings;
            }

            return true;
        }

        private IList<IPublisher> SubscribeDefaultPropertyQualifiers()
        {
            var result = new List<IPublisher>
            {
                new MemberProxy(this, nameof(TableColumnDefinitions), SubscriptionMode.Hard),
                new MemberProxy(this, nameof(StructureItem), SubscriptionMode.Hard)
            };
            if (StructureItem is IConceptAppointer conceptAppointer)
            {
                result.Add(new MemberProxy(conceptAppointer, nameof(IConceptAppointer.AllAppointedConcepts),
                    SubscriptionMode.Hard));
                // Each concept is watched as listed at subscribe time; a newly appointed concept
                // is picked up because AllAppointedConcepts is watched as well.
                result.AddRange(conceptAppointer.AllAppointedConcepts.Select(appointedConcept =>
                    new MemberProxy(appointedConcept.Concept, nameof(appointedConcept.Concept.ConceptPropertySources),
                        SubscriptionMode.Hard)));
            }

            return result;
        }

        private IPublisher SubscribeInherit()
        {
            return new MemberProxy(this, nameof(StructureItemTableSettings), SubscriptionMode.Hard);
        }

        private IPublisher SubscribeIsOverridden()
        {
            return new MemberProxy(StructureItem, nameof(StructureItem.TableSettingsStorable), SubscriptionMode.Hard);
        }

        private IList<IPublisher> SubscribeStructureItemTableSettings()
        {
            var result = new List<IPublisher>
            {
                new MemberProxy(this, nameof(StructureItem), SubscriptionMode.Hard)
            };

            var structureItem = StructureItem;
            // Every item up to the root is watched for its own settings, its parent link and,
            // where settings exist, their Inherit flag. Those are all the values the upward walk
            // can read, so any re-parenting or flag change re-derives the effective settings.
            while (structureItem != null)
            {
                result.Add(new MemberProxy(structureItem, nameof(structureItem.TableSettingsStorable),
                    SubscriptionMode.Hard));
                result.Add(new MemberProxy(structureItem, nameof(structureItem.ParentStructureItemWithTableSettings),
                    SubscriptionMode.Hard));
                var tableSettings = structureItem.TableSettingsStorable;
                if (tableSettings != null)
                {
                    result.Add(new MemberProxy(tableSettings, nameof(IInheritableTableSettings.Inherit),
                        SubscriptionMode.Hard));
                }

                structureItem = structureItem.ParentStructureItemWithTableSettings;
            }

            return result;
        }

        private IList<IPublisher> SubscribeTableColumnDefinitions()
        {
            // With no effective settings only StructureItemTableSettings itself is watched, so the
            // columns are derived again once settings apply.
            if (StructureItemTableSettings == null)
                return new List<IPublisher> { new MemberProxy(this, nameof(StructureItemTableSettings), SubscriptionMode.Hard) };

            return new List<IPublisher>
            {
                new MemberProxy(this, nameof(StructureItemTableSettings), SubscriptionMode.Hard),
                StructureItemTableSettings.TableColumnDefinitionData
            };
        }

        public void SignAllDerived()
        {
            // The effective settings are subscribed first; the derive and subscribe delegates of
            // InheritMember both read them.
            StructureItemTableSettingsMember.SubscribeValue();
            InheritMember.SubscribeValue();
            IsOverriddenMember.SubscribeValue();
        }

        #endregion PRIVATE
        public bool WriteAccess => true;
        private void OnPropertyChanged(string propertyName)
        {
            EmitEvent(new PropertyChangedEvent(propertyName));
        }

        #region IPublisher

        public bool CanEmit { get => true; set { } }

        public IEnumerable<ISubscriber> Subscribers{get;set;}

        public void EmitEvent(Event anEvent)
        {
            SubscriptionsManager?.EmitEvent(this, anEvent);
            // An object detached forever drops all its subscribers after the event has been
            // forwarded through the manager.
            if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.DetachedForever)
                this.UnSubscribeAllSubscribers();
        }

        #endregion
    }
}
