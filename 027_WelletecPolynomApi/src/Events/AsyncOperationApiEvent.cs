/*
 * Carries an asynchronous operation's state and completion percentage as an event on that
 * operation's identifier. Its value equality lets ApiEvent.UnionEvents, which uses LINQ Union,
 * collapse identical progress reports into one.
 */
using System;
using Welletec.Polynom.Api.Enums;

namespace Welletec.Polynom.Api.Events
{
    /// <summary>
    /// Событие асинхронной операции
    /// </summary>
    public class AsyncOperationApiEvent : ApiEvent, IEquatable<AsyncOperationApiEvent>
    {
        /// <summary>
        /// Held as an int but read back through a byte cast, so only the low eight bits reach
        /// OperationState, while equality compares the full int.
        /// </summary>
        private readonly int _operationState;

        public AsyncOperationApiEvent(ApiObjectIdentifier operationIdentifier, int operationState, int percent) :
            base(operationIdentifier, ApiEventType.AsyncStateChanged)
        {
            _operationState = operationState;
            Percent = percent;
        }

        /// <summary>
        /// Состояние операции
        /// </summary>
        public AsyncOperationState OperationState => (AsyncOperationState) (byte) _operationState;

        /// <summary>
        /// Процент выполнения
        /// </summary>
        public int Percent { get; }

        public bool Equals(AsyncOperationApiEvent other)
        {
            return other != null && Identifier.Equals(other.Identifier) && _operationState == other._operationState &&
                   Percent == other.Percent;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AsyncOperationApiEvent);
        }

        public override int GetHashCode()
        {
            // Example: identifier hash 10, state byte 2 and percent 50 give 5690 + 982 + 50 =
            // 6722.
            return 569 * Identifier.GetHashCode() + 491 * (byte) OperationState + Percent;
        }
    }
}
