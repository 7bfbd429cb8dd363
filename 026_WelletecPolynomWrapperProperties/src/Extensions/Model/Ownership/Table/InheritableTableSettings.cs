/*
 * Table settings that carry an Inherit flag and a back-reference to the structure item that owns
 * them, both kept in the data object. Every change is reported to the owning item through
 * OnTableSettingsChanged: with true after an Inherit change, and with false after other settings
 * changes and before deletion.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
    public class InheritableTableSettings : TableSettings, IInheritableTableSettings
    {
        private readonly IPropertiesModelRegistry _registry;

        public InheritableTableSettings(IInheritableTableSettingsData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        public new IInheritableTableSettingsData Data => (IInheritableTableSettingsData)base.Data;

        public override void OnTableSettingsChanged()
        {
            base.OnTableSettingsChanged();
            // The owner is told of the change with false, unlike the Inherit setter, which passes
            // true.
            StructureItem?.OnTableSettingsChanged(false);
        }

        public bool Inherit
        {
            get => Data.Inherit;
            set
            {
                if (Inherit == value)
                    return;

                // Catalog settings must keep inheriting, so only switching Inherit off is rejected
                // for them.
                if (StructureItem is IBaseCatalog && !value)
                    throw new CannotChangeTableSettingsInheritanceForCatalogException(StringResources
                        .OwnerCannotChangeTableSettingsInheritanceForCatalogException);

                Data.Inherit = value;
                StructureItem?.OnTableSettingsChanged(true);
            }
        }

        public IStructureItemWithTableSettings StructureItem
        {
            // The item is wrapped again from the stored data on every read; the setter stores only
            // the item's Data, and null clears it.
            get => (IStructureItemWithTableSettings)_registry.ModelObjectsFactory.Create(Data.StructureItem);
            set => Data.StructureItem = value?.Data;
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Changes to data members are relayed as property-change events under the same names
            // after the base handling.
            if (memberName == nameof(Inherit))
            {
                OnPropertyChanged(nameof(Inherit));
                return;
            }

            if (memberName == nameof(StructureItem))
            {
                OnPropertyChanged(nameof(StructureItem));
            }
        }

        public void PrepareDelete()
        {
            // The owner is notified before deletion so it can react while these settings still
            // exist.
            StructureItem?.OnTableSettingsChanged(false);
        }
    }
}
