/*
 * Event with no payload, told apart from other events only by its type.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class AsyncOperationItemProcessedEvent : Event;
