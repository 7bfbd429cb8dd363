/*
 * Exposes Closed and Faulted events for a channel's lifecycle.
 */
using System;

namespace Welletec.Polynom.Api.Interfaces
{    
    public interface IChannelEvents
    {
        event EventHandler Closed;

        event EventHandler Faulted;
    }
}
