/*
 * Wraps a callback string as an event on a callback identifier.
 */
using System;
using Welletec.Polynom.Api.Enums;

namespace Welletec.Polynom.Api.Events
{
    /// <summary>
    /// Событие обратного вызова
    /// </summary>
    public class CallbackApiEvent : ApiEvent, IEquatable<CallbackApiEvent>
    {
        public CallbackApiEvent(ApiObjectIdentifier callbackIdentifier, string callback) : base(callbackIdentifier,
            ApiEventType.Callback)
        {
            Callback = callback;
        }

        /// <summary>
        /// Обратный вызов
        /// </summary>
        public string Callback { get; }

        public bool Equals(CallbackApiEvent other)
        {
            // Equality looks only at the callback text, so two events with the same string but
            // different identifiers compare equal here.
            return other != null && Callback == other.Callback;
        }
    }
}
