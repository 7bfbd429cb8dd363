/*
 * Extension methods that join an optional caller message, the exception message and its stack
 * trace with CR-LF and pass the result to CommonData.LogError.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Welletec.GARVANEX.Common
{
    public static class LoggingExtenstions
    {
        public static void LogException(this ILogger? logger, Exception ex)
        {
            if (logger != null)
            {
                CommonData.LogError(logger, $"{ex.Message}\r\n{ex.StackTrace}");
            }
        }

        public static void LogExceptionWithMessage(this ILogger? logger, Exception ex, string message)
        {
            CommonData.LogError(logger, $"{message}\r\n{ex.Message}\r\n{ex.StackTrace}");
        }


    }
}
