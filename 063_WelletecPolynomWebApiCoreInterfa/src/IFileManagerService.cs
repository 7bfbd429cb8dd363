using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс сервиса работы с временными файлами
/// </summary>
public interface IFileManagerService
{
    /// <summary>
    /// Полный путь к папке временных файлов
    /// </summary>
    string TargetFilePath { get; }
    
    /// <summary>
    /// Получение оригинального названия файла
    /// </summary>
    /// <param name="temporaryFileName">Временное название файла</param>
    /// <returns>Оригинальное название файла</returns>
    string GetOriginFileName(string temporaryFileName);

    /// <summary>
    /// Сохранение файла
    /// </summary>
    /// <param name="fileContent">Содержимое файла</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns>Имя файла</returns>
    Task<string> AddAsync(byte[] fileContent, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение файла в буффере
    /// </summary>
    /// <param name="fileName">Имя файла</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    /// <returns>Содержимое файла</returns>
    Task<byte[]> GetAsync(string fileName, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение содержимого файла в виде потока
    /// </summary>
    /// <param name="fileName">Имя файла для получения</param>
    /// <param name="cancellationToken">Токен для отмены</param>
    /// <returns>Поток содержимого файла</returns>
    Task<Stream> GetStreamAsync(string fileName, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаление файла
    /// </summary>
    /// <param name="fileName">Имя файла для удаления</param>
    /// <param name="cancellationToken">Токен отмены</param>
    Task DeleteAsync(string fileName, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Очистка старых временных файлов
    /// </summary>
    /// <param name="olderThan">
    /// Период для очистки временных файлов
    /// </param>
    /// <param name="cancellationToken">Токен отмены</param>
    Task CleanAsync(TimeSpan olderThan, CancellationToken cancellationToken = default);
}
