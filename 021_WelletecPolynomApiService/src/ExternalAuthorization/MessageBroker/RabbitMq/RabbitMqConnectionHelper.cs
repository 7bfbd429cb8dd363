/*
 * Opens a RabbitMQ connection, retrying failed attempts with a delay that doubles each time.
 */
using Welletec.Polynom.Tools.Log;
using RabbitMQ.Client;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.RabbitMq
{
    internal static class RabbitMqConnectionHelper
    {
        /// <summary>
        /// Blocks the calling thread between attempts. With the defaults the waits are 1, 2, 4, 8
        /// and 16 seconds, and the last wait also follows the fifth failure, before the exception
        /// wrapping the last error is thrown.
        /// </summary>
        public static IConnection CreateConnectionWithRetry(ConnectionFactory factory, int maxAttempts = 5, int baseDelayMs = 1000)
        {
            Exception lastException = null;
            for (var attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    return factory.CreateConnection();
                }
                catch (Exception ex)
                {
                    lastException = ex;
                }
                Logger.Current.Warn($"Не удалось подключиться к RabbitMQ (попытка {attempt}/{maxAttempts}): {lastException.Message}");
                Thread.Sleep(baseDelayMs * (int)Math.Pow(2, attempt - 1));
            }
            throw new Exception($"Не удалось подключиться к RabbitMQ после {maxAttempts} попыток.", lastException);
        }
    }
}
