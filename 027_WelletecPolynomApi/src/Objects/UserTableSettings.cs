/*
 * Extends TableSettings with a StructureItem reference, read through RequestData with its backing
 * field.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class UserTableSettings : TableSettings, IUserTableSettings
    {
        public UserTableSettings(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        private IStructureItemWithTableSettings _structureItem;
        public IStructureItemWithTableSettings StructureItem
        {
            get { return RequestData(Meta.UserTableSettings.StructureItem, ref _structureItem); }
        }

        /// <summary>
        /// Inherited indexes are handled by the base first, so only an otherwise unclaimed index
        /// can set _structureItem; anything else returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.UserTableSettings.StructureItem.Match(index))
            {
                _structureItem = (IStructureItemWithTableSettings)value;
                return true;
            }
            return false;
        }
    }
}
