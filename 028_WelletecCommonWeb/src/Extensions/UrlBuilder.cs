// Relative URL builder shared by the web client (001) and server (003).
using System.Text;

namespace Welletec.Common.Web.Extensions;

public sealed class UrlBuilder
{
    private readonly List<string> _Segments = new();

    public static UrlBuilder Parse(string url)
    {
        var builder = new UrlBuilder();
        foreach (var segment in url.Split('/', StringSplitOptions.RemoveEmptyEntries))
            builder._Segments.Add(segment);
        return builder;
    }

    public UrlBuilder Clone()
    {
        var builder = new UrlBuilder();
        builder._Segments.AddRange(_Segments);
        return builder;
    }

    public UrlBuilder AddPathSegment(string segment)
    {
        _Segments.Add(Uri.EscapeDataString(segment.Trim('/')));
        return this;
    }

    public override string ToString() => string.Join('/', _Segments);

    public static implicit operator string(UrlBuilder builder) => builder.ToString();
}
