/*
 * Declares a single event whose handlers receive a string argument along with the sender.
 */
using System;

namespace Welletec.GARVANEX.Console.Data.ErrorHandle
{
    public interface IExceptionNotificationService
    {
        event EventHandler<string> OnException;
    }
}
