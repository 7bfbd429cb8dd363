/*
 * Abstract base that wraps stored table settings and their ordered column definitions. Columns
 * live in the stored TableColumnDefinitionData collection, and TableColumnDefinitions is a
 * calculated collection derived from it and subscribed to it, so both hold the same items. Adding
 * goes through EnsureRolePropertyQualifier, which gives a newly created definition a fresh Guid.
 * Removal checks emptiness and membership before deleting the definition's data, and moves reorder
 * the stored list in place. OnTableSettingsChanged is an empty virtual hook raised after a new
 * definition gets its Id, after every role removal and after every real move, so subclasses can
 * react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
    public abstract class TableSettings : ModelObject, ITableSettings
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// These three members are filled on demand by the MembersFactory Ensure methods, which
        /// receive the references by ref.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IPropertyQualifier>> _propertyQualifierMember;
        private WeakReference<IStoredCollectionMember<ITableColumnDefinition>> _tableColumnDefinitionDataMember;
        private WeakReference<ICalculatedCollectionMember<ITableColumnDefinition>> _tableColumnDefinitionsMember;

        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        protected TableSettings(ITableSettingsData data, IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry) =>
            _registry = registry;

        public new ITableSettingsData Data => (ITableSettingsData)base.Data;

        /// <summary>
        /// Always an empty collection obtained from GetEmptyCollection.
        /// </summary>
        public IModelCollection<IPropertyQualifier> DefaultPropertyQualifiers => GetEmptyCollection<IPropertyQualifier>();

        public IModelCollection<IPropertyQualifier> PropertyQualifier =>
            MembersFactory
                .EnsureStoredCollectionMember(ref _propertyQualifierMember, Data.PropertyQualifier, this, "PropertyQualifier").Collection;

        /// <summary>
        /// The data layer returns the definition for the qualifier (a null qualifier is passed on
        /// as null data); only a definition that reports IsCreated and still has an empty Id gets a
        /// new Guid and fires the hook, so a definition that already has an Id is returned without
        /// notification.
        /// </summary>
        public ITableColumnDefinition EnsureRolePropertyQualifier(IPropertyQualifier obj)
        {
            var result = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateTableColumnDefinition(
                Data.EnsureRolePropertyQualifier(obj != null ? obj.Data : null));
            if (result.Data.IsCreated && ((IAbleToHaveIdData)result.Data).Id == Guid.Empty)
            {
                ((IAbleToHaveIdData)result.Data).Id = Guid.NewGuid();
                OnTableSettingsChanged();
            }
            return result;
        }
		
        /// <summary>
        /// Looks up the definition without creating it, assigning an Id or firing the hook.
        /// </summary>
        public ITableColumnDefinition GetRolePropertyQualifier(IPropertyQualifier obj) =>
            _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateTableColumnDefinition(Data.GetRolePropertyQualifier(obj != null ? obj.Data : null));

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj)
        {
            var result = Data.RemoveRolePropertyQualifier(obj != null ? obj.Data : null);
            // The hook fires whether or not anything was removed.
            OnTableSettingsChanged();
            return result;
        }

        public virtual void OnTableSettingsChanged()
        {
        }

        public IModelCollection<ITableColumnDefinition> TableColumnDefinitionData =>
            MembersFactory.EnsureStoredCollectionMember(ref _tableColumnDefinitionDataMember, Data.TableColumnDefinitionData, this,
                "TableColumnDefinitionData").Collection;

        public IModelCollection<ITableColumnDefinition> TableColumnDefinitions =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _tableColumnDefinitionsMember, this,
                    DeriveTableColumnDefinitions, SubscribeTableColumnDefinitions, "TableColumnDefinitions")
                .Collection;

        /// <summary>
        /// The derived collection is the stored collection itself, and the subscription below makes
        /// it follow every change there.
        /// </summary>
        private IEnumerable<ITableColumnDefinition> DeriveTableColumnDefinitions() => TableColumnDefinitionData;

        private IPublisher SubscribeTableColumnDefinitions() => TableColumnDefinitionData;

        /// <summary>
        /// Virtual so that UserTableSettings can reposition the new column after it has been
        /// ensured.
        /// </summary>
        public virtual ITableColumnDefinition AddTableColumnDefinition(IPropertyQualifier propertyQualifier) =>
            EnsureRolePropertyQualifier(propertyQualifier);

        /// <summary>
        /// Only checks membership; subclasses may add further conditions.
        /// </summary>
        public virtual bool CanRemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition) => TableColumnDefinitions.Contains(
            tableColumnDefinition);

        public virtual void RemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition)
        {
            // Emptiness is checked before membership, so a foreign column passed to empty settings
            // raises the empty-settings exception.
            if (!TableColumnDefinitions.Any())
            {
                throw new CannotDeleteTableColumnDefinitionsFromEmptySettingsException(
                    StringResources.OwnerCannotDeleteTableColumnDefinitionsFromEmptySettingsException);
            }

            if (!TableColumnDefinitions.Contains(tableColumnDefinition))
            {
                throw new CannotRemoveTableColumnDefinitionFromAnotherTableSettingsException(
                    StringResources.OwnerCannotRemoveTableColumnDefinitionFromAnotherTableSettingsException);
            }

            // Deletion is delegated to the definition, whose Delete removes its data; this method
            // does not raise OnTableSettingsChanged itself.
            tableColumnDefinition.Delete();
        }

        public int GetTableColumnDefinitionPosition(ITableColumnDefinition tableColumnDefinition) =>
            Data.TableColumnDefinitionData.IndexOf(tableColumnDefinition.Data);

        public void MoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition, int newPosition)
        {
            var startIndex = GetTableColumnDefinitionPosition(tableColumnDefinition);
            // Moving to the current position is a no-op and raises no notification.
            if (startIndex == newPosition)
            {
                return;
            }
            // Range checks on the two positions are left to the data collection's Move.
            Data.TableColumnDefinitionData.Move(startIndex, newPosition);
            OnTableSettingsChanged();
        }
    }
}
