using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Вспомогательный класс для хранения ссылки на linkable-объекты
    /// </summary>
    internal class LinkedPropertyInfoImpl : ModelObjectImpl, ILinkedPropertyInfoImpl
    {
        /// <summary>
        /// Wraps a linked-property record for remote clients; the wrapped record is both passed to
        /// the base and kept typed here so members can be read without casts.
        /// </summary>
        internal LinkedPropertyInfoImpl(ObjectManager objectManager, ILinkedPropertyInfo fullMdmLinkedPropertyInfo)
            : base(objectManager, Meta.LinkedPropertyInfo, fullMdmLinkedPropertyInfo, true)
        {
            LinkedPropertyInfo = fullMdmLinkedPropertyInfo;
        }

        /// <summary>
        /// Получить ту же сущность из Polynom.
        /// </summary>
        public ILinkedPropertyInfo LinkedPropertyInfo { get; }

        /// <summary>
        /// Получить значение члена объекта по его номеру member.Id из Api.
        /// </summary>
        /// <param name="index">Номер члена объекта в рамках типа, к которому он принадлежит. Назначается генератором.</param>
        /// <param name="value">Значение члена объекта.</param>
        /// <returns>true, если удалось получить значение.</returns>
        protected override bool GetValue(byte index, out object value)
        {
            // Base members are resolved first, so an index the base claims never reaches the
            // type-specific branches below.
            if (base.GetValue(index, out value))
                return true;

            if (Meta.LinkedPropertyInfo.LinkDefinitionEnd.Match(index))
            {
                value = ObjectManager.GetApiObjectData(LinkedPropertyInfo.LinkDefinitionEnd);
                return true;
            }
            // Returning false for an unknown index lets a derived or calling layer try it.
            if (Meta.LinkedPropertyInfo.LinkableItem.Match(index))
            {
                value = ObjectManager.GetApiObjectData(LinkedPropertyInfo.LinkableItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Установить значение члена объекта по его номеру member.Id из Api.
        /// </summary>
        /// <param name="index">Номер члена объекта в рамках типа, к которому он принадлежит. Назначается генератором.</param>
        /// <param name="value">Значение члена объекта.</param>
        /// <returns>true, если удалось установить значение.</returns>
        protected override bool SetValue(byte index, object value)
        {
            // Base setters win for shared indexes; LinkDefinitionEnd has no branch here, so
            // writing it falls through and returns false.
            if (base.SetValue(index, value))
                return true;

            // read-only: LinkDefinitionEnd
            if (Meta.LinkedPropertyInfo.LinkableItem.Match(index))
            {
                var oldValue = LinkedPropertyInfo.LinkableItem;
                // A null payload resolves to a null linkable, which clears the link; the
                // assignment is skipped when the same instance is already set, avoiding a
                // redundant change notification.
                ILinkable val = ObjectManager.GetObjectImpl<ILinkableImpl>((ApiObjectData)value, true)?.Linkable;
                if (!ReferenceEquals(oldValue, val))
                    LinkedPropertyInfo.LinkableItem = val;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps wrapped-model property names to API member events; names not listed raise no
        /// type-specific event.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case "LinkDefinitionEnd":
                    EnqueuePropertyEvent(Meta.LinkedPropertyInfo.LinkDefinitionEnd);
                    break;
                case "LinkableItem":
                    EnqueuePropertyEvent(Meta.LinkedPropertyInfo.LinkableItem);
                    break;
            }
        }
    }
}
