/*
 * Declares HTTP versions as bits; combined members OR them, for example 1 | 2 = 3.
 */
namespace ProtoActorChannelSettings.Settings
{
    public enum HttpProtocols
    {
        None = 0,
        Http1 = 1,
        Http2 = 2,
        Http1AndHttp2 = 3,
        Http3 = 4,
        Http1AndHttp2AndHttp3 = 7,
    }
}
