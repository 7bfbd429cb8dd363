/*
 * Reads a whole seekable stream from its start, then deserializes it as JSON into T, or returns
 * the text itself when T is string. An unreadable stream, a read failure, empty content or a JSON
 * error all give null, and failures are logged.
 */
using System.Text.Json;

namespace Welletec.Common.Web.Server;

internal static class StreamExtensions
{
    public static T? ReadObject<T>(this Stream stream, bool restorePosition = false)
        where T : class
    {
        if (stream is null || stream.CanSeek is false || stream.CanRead is false)
        {
            return null;
        }

        string content;

        try
        {
            stream.Seek(0, SeekOrigin.Begin);

            using (StreamReader reader = new(stream, leaveOpen: true))
            {
                Task<string> task = reader.ReadToEndAsync();

                // This blocks synchronously on the asynchronous read.
                task.Wait();

                content = task.Result;

                // Without restorePosition the stream is left at its end, so a later reader sees
                // nothing.
                if (restorePosition)
                {
                    stream.Seek(0, SeekOrigin.Begin);
                }
            }
        }
        catch (Exception exception)
        {
            Serilog.Log.Error(exception, "Не удалось прочитать содержимое потока");

            return null;
        }

        if (string.IsNullOrEmpty(content))
        {
            return default;
        }
        if (typeof(T) == typeof(string))
        {
            return (T)(object)content;
        }

        try
        {
            // Default serializer options are used here, not Globals.DefaultJsonSerializerOptions,
            // so property names must match case-sensitively.
            return JsonSerializer.Deserialize<T>(content);
        }
        catch (Exception exception)
        {
            Serilog.Log.Error(exception, "Не удалось преобразовать строку в объект");

            return null;
        }
    }
}
