namespace Welletec.Polynom.Api.Clients
{
    /// <summary>A cached answer to a licence check: whether access was given, and why not.</summary>
    public class DeltaData(TimeSpan timeSpan, string message, bool access)
    {
        public DateTime ExpiredTime { get; } = DateTime.UtcNow + timeSpan;

        public string Message { get; } = message;

        public bool Access { get; } = access;
    }

    /// <summary>
    /// A licence held by the session: the kind of client licence, or the protected module it
    /// opens. Only module licences can be given back to the server.
    /// </summary>
    internal sealed class DeltaInfo(DeltaDesc desc, Protection protection = Protection.None)
    {
        public DeltaDesc Desc { get; } = desc;

        public Protection Protection { get; } = protection;

        public bool CanReleased => Protection != Protection.None;

        /// <summary>Name of the licence's description in the error strings.</summary>
        public string ResourceName => Protection == Protection.None
            ? $"Lib{Desc.ToString().Replace("Delta", "")}DeltaInfo"
            : $"Lib{Protection}DeltaInfo";
    }
}
