using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Объект модели данных.
    /// </summary>
    public interface IModelObject : ISubscriber, IPublisher, IStoreable, IAbleToDie
    {
        /// <summary>
        /// Уникальный идентификатор объекта в рамках типа и БД.
        /// </summary>
        CoreObjectIdentifier Identifier { get; }

        /// <summary>
        /// Объект.
        /// </summary>
        ICoreObject Data { get; }

        /// <summary>
        /// Состояние объекта.
        /// </summary>
        ObjectState ObjectState { get; }

        /// <summary>
        /// Признак только что созданного объекта.
        /// </summary>
        bool IsJustCreated { get; }

        /// <summary>
        /// Подписать производные объекты.
        /// </summary>
        void SignAllDerived();
    }
}
