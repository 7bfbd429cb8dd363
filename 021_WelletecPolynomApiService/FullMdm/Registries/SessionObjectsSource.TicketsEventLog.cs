namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// The tickets manager and the event log of the session's objects API, over the tickets and
    /// event log registries of the session.
    /// </summary>
    internal sealed partial class SessionObjectsSource
    {
        private EventLogRootSource? _eventLogRoot;

        public object TicketsManager => _registry.TicketsModelRegistry.TicketsManager;

        public object EventLogRoot => _eventLogRoot ??= new EventLogRootSource(_registry);

        public object CreateEventLogTree() => new EventLogTreeSource(_registry);
    }
}
