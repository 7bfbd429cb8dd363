/*
 * Result of an API call: a state byte, the events it produced and an optional return value. RetVal
 * stays null when the two-argument constructor is used.
 */
using Welletec.Polynom.Api.Events;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.DataContract.Objects
{
    public class ApiResponse
    {
        public readonly IReadOnlyList<ApiEvent> Events;

        public readonly object? RetVal;

        /// <summary>
        /// Only the low four bits hold the result code, because IsOk and IsOperationError mask with
        /// 0xF. For example, 0x11 reads as an operation error and 0x10 as OK.
        /// </summary>
        public readonly byte State;

        public readonly static byte StateOk = 0;
        public readonly static byte OperationError = 1;

        public ApiResponse(byte state, IReadOnlyList<ApiEvent> events = null)
        {
            State = state;
            Events = events;
        }

        public ApiResponse(byte state, IReadOnlyList<ApiEvent> events, object? retVal)
        {
            State = state;
            Events = events;
            RetVal = retVal;
        }

        public bool IsOk => (State & 0xF) == StateOk;

        public bool IsOperationError => (State & 0xF) == OperationError;
    }
}
