/*
 * Adds a Serilog provider to a logging builder. When no name is given it reuses the current
 * DotNetLogger's provider, so host and application logs share one file.
 */
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Tools.Log
{
    public static class HostBuilderLogger
    {
        public static ILoggingBuilder AddPolynomLogger(this ILoggingBuilder builder, string name = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                if (Logger.Current is DotNetLogger logger)
                {
                    builder.AddProvider(logger.Provider);

                    return builder;
                }
            }

            builder.AddProvider(SerilogFactory.CreateLoggerProvider(name));

            return builder;
        }
    }
}
