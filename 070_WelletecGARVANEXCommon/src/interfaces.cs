/*
 * Declares a waiter callback keyed by host id and wait subject, a factory returning
 * ConnectParamsy, and an interface raising a string change event.
 */
using Welletec.GARVANEX.Common;
using System;

namespace Welletec.GARVANEX.Common
{
    public delegate void WaiterAction(int hostId, Common.WAIT_SUBJECT subject);

    public interface IParamsFactory
    {
        ConnectParamsy CreateParams();
    }

    public interface INotificatedChanged
    {
        event EventHandler<string>? Changed;
    }
}
