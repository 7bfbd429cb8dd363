/*
 * Holds the hierarchical table-settings state of one API object: two flags, IsOverridden and
 * Inherit, and two IStructureItemWithTableSettings references, StructureItem and InheritedFrom.
 * Each getter goes through RequestData and each setter through SendData. Both are keyed by the
 * property's Meta.HierarchicalTableSettings descriptor, with the matching private field passed by
 * reference. SetValue and GetValue give the base class index-based access to these fields, and
 * each asks TableSettings first.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class HierarchicalTableSettings : TableSettings, IHierarchicalTableSettings
    {
        /// <summary>
        /// Per-property caches that start as false or null. SetValue writes them directly, and the
        /// properties pass them by reference to RequestData and SendData.
        /// </summary>
        private bool _isOverridden;
        private bool _inherit;
        private IStructureItemWithTableSettings _structureItem;
        private IStructureItemWithTableSettings _inheritedFrom;

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public HierarchicalTableSettings(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion
        #region Public properties

        /// <summary>
        /// Был ли отменен унаследованный объект IStructureItemWithTableSettings?
        /// </summary>
        public bool IsOverridden
        {
            // The getter returns RequestData(descriptor, ref field) and the setter calls
            // SendData(descriptor, ref field, value), so a property and its field must always use
            // the same descriptor.
            get { return RequestData(Meta.HierarchicalTableSettings.IsOverridden, ref _isOverridden); }
            set { SendData(Meta.HierarchicalTableSettings.IsOverridden, ref _isOverridden, value); }
        }
        /// <summary>
        /// Будет ли наследоваться настройка IStructureItemWithTableSettings?
        /// </summary>
        public bool Inherit
        {
            get { return RequestData(Meta.HierarchicalTableSettings.Inherit, ref _inherit); }
            set { SendData(Meta.HierarchicalTableSettings.Inherit, ref _inherit, value); }
        }

        /// <summary>
        /// Объект типа IStructureItemWithTableSettings.
        /// </summary>
        public IStructureItemWithTableSettings StructureItem
        {
            // StructureItem has no setter, and neither does InheritedFrom, so their fields change
            // only through SetValue or the by-reference RequestData call.
            get { return RequestData(Meta.HierarchicalTableSettings.StructureItem, ref _structureItem); }
        }

        /// <summary>
        /// Наследованный объект типа IStructureItemWithTableSettings.
        /// </summary>
        public IStructureItemWithTableSettings InheritedFrom
        {
            get { return RequestData(Meta.HierarchicalTableSettings.InheritedFrom, ref _inheritedFrom); }
        }

        #endregion

        #region Parent class

        /// <summary>
        /// An index claimed by TableSettings never reaches the checks below. A matched index stores
        /// the value with a direct cast, so a wrongly typed boxed value throws
        /// InvalidCastException. An index that no check matches returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if ((base.SetValue(index, value)))
                return true;
            if (Meta.HierarchicalTableSettings.IsOverridden.Match(index))
            {
                _isOverridden = (bool)value;
                return true;
            }
            if (Meta.HierarchicalTableSettings.Inherit.Match(index))
            {
                _inherit = (bool)value;
                return true;
            }
            if (Meta.HierarchicalTableSettings.StructureItem.Match(index))
            {
                _structureItem = (IStructureItemWithTableSettings)value;
                return true;
            }
            if (Meta.HierarchicalTableSettings.InheritedFrom.Match(index))
            {
                _inheritedFrom = (IStructureItemWithTableSettings)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same order as SetValue: the base answers first, then the two flag fields are
        /// matched. Any other index returns false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Meta.HierarchicalTableSettings.IsOverridden.Match(index))
            {
                value = _isOverridden;
                return true;
            }
            if (Meta.HierarchicalTableSettings.Inherit.Match(index))
            {
                value = _inherit;
                return true;
            }
            return false;
        }

        #endregion
    }
}
