/*
 * Pulls Windows event log entries for a time window out to files. ExportLog runs under a shared
 * lock and makes sure an export folder exists under the Windows directory, keyed by major version.
 * It then builds an XPath time filter in UTC and writes an .evtx file through EventLogSession,
 * reporting success, path and error as a tuple. ReadEventsToTextFile instead walks the classic
 * EventLog entries, writes those inside the window as plain text and reports only to the console.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.DCTX.Events.Windows
{
    public static class MyEventLogReader
    {

        /// <summary>
        /// Serializes ExportLog calls, which reuse one folder and one file name per log, so
        /// concurrent exports of the same log cannot delete or overwrite each other's file.
        /// </summary>
        private static object locker = new object();


        /// <summary>
        /// Returns (success, exported file path, error text). On failure the path is empty, and on
        /// success the error is empty.
        /// </summary>
        public static (bool, string, string) ExportLog(string logName, Version version, DateTime startDate, DateTime endDate)
        {
            lock (locker)
            {
                // Only the major version names the folder, so version 3.2.1 exports to
                // <windir>\Temp\GARVANEX\3\Logs\Export. Without a windir variable, C:\Windows is
                // used.
                var windir = Environment.GetEnvironmentVariable("windir") ?? "C:\\Windows";
                var tempfolder = $"{windir}\\Temp\\GARVANEX\\{version.Major}\\Logs\\Export";
                if (!Directory.Exists(tempfolder))
                {
                    try
                    {
                        Directory.CreateDirectory(tempfolder);
                    }
                    catch (Exception ex)
                    {
                        Common.CommonData.LogError("ExportLog: не удалось создать папку для промежуточного сохранения файла журнала Windows");
                        return (false, "", "Не удалось создать папку для промежуточного сохранения файла журнала Windows: " + ex.Message);
                    }
                }

                var dir = new DirectoryInfo(tempfolder);
                // Both bounds are inclusive and converted with ToUniversalTime, which treats
                // Unspecified values as local time. They are then formatted to millisecond
                // precision with a Z suffix to match SystemTime.
                var query = $"*[System[TimeCreated[@SystemTime >= '{startDate.ToUniversalTime():yyyy-MM-ddTHH:mm:ss.fffZ}']" +
                    $" and TimeCreated[@SystemTime <= '{endDate.ToUniversalTime():yyyy-MM-ddTHH:mm:ss.fffZ}']]]";
                // The escaped name is used only for the file name; the export call below looks the
                // log up under its original name.
                var escapedLogName = logName.SuspectEscape("_");
                var fileName = Path.Combine(dir.FullName, $"{escapedLogName.SuspectEscape("_")}EventLog.evtx");

                // Removing the previous export leaves only the newest file for this log name in
                // the folder.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                using (EventLogSession session = new EventLogSession())
                {
                    try
                    {
                        // Passing true tolerates query errors, and event messages are exported in
                        // the current culture alongside the events.
                        session.ExportLogAndMessages(logName, PathType.LogName, query, fileName, true, System.Globalization.CultureInfo.CurrentCulture);
                        Common.CommonData.LogWarning($"ExportLog: Log '{logName}' exported to '{fileName}' successfully.");
                        return (true, fileName, "");
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // Both failure paths return the exception text and an empty path, and the
                        // using block disposes the session on every return.
                        Common.CommonData.LogError("Unauthorized access error: " + ex.Message);
                        return (false, "", ex.Message);
                    }
                    catch (Exception ex)
                    {
                        Common.CommonData.LogError("Error exporting log: " + ex.Message);
                        return (false, "", ex.Message);
                    }
                }
            }
        }


        // Метод для чтения событий из журнала и сохранения их в текстовый файл
        public static void ReadEventsToTextFile(
            string logName,
            DateTime startTime,
            DateTime endTime,
            string filePath)
        {
            // Every failure, such as a missing log or an unwritable path, is caught and only
            // printed to the console, so callers cannot tell success from failure.
            try
            {
                // Создайте объект EventLog для указанного журнала
                EventLog eventLog = new EventLog(logName);

                // Получите коллекцию всех событий в журнале
                EventLogEntryCollection entries = eventLog.Entries;

                // Откройте или создайте текстовый файл для записи
                using (StreamWriter writer = new StreamWriter(filePath, append: false, System.Text.Encoding.UTF8))
                {
                    // Запишите заголовок в текстовый файл
                    writer.WriteLine($"Log Name: {logName}");
                    writer.WriteLine($"Start Time: {startTime}");
                    writer.WriteLine($"End Time: {endTime}");
                    // Entries are filtered on TimeGenerated, which is local time, against
                    // startTime and endTime as given, with both ends inclusive and no UTC
                    // conversion, unlike ExportLog. Every entry in the log is read to do this.
                    writer.WriteLine(new string('-', 50));

                    // Переберите все события в журнале
                    foreach (EventLogEntry entry in entries)
                    {
                        // Проверьте, если событие попадает в указанный диапазон времени
                        if (entry.TimeGenerated >= startTime && entry.TimeGenerated <= endTime)
                        {
                            // Запишите информацию о событии в текстовый файл
                            writer.WriteLine($"Time: {entry.TimeGenerated}");
                            writer.WriteLine($"Source: {entry.Source}");
                            writer.WriteLine($"Event ID: {entry.InstanceId}");
                            writer.WriteLine($"Message: {entry.Message}");
                            writer.WriteLine(new string('-', 50));
                        }
                    }
                }

                // Printed only after the using block has flushed and closed the file.
                Console.WriteLine($"События из журнала '{logName}' за период с {startTime} по {endTime} успешно записаны в файл '{filePath}'");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ошибка при чтении журнала: {ex.Message}");
            }
        }
    }
}
