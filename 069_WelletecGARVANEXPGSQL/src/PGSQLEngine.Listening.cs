/*
 * Reports free disk space under the server's data directory and keeps a LISTEN connection alive
 * for a set of channels. StartListeningAsync loops until the shared token is cancelled or Enabled
 * is false. Each pass closes the previous ListenerConn, opens a new one, attaches OnNotification,
 * issues LISTEN for each channel and then blocks in WaitAsync. Any error is logged and followed by
 * a five-second pause and a fresh pass.
 */
using Welletec.GARVANEX.Common;
using Npgsql;
using System.Data;
using System.Runtime.InteropServices;
using static Welletec.GARVANEX.Common.CommonData;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Отвечает за связь с базой PGSQL
    /// </summary>
    public partial class PGSQLEngine : IPGSQL, IDisposable
    {
        /// <summary>
        /// On any exception it logs and returns 10 with "unknown" instead of throwing.
        /// </summary>
        public async Task<(long, string)> GetDataDirectoryFreeSpaceGB(NpgsqlConnection conn)
        {
            try
            {
                string? dataDir;
                using (var cmd = new NpgsqlCommand("SHOW data_directory", conn))
                {
                    dataDir = (string?)await cmd.ExecuteScalarAsync();
                }

                long availableSpace = 0;
                // Windows takes the drive root of the path, while Linux and macOS take the path
                // itself; on other platforms availableSpace stays 0.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    var drive = new DriveInfo(Path.GetPathRoot(dataDir)!);
                    availableSpace = drive.AvailableFreeSpace;
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) || RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    var drive = new DriveInfo(dataDir!);
                    availableSpace = drive.AvailableFreeSpace;
                }

                // Integer division truncates: 16,106,127,360 bytes (15 GiB) gives 15, and less
                // than 1 GiB gives 0.
                var availableSpaceGB = availableSpace / (1024 * 1024 * 1024);

                CommonData.LogInfo(_logger, $"Data directory: {dataDir}, Free space: {availableSpaceGB} GB");
                return (availableSpaceGB, dataDir ?? "unknown");
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    CommonData.LogError(_logger, $"GetAvailableDiskSpaceGB error : {ex.Message}");
                return (10, "unknown"); // fallback value
            }
        }

        /// <summary>
        /// Запуск мониторинга событий с отменой possblе
        /// </summary>
        /// <param name="channels">каналы, в которые будем подписываться</param>
        /// <returns></returns>
        protected async Task StartListeningAsync(string[] channels)
        {
            var cancellationToken = cancelListenersTokenSource.Token;

            // Enabled is read only here; the wait loop below ignores it, so clearing it does not
            // end a pass that is already waiting.
            while (!cancellationToken.IsCancellationRequested && Enabled)
            {
                try
                {
                    // Корректное закрытие предыдущего соединения
                    if (ListenerConn != null)
                    {
                        // The previous connection is closed whatever its state, an open one too,
                        // before the field is cleared.
                        await CloseListenersAsync();

                        ListenerConn = null;
                    }

                    // With no builder, nothing is opened, the LISTEN block is skipped and the loop
                    // retries after five seconds.
                    if (ConnectionStringBuilder != null)
                    {
                        // Создаем новое соединение
                        ListenerConn = new NpgsqlConnection(ConnectionStringBuilder.ConnectionString);
                        await ListenerConn.OpenAsync(cancellationToken);

                        // Подписываемся на уведомления
                        ListenerConn.Notification += OnNotification;
                    }

                    // Выполняем LISTEN для каждого канала
                    if (ListenerConn != null)
                    {
                        // Each channel is followed by a 50 ms pause, so three channels add 150 ms
                        // before waiting starts.
                        foreach (var channel in channels)
                        {
                            await ListenNotifyAsync(channel, ListenerConn);
                            // Дожидаемся получения сигнала подписки
                            await Task.Delay(50, cancellationToken); // Даем время на установку подписки
                        }

                        try
                        {
                            // Ожидаем до перезапуска
                            while (!cancellationToken.IsCancellationRequested)
                            {
                                // WaitAsync returns after an asynchronous message such as a
                                // notification has been delivered through the Notification event,
                                // so this loop keeps receiving until cancellation or failure.
                                await ListenerConn.WaitAsync(cancellationToken);
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // Leaves the outer loop directly and skips the reconnect delay.
                            break;
                        }
                        catch (NpgsqlException ex) when (ex.IsTransient)
                        {
                            // Transient and other errors both fall through to the delay, and the
                            // next pass replaces the connection.
                            CommonData.LogError(_logger, $"Transient database error: {ex.Message}. Reconnecting...");
                        }
                        catch (Exception ex)
                        {
                            CommonData.LogError(_logger, $"Unexpected error while waiting: {ex.Message}. Reconnecting...");
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Catches cancellation raised while opening or during the 50 ms pauses.
                    CommonData.LogInfo(_logger, "Listener stopped by cancellation request");
                    break;
                }
                catch (Exception ex)
                {
                    // Логируем ошибку
                    CommonData.LogError(_logger, $"Connection error: {ex.Message}. Retrying in 5 seconds...");
                    await CloseListenersAsync();
                }

                // Ждем перед переподключением
                await Task.Delay(5000, cancellationToken);
            }
        }
    }

}
