/*
 * Extension that adds systemd integration to the host; it has no effect outside systemd.
 */
using Microsoft.Extensions.Hosting;

namespace Welletec.Common.Web.Server;

internal static class SystemServiceSupport
{
    public static void AddSystemServiceSupport(this IHostBuilder builder)
    {
        builder.UseSystemd();
    }
}
