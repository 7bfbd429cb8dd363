using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.DCTX.Comparers;

namespace Welletec.GARVANEX.MonitorService.Services
{
    /// <summary>
    /// Общий сервис
    /// </summary>
    internal static class CommonService
    {
        /// <summary>
        /// Выполняет провеку установщика на наличие необходимости установки\обновления данных об установленном ПО
        /// </summary>
        /// <param name="request"> Данные об установленном ПО</param>
        /// <param name="connectionResult">Обертка подключения к БД (создается если null)</param>
        /// <returns>True - продолжить обработку запроса пришедшего от установщика, False - Данные установщика отклонены</returns>
        public static async Task<bool> CheckHash(RegInstallData request, MonitorPGSQLEngine pgEngine, ConnectionResult connectionResult = null, ILogger? logger = null)
        {
            // Отклоняем данные если в установщике нет продуктов
            if (!request.IsProducts)
            {
                // An installer report without products is always rejected.
                return false;
            }
            // Версия установщика обнаруженного
            Version version = string.IsNullOrEmpty(request.Version) ? new Version(5, 1, 0, 0) : new Version(request.Version);
            // Для того чтобы пропускать все установщики старше 5.1.1.7, так как на этой версии завезли вычисление хэша
            // Продолжаем выполнение запроса установщика
            if (version < new Version(5, 1, 1, 7) || request.Products.Hash == 0)
            {
                // Вычисляем хэш
                uint hash = CrcCalculator.GetHashCrc32(request.Products);

                // Reuses connectionResult when given, otherwise opens a connection; the last two
                // arguments are passed as 10 and "product".
                using var connectionResultProduct = await pgEngine.GetConnectionAsync("CheckHash", connectionResult, 10, "product");

                // Если подключение было успешным
                if (connectionResultProduct.IsSuccess)
                {
                    // Получаем значение hash для хоста 
                    long lastHash = pgEngine.GetLastInstalledHash(request.HostId, (connectionResultProduct.Connection!));
                    // Если hash из запроса совпадает с полученным из БД
                    if (hash != 0 && lastHash == hash)
                    {
                        string message = $"CheckHash {request} данные отклонены - данные не изменились (hash = {hash})";
                        if (logger != null)
                            logger.LogInformation(message);
                        else
                            CommonData.LogInfo(message);

                        // The console is notified even when the report is rejected as unchanged.
                        MonitorConsoleCallbackSender.Send(ConsoleCallbackType.ConsoleCallbackGetInstallationinfo, request.HostId, request.AgentId, "(MMWO:Отправлен ConsoleCallbackGetInstallationinfo)", request.Hostname);
                        return false;
                    }
                }
            }
            // Also reached when the connection fails, so data is accepted rather than dropped
            // without a database check.
            return true;
        }

        /// <summary>
        /// Обертка для отправки строки серверу консоли
        /// </summary>
        /// <param name="callbackType">Тип команды</param>
        /// <param name="hostId">Id агента</param>
        /// <param name="agentId">Пароль</param>
        /// <param name="source"> Источник строки </param>
        public static void ConsoleCallback(ConsoleCallbackType callbackType, int hostId, string agentId, string source, string hostname)
        {
            string commandName = callbackType.ToString();
            // Example: type ConsoleCallbackGetInstallationinfo with source "MMWO" sends "(MMWO:
            // Отправлен ConsoleCallbackGetInstallationinfo)".
            MonitorConsoleCallbackSender.Send(callbackType, hostId, agentId, $"({source}: Отправлен {commandName})", hostname);
        }
    }
}
