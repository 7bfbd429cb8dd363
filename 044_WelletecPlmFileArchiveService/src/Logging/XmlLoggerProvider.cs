/*
 * Creates XmlLogger instances that all write through one shared rolling XML file sink, built at
 * construction in the configured log directory. Each packet is stamped with local or UTC time, the
 * session and operation ids of the current HTTP request, and a lowercase level tag.
 */
using Welletec.Plm.Common;
using Welletec.Plm.Common.Log;
using Welletec.Plm.FileArchiveService.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Welletec.Plm.FileArchiveService.Logging
{
    /// <summary>
    /// Registered under the alias "WelletecXml" so the logging configuration section can target it.
    /// </summary>
    [ProviderAlias("WelletecXml")]
    public class XmlLoggerProvider : ILoggerProvider
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        private readonly XmlLoggerConfiguration _logOptions;

        private readonly Common.Log.XmlLogger _sink;

        public XmlLoggerProvider(ApplicationConfiguration appConfig, XmlLoggerConfiguration logOptions, IHttpContextAccessor httpContextAccessor)
        {
            _logOptions = logOptions;
            _httpContextAccessor = httpContextAccessor;

            // Only null is rejected here. Directory.CreateDirectory then creates the folder if it
            // is missing, and throws for an empty or invalid path.
            if (appConfig.LogPath == null)
            {
                throw new ArgumentException("Не задана директория размещения лог-файлов", nameof(appConfig));
            }

            Directory.CreateDirectory(appConfig.LogPath);

            // The 1024L keeps the byte limit in long arithmetic: the default of 100 MB gives
            // 104,857,600 bytes, while values above 2047 MB would overflow int.
            _sink = new Common.Log.XmlLogger(new RollingFileAppender(appConfig.LogPath, "LoodsmanFileArchiveService", _logOptions.MaxFileSizeMB * 1024L * 1024),
                filter: null, machineName: null, logHeader: "Сервис файловых архивов ЛОЦМАН:PLM");
        }

        /// <summary>
        /// This is read for every packet, so each entry gets the time at which it was logged.
        /// </summary>
        private DateTime Timestamp => _logOptions.UtcTimestamps ? DateTime.UtcNow : DateTime.Now;

        public ILogger CreateLogger(string categoryName)
        {
            return new XmlLogger(categoryName, this);
        }

        internal void LogPacket(LogLevel logLevel, ILogPacket packet)
        {
            var context = GetOperationContext();

            _sink.LogPacket(Timestamp, context.SessionId, context.OperationId, GetTag(logLevel), packet);
        }

        public void Dispose()
        {
        }

        private static Tag GetTag(LogLevel level)
        {
            // Enum names are lowercased, so LogLevel.Warning becomes the tag "warning".
            return level.ToString().ToLowerInvariant();
        }

        private OperationContext GetOperationContext()
        {
            // Outside a request, or when the stored item is not an OperationContext,
            // OperationContext.Null is used instead.
            return _httpContextAccessor.HttpContext?.Items[typeof(OperationContext)] as OperationContext ??
                   OperationContext.Null;
        }

        /// <summary>
        /// The sink is released here and not in Dispose, so the owner of the provider must call
        /// Close to release it.
        /// </summary>
        public void Close()
        {
            _sink.Dispose();
        }
    }
}
