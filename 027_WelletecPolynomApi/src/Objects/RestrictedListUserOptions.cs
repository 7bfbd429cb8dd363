/*
 * Client-side proxy for a server object holding a user's restricted-list choices: a read-only
 * collection of per-list options plus two boolean flags. Getters read values through RequestData
 * keyed by the metadata members. Setters push values through SendData. Both pass the backing field
 * by reference, so the helper works on the local copy. SetValue and GetValue map a member index to
 * those same fields, and they ask the base class first so inherited members are handled there.
 */
using Welletec.Polynom.Api.Collections;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal sealed class RestrictedListUserOptions : ApiObject, IRestrictedListUserOptions
    {
        /// <summary>
        /// Null until the first read of UserOptionsForRestrictedLists passes it to
        /// EnsureManagedCollection.
        /// </summary>
        private ManagedApiCollection _userOptionsForRestrictedLists;
        private bool _isSuitableForAllRestrictedLists;
        private bool _isWithoutAllRestrictedLists;

        public RestrictedListUserOptions(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public IApiReadOnlyCollection<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists
        {
            get
            {
                return  EnsureManagedCollection<IUserOptionsForRestrictedList>(Meta.Meta.RestrictedListUserOptions.UserOptionsForRestrictedLists, ref _userOptionsForRestrictedLists);
            }
        }

        public bool IsSuitableForAllRestrictedLists
        {
            get
            {
                return RequestData(Meta.Meta.RestrictedListUserOptions.IsSuitableForAllRestrictedLists, ref _isSuitableForAllRestrictedLists);
            }
            set
            {
                SendData(Meta.Meta.RestrictedListUserOptions.IsSuitableForAllRestrictedLists, ref _isSuitableForAllRestrictedLists, value);
            }
        }

        public bool IsWithoutAllRestrictedLists
        {
            get
            {
                return RequestData(Meta.Meta.RestrictedListUserOptions.IsWithoutAllRestrictedLists, ref _isWithoutAllRestrictedLists);
            }
            set
            {
                SendData(Meta.Meta.RestrictedListUserOptions.IsWithoutAllRestrictedLists, ref _isWithoutAllRestrictedLists, value);
            }
        }

        /// <summary>
        /// Returns true once some level of the class hierarchy has taken the value for this index.
        /// False tells the caller that no member known here owns the index. The (bool) casts unbox,
        /// and they throw InvalidCastException if the value is not a boxed bool.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // Both flags follow the same pattern: match the member's index, then store the value
            // in its field.
            if (Meta.Meta.RestrictedListUserOptions.IsSuitableForAllRestrictedLists.Match(index))
            {
                _isSuitableForAllRestrictedLists = (bool) value;
                return true;
            }

            if (Meta.Meta.RestrictedListUserOptions.IsWithoutAllRestrictedLists.Match(index))
            {
                _isWithoutAllRestrictedLists = (bool) value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of SetValue: returns the locally held flag for a matching index. The collection
        /// is not answered here, so its index falls through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.Meta.RestrictedListUserOptions.IsSuitableForAllRestrictedLists.Match(index))
            {
                value = _isSuitableForAllRestrictedLists;
                return true;
            }

            if (Meta.Meta.RestrictedListUserOptions.IsWithoutAllRestrictedLists.Match(index))
            {
                value = _isWithoutAllRestrictedLists;
                return true;
            }

            return false;
        }
    }
}
