/*
 * Turns a backup completion message into multi-line log text and writes it at Information level.
 * The headline depends on the result: failure (followed by the top-level exception), success, or
 * completion with errors. Any per-file failures are then listed under their own heading, and each
 * exception is expanded by a recursive helper.
 */
using System.Text;
using Welletec.Plm.FileArchiveService.Models.Backup;

namespace Welletec.Plm.FileArchiveService.Services.Backup;

public class NotificationService : INotificationService
{
    private readonly ILogger _logger;

    public NotificationService(ILogger<NotificationService> logger)
    {
        _logger = logger;
    }

    public void Notify(BackupMessage message)
    {
        _logger.LogInformation(GetLogMessage(message));
    }

    public string GetLogMessage(BackupMessage message)
    {
        var sb = new StringBuilder();
        if (message.BackupResult == BackupResult.Failed)
        {
            sb.AppendLine($"Не удалось создать резервную копию {message.BackupId} для архива {message.ArchiveId}.");
            GetExceptionsMessage(message.Exception, sb);
        }
        else if (!message.FileExceptions.Any())
        {
            sb.AppendLine($"Создание резервной копии {message.BackupId} для архива {message.ArchiveId} завершено успешно.");
        }
        else
        {
            sb.AppendLine($"Создание резервной копии {message.BackupId} для архива {message.ArchiveId} завершено с ошибками.");
        }

        // This section is also written for failed backups, because NotifyCompletion passes file
        // errors on failure as well.
        if (message.FileExceptions.Any())
        {
            sb.AppendLine();
            sb.AppendLine("Не удалось добавить файлы в резервную копию:");
            foreach (var (fileUid, exception) in message.FileExceptions)
            {
                // Only the per-file header line is indented by four spaces; the exception text
                // under it is not.
                sb.Append(' ', 4);
                sb.AppendLine($"Не удалось добавить файл {fileUid}:");
                GetExceptionsMessage(exception, sb);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Writes the message, the stack trace and a blank line. An AggregateException writes its own
    /// text and then each inner exception recursively, so nested aggregates are flattened
    /// depth-first; a null exception writes nothing.
    /// </summary>
    private static void GetExceptionsMessage(Exception? exception, StringBuilder sb)
    {
        switch (exception)
        {
            case AggregateException aggregateException:
                {
                    sb.AppendLine(aggregateException.Message);
                    sb.AppendLine(aggregateException.StackTrace);
                    sb.AppendLine();
                    foreach (var innerException in aggregateException.InnerExceptions)
                    {
                        GetExceptionsMessage(innerException, sb);
                    }

                    break;
                }
            case { }:
                {
                    sb.AppendLine(exception.Message);
                    sb.AppendLine(exception.StackTrace);
                    sb.AppendLine();
                    break;
                }
            default:
                return;
        }
    }
}
