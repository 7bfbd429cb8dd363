/*
 * GroupRight adds one boolean, IsOverridden, to StructureRight, reading it through RequestData and
 * writing it through SendData under the GroupRight.IsOverridden metadata key. SetValue and
 * GetValue resolve values by metadata index: each asks the base class first and handles
 * IsOverridden only when the base does not claim the index, returning false for any index neither
 * recognises.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System.ComponentModel;


namespace Welletec.Polynom.Api.Objects
{

    internal class GroupRight : StructureRight, IGroupRight, IStructureRight, IApiObject, IApiEntity, INotifyPropertyChanged
    {
        private bool _isOverridden;

        public GroupRight(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public bool IsOverridden
        {
            get => RequestData(Meta.GroupRight.IsOverridden, ref _isOverridden);
            set => SendData(Meta.GroupRight.IsOverridden, ref _isOverridden, value);
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Reached only after StructureRight declined the index; the cast expects a boxed bool
            // and throws otherwise.
            if (Meta.GroupRight.IsOverridden.Match(index))
            {
                _isOverridden = (bool)value;
                return true;
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.GroupRight.IsOverridden.Match(index))
            {
                value = _isOverridden;
                return true;
            }

            return false;
        }
    }

}
