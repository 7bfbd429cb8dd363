/*
 * Exposes a restricted-list options object's enabled flag, mandatory flag and restricted list as
 * properties. Each getter reads through RequestData with its private backing field passed by
 * reference, and the one setter writes through SendData. SetValue and GetValue map a byte index to
 * those fields by testing each Meta.UserOptionsForRestrictedList entry's Match, after giving the
 * base ApiObject the first chance to handle the index.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal sealed class UserOptionsForRestrictedList : ApiObject, IUserOptionsForRestrictedList
    {
        public UserOptionsForRestrictedList(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return RequestData(Meta.UserOptionsForRestrictedList.IsEnabled, ref _isEnabled); }
            set { SendData(Meta.UserOptionsForRestrictedList.IsEnabled, ref _isEnabled, value); }
        }

        private bool _isMandatory;
        public bool IsMandatory
        {
            get { return RequestData(Meta.UserOptionsForRestrictedList.IsMandatory, ref _isMandatory); }
        }

        private IRestrictedList _restrictedList;
        public IRestrictedList RestrictedList
        {
            get { return RequestData(Meta.UserOptionsForRestrictedList.RestrictedList, ref _restrictedList); }
        }

        /// <summary>
        /// Returns false only when neither the base class nor any of the three entries matches the
        /// index.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.UserOptionsForRestrictedList.IsEnabled.Match(index))
            {
                // The cast unboxes, so a null or non-bool value throws here rather than being
                // stored.
                _isEnabled = (bool)value;
                return true;
            }
            if (Meta.UserOptionsForRestrictedList.IsMandatory.Match(index))
            {
                _isMandatory = (bool)value;
                return true;
            }
            if (Meta.UserOptionsForRestrictedList.RestrictedList.Match(index))
            {
                _restrictedList = (IRestrictedList)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only IsEnabled, the one property with a setter, is reported here; other indexes fall
        /// through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.UserOptionsForRestrictedList.IsEnabled.Match(index))
            {
                value = _isEnabled;
                return true;
            }
            return false;
        }
    }
}
