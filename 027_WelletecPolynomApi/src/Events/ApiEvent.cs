using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.Enums;

namespace Welletec.Polynom.Api.Events
{
    /// <summary>
    /// Событие API
    /// </summary>
    public abstract class ApiEvent
    {
        /// <summary>
        /// Пустой список событий
        /// </summary>
        public static readonly IReadOnlyList<ApiEvent> EmptyEvents = new ApiEvent[0];

        /// <summary>
        /// Идентификатор широковещательного события
        /// </summary>
        public static readonly ApiObjectIdentifier BroadcastEvent = ApiObjectIdentifier.Empty;

        /// <summary>
        /// Идентификатор события обратного вызова
        /// </summary>
        public static readonly ApiObjectIdentifier CallbackEvent = new ApiObjectIdentifier(ObjectType.Callback, -1);

        private readonly int _eventType;

        /// <summary>
        /// Событие API
        /// </summary>
        protected ApiEvent(ApiObjectIdentifier identifier, ApiEventType eventType)
        {
            Identifier = identifier;
            // Stored narrowed to a byte, so only values 0..255 round-trip through EventType.
            _eventType = (byte) eventType;
        }

        /// <summary>
        /// Идентификатор объекта, на котором возникло событие
        /// </summary>
        public ApiObjectIdentifier Identifier { get; }

        /// <summary>
        /// Тип события
        /// </summary>
        public ApiEventType EventType => (ApiEventType) (byte) _eventType;

        /// <summary>
        /// Регистрация объектов события
        /// </summary>
        internal virtual void RegisterObjects(ProxyClient proxyClient)
        {
        }

        /// <summary>
        /// Объединить списки событий
        /// </summary>
        public static IReadOnlyList<ApiEvent> UnionEvents(IReadOnlyList<ApiEvent> events,
            IReadOnlyList<ApiEvent> moreEvents)
        {
            // May return either input list itself, or null when both are null or empty, rather
            // than a new list.
            if (events == null || events.Count == 0)
                return moreEvents;
            if (moreEvents == null || moreEvents.Count == 0)
                return events;
            // Union removes duplicates using the events' own Equals, so subclasses with value
            // equality merge equal events.
            return events.Union(moreEvents).ToList();
        }
    }
}
