/*
 * Exposes a lane as a proxy object whose properties are read through the base class's RequestData
 * and EnsureManagedCollection helpers. Each helper is keyed by a Meta.Lane descriptor and given a
 * private backing field by reference. Only User can be written, through SendData. AddAvailableUser
 * forwards a call through ProxyClient.Execute instead of touching a field. SetValue and GetValue
 * map a byte index to those backing fields, and the base class gets the first chance at every
 * index.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Collections;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Дорожка.
    /// </summary>
    internal class Lane : ApiObject, ILane
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="apiObjectMeta">Метаданные объекта.</param>
        /// <param name="objectId">Идентификатор.</param>
        public Lane(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Определение дорожки.
        /// </summary>
        public ILaneDefinition Definition
        {
            get
            {
                return RequestData(Meta.Lane.Definition, ref _definition);
            }
        }
        private ILaneDefinition _definition;

        /// <summary>
        /// Элементы деловых процессов на дорожке. [readonly].
        /// </summary>
        public IApiReadOnlyCollection<IBusinessProcessItem> BusinessProcessItems
        {
            get
            {
                // The backing field is the non-generic ManagedApiCollection, so the element type
                // is supplied here at the call site rather than by the field.
                return EnsureManagedCollection<IBusinessProcessItem>(Meta.Lane.BusinessProcessItems, ref _businessProcessItems);
            }
        }
        private ManagedApiCollection _businessProcessItems;

        /// <summary>
        /// Исполнитель на дорожке.
        /// </summary>
        public IUser User
        {
            get
            {
                return RequestData(Meta.Lane.User, ref _user);
            }
            set
            {
                // The setter goes through SendData with the same descriptor and field the getter
                // reads, so a later read sees whatever SendData left in _user.
                SendData(Meta.Lane.User, ref _user, value);
            }
        }
        private IUser _user;

        /// <summary>
        /// Кандидаты на дорожке. [readonly].
        /// </summary>
        public IApiReadOnlyCollection<IUser> AvailableUsers
        {
            get
            {
                return EnsureManagedCollection<IUser>(Meta.Lane.AvailableUsers, ref _availableUsers);
            }
        }
        private ManagedApiCollection _availableUsers;

        /// <summary>
        /// Назначить кандидата на дорожке.
        /// </summary>
        /// <param name="user">Кандидат.</param>
        public void AddAvailableUser(IUser user)
        {
            // This does not modify _availableUsers directly; the request is sent with the
            // AddAvailableUserByUser descriptor, and the candidate is the only argument.
            ProxyClient.Execute<ILane>(this, Meta.Lane.AddAvailableUserByUser, user);
        }

        #region Дополнительные методы

        #region SetValue

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) { return true; }

            // The casts throw InvalidCastException if a matched index carries a value of another
            // type; null is stored as-is because both targets are interface types.
            if (Meta.Lane.Definition.Match(index)) { _definition = (ILaneDefinition)value; return true; }
            if (Meta.Lane.User.Match(index)) { _user = (IUser)value; return true; }

            // False means the index belongs to neither this class nor its base.
            return false;
        }

        #endregion

        #region GetValue

        /// <inheritdoc/>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) { return true; }

            // Among this class's own properties only User is answered here. Definition and both
            // collections fall through to false, and the stored user is returned through
            // GetStrongApiEntity rather than raw.
            if (Meta.Lane.User.Match(index)) { value = GetStrongApiEntity(_user); return true; }

            return false;
        }

        #endregion

        #endregion
    }
}
