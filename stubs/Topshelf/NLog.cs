// Stand-in for Topshelf.NLog and Topshelf.Logging (not served here): the host writes its messages through NLog
// when UseNLog is called, else to the console.
using Topshelf.Logging;

namespace Topshelf
{
    public static class NLogConfiguratorExtensions
    {
        public static void UseNLog(this HostConfigurator configurator, NLog.LogFactory factory) =>
            configurator.LogWriter = new LogWriter(factory.GetLogger("Topshelf"));
    }
}

namespace Topshelf.Logging
{
    public class LogWriter
    {
        readonly NLog.ILogger? _logger;
        public LogWriter(NLog.ILogger? logger) => _logger = logger;
        public void Info(string message) { if (_logger != null) _logger.Info(message); else Console.WriteLine(message); }
        public void Error(string message) { if (_logger != null) _logger.Error(message); else Console.Error.WriteLine(message); }
    }
}
