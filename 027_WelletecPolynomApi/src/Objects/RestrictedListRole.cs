/*
 * Represents a role entry of a restricted list, exposing a writable boolean Value and read-only
 * Role and RestrictedList links. The getters and setter pass a metadata descriptor and a backing
 * field to the inherited RequestData and SendData helpers. The SetValue and GetValue overrides map
 * a field index onto these backing fields, and the base class is tried first.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal sealed class RestrictedListRole : ApiObject, IRestrictedListRole
    {
        /// <summary>
        /// Backing fields for the three properties; only SetValue and the ref arguments in the
        /// accessors write them.
        /// </summary>
        private bool _value;
        private IRole _role;
        private IRestrictedList _restrictedList;

        #region Конструкторы
        public RestrictedListRole(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }
        #endregion

        #region IRestrictedListRole
        public bool Value
        {
            get { return RequestData(Meta.RestrictedListRole.Value, ref _value); }
            set { SendData(Meta.RestrictedListRole.Value, ref _value, value); }
        }
        public IRole Role
        {
            get { return RequestData(Meta.RestrictedListRole.Role, ref _role); }
        }
        public IRestrictedList RestrictedList
        {
            get { return RequestData(Meta.RestrictedListRole.RestrictedList, ref _restrictedList); }
        }
        #endregion IRestrictedListRole

        #region Переопределенные методы
        /// <summary>
        /// Returns false for an index that neither the base nor these three descriptors match; a
        /// null or mistyped value makes the casts throw.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            if (Meta.RestrictedListRole.Value.Match(index))
            {
                _value = (bool)value;
                return true;
            }
            if (Meta.RestrictedListRole.Role.Match(index))
            {
                _role = (IRole)value;
                return true;
            }
            if (Meta.RestrictedListRole.RestrictedList.Match(index))
            {
                _restrictedList = (IRestrictedList)value;
                return true;
            }
            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            // Beyond the base fields, only the Value index is answered here; Role and
            // RestrictedList indices return false.
            if (base.GetValue(index, out value)) return true;

            if (Meta.RestrictedListRole.Value.Match(index))
            {
                value = _value;
                return true;
            }
            return false;
        }
        #endregion Переопределенные методы
    }
}
