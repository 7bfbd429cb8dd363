using System;
using System.IO;
using System.Xml.Serialization;
using Welletec.Polynom.Common.Resources;

namespace Welletec.Polynom.Common.Helpers;

/// <summary>
///     Репозиторий xml-объекта.
/// </summary>
public class XmlObjectRepository<T> where T : class
{
    /// <summary>
    ///     Прочитать объект из потока.
    /// </summary>
    /// <param name="stream">Поток.</param>
    /// <returns>Объект.</returns>
    public T Read(Stream stream)
    {
        // Reads a T back from XML. A new XmlSerializer is built on every call.
        if (stream == null)
            throw new ArgumentNullException("stream");        
        var xmlSerializer = new XmlSerializer(typeof(T));
        return (T)xmlSerializer.Deserialize(stream);
    }

    /// <summary>
    ///     Прочитать объект из файла.
    /// </summary>
    /// <param name="fileName">Имя файла.</param>
    public T Read(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            throw new ArgumentNullException("fileName");
        // A missing file gives a plain Exception with a resource message, not
        // FileNotFoundException.
        if (!File.Exists(fileName))
            throw new Exception(string.Format(ErrorStrings.ConfigurationFileNotFound, fileName));
        // FileShare.Read lets other readers open the file at the same time, but not writers.
        using (var fileStream =
               File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return Read(fileStream);
        }
    }

    /// <summary>
    ///     Записать объект в файл.
    /// </summary>
    /// <param name="configuration">Объект.</param>
    /// <param name="fileName">Имя файла.</param>
    public void Write(T configuration, string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            throw new ArgumentNullException("fileName");
        // FileMode.Create truncates an existing file, so a serialization failure leaves it partly
        // written.
        using (var fileStream = File.Open(fileName, FileMode.Create))
        {
            Write(configuration, fileStream);
        }
    }

    /// <summary>
    ///     Записать объект в поток.
    /// </summary>
    /// <param name="configuration">Объект.</param>
    /// <param name="stream">Поток.</param>
    public void Write(T configuration, Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        var xmlSerializer = new XmlSerializer(typeof(T));
        xmlSerializer.Serialize(stream, configuration);
    }
}
