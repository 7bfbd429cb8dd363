/*
 * Declares fixed event ids with Russian display names for scope entry and exit, file deletion,
 * saving an upload and reading a file.
 */
using System.CodeDom.Compiler;
using Microsoft.Extensions.Logging;

namespace Welletec.Plm.FileArchiveService.Logging;
public static class LogEvents
{
    public static readonly EventId EnterScope = new(1, "Начало секции журнала");
    public static readonly EventId LeaveScope = new(2, "Конец секции журнала");
    public static readonly EventId DeleteFile = new(8, "Удаление файла");
    public static readonly EventId SaveUpload = new(9, "Сохранение файла");
    public static readonly EventId ReadFile   = new(12, "Чтение файла");
}
