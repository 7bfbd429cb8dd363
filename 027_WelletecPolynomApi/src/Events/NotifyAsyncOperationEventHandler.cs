/*
 * Handler signature taking the sender and an AsyncOperationApiEvent argument.
 */
using Welletec.Polynom.Api.Events;
using System;

namespace Welletec.Polynom.Api.Events
{
    public delegate void NotifyAsyncOperationEventHandler(Object sender, AsyncOperationApiEvent operationEvent);
}
