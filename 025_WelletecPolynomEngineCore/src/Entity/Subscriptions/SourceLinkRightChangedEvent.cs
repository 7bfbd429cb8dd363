namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Событие изменения права на источник связи.
    /// </summary>
    public class SourceLinkRightChangedEvent : RightChangedEvent
    {
        /// <summary>
        /// Both rights start at their defaults.
        /// </summary>
        public SourceLinkRightChangedEvent()
        {
        }
    }
}
