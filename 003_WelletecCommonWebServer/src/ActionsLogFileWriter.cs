/*
 * Streams ActionsLogEntry items into a file as one JSON array. The constructor creates or
 * truncates the file and writes the opening bracket, each Write appends one serialized DTO, and
 * disposal writes the closing bracket and closes the writer. Calls must follow that order, and the
 * file is only complete JSON once Dispose or DisposeAsync has run.
 */
using System.Text;
using System.Text.Json;

using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Server.Logging;

namespace Welletec.Common.Web.Server;

internal sealed class ActionsLogFileWriter : IDisposable, IAsyncDisposable
{
    #region Внутренние поля

    private readonly StreamWriter _Writer;
    private bool _IsEmpty = true;

    #endregion

    #region Конструкторы

    public ActionsLogFileWriter(string filePath)
    {
        _Writer = new(filePath, Encoding.UTF8, new FileStreamOptions()
        {
            Access = FileAccess.Write,
            Mode = FileMode.Create
        });
        _Writer.WriteLine('[');
    }

    #endregion

    #region Внутренние методы

    public async Task Write(ActionsLogEntry entry)
    {
        // The first entry gets no separator and every later one is preceded by a comma and a line
        // break, so three entries come out as e1, then ",e2", then ",e3".
        if (_IsEmpty)
        {
            await _Writer.WriteAsync(JsonSerializer.Serialize(entry.ToDto(), Globals.DefaultJsonSerializerOptions));

            _IsEmpty = false;
        }
        else
        {
            await _Writer.WriteLineAsync(",");
            await _Writer.WriteAsync(JsonSerializer.Serialize(entry.ToDto(), Globals.DefaultJsonSerializerOptions));
        }
    }

    #endregion

    #region Члены IDisposable

    public void Dispose()
    {
        _Writer.WriteLine(']');
        _Writer.Dispose();
    }

    #endregion

    #region Члены IAsyncDisposable

    public async ValueTask DisposeAsync()
    {
        await _Writer.WriteLineAsync(']');
        await _Writer.DisposeAsync();
    }

    #endregion
}
