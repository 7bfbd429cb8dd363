using Welletec.ComplexValues;

namespace Welletec.Reports.Builder;

using System;
using System.IO;
using Welletec.Reports.Builder.IO;

/// <summary>
/// Основная информация о комплекте
/// </summary>
public class ComplectEssentialsReader : IDisposable
{
    private readonly EssentialsReaderWriter _ReaderWriter;

    /// <summary>
    /// Инициализация класса
    /// </summary>
    public ComplectEssentialsReader(Stream stream)
    {
        if (stream is null)
        {
            throw new ArgumentNullException(nameof(stream));
        }

        // The reader moves back and forth in the stream, so a stream it cannot seek in is refused
        // at once.
        if (!stream.CanSeek)
        {
            throw new ArgumentException("Невозможно перемещение по stream.", nameof(stream));
        }

        // The false flag is passed through to EssentialsReaderWriter as given.
        _ReaderWriter = new EssentialsReaderWriter(stream, false);
    }

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    public void Dispose()
    {
        // Disposing releases the reader and writer held by this object.
        _ReaderWriter.Dispose();
    }

    /// <summary>
    /// Чтение основной информации о комплекте из файла
    /// </summary>
    public ComplectEssentials ReadEssentials()
    {
        return _ReaderWriter.Read();
    }

    /// <summary>
    /// Чтение параметров построения комплекта документов из файла
    /// </summary>
    public ReportBuilderParameters ReadParameters()
    {
        return _ReaderWriter.ReadParameters();
    }
}
