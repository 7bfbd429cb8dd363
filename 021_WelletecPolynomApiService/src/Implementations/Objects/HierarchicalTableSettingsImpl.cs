/*
 * Wraps hierarchical table settings for index-based access, handling four members of its own after
 * the base class. The flags IsOverridden and Inherit can be read and written, while StructureItem
 * and InheritedFrom are references that can only be read. Change notifications for all four become
 * queued property events, and no operations are added beyond the base.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class HierarchicalTableSettingsImpl : TableSettingsImpl, IHierarchicalTableSettingsImpl
    {
        internal HierarchicalTableSettingsImpl(ObjectManager objectManager, Welletec.Polynom.Api.IHierarchicalTableSettings fullMdmHierarchicalTableSettings)
            : base(objectManager, Meta.HierarchicalTableSettings, fullMdmHierarchicalTableSettings)
        {
            HierarchicalTableSettings = fullMdmHierarchicalTableSettings;
        }
        public Welletec.Polynom.Api.IHierarchicalTableSettings HierarchicalTableSettings { get; }
        /// <summary>
        /// Only forwards to the base, since this type defines no operations of its own.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Each member is tested in turn after the base. The first match sets value and returns
        /// true, and an index no member claims returns false.
        /// </summary>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.HierarchicalTableSettings.IsOverridden.Match(index))
            {
                value = HierarchicalTableSettings.IsOverridden;
                return true;
            }
            
            if (Meta.HierarchicalTableSettings.Inherit.Match(index))
            {
                value = HierarchicalTableSettings.Inherit;
                return true;
            }
            
            // Object references are converted with ObjectManager.GetApiObjectData, unlike the two
            // flags above, which are returned as bools.
            if (Meta.HierarchicalTableSettings.StructureItem.Match(index))
            {
                value = ObjectManager.GetApiObjectData(HierarchicalTableSettings.StructureItem);
                return true;
            }
            
            if (Meta.HierarchicalTableSettings.InheritedFrom.Match(index))
            {
                value = ObjectManager.GetApiObjectData(HierarchicalTableSettings.InheritedFrom);
                return true;
            }
            return false;
        }
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Each flag expects a boxed bool and writes the wrapped settings only when the value
            // differs. StructureItem and InheritedFrom have no branch, so their indexes return
            // false.
            if (Meta.HierarchicalTableSettings.IsOverridden.Match(index))
            {
                if (HierarchicalTableSettings.IsOverridden != (bool)value)
                {
                    HierarchicalTableSettings.IsOverridden = (bool)value;
                }
                return true;
            }
            
            if (Meta.HierarchicalTableSettings.Inherit.Match(index))
            {
                if (HierarchicalTableSettings.Inherit != (bool)value)
                {
                    HierarchicalTableSettings.Inherit = (bool)value;
                }
                return true;
            }
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string? propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Property names without a case are ignored after the base has processed them.
            // StructureItem and InheritedFrom still raise events, even though SetValue cannot
            // change them.
            switch (propertyName)
            {
                case nameof(HierarchicalTableSettings.IsOverridden):
                    EnqueuePropertyEvent(Meta.HierarchicalTableSettings.IsOverridden);
                    break;

                case nameof(HierarchicalTableSettings.Inherit):
                    EnqueuePropertyEvent(Meta.HierarchicalTableSettings.Inherit);
                    break;

                case nameof(HierarchicalTableSettings.StructureItem):
                    EnqueuePropertyEvent(Meta.HierarchicalTableSettings.StructureItem);
                    break;

                case nameof(HierarchicalTableSettings.InheritedFrom):
                    EnqueuePropertyEvent(Meta.HierarchicalTableSettings.InheritedFrom);
                    break;
            }
        }
    }
}
