using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Репозиторий файлов
/// </summary>
public interface IFileRepository : IBaseRepository<IFile>
{
    /// <summary>
    /// Получить файл по uid
    /// </summary>
    /// <param name="request">Запрос получения сущности по uid</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Файл <see cref="IFile">IFile</see></returns>
    Task<IFile> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить список файлов для документа
    /// </summary>
    /// <param name="request">Запрос получения на вложениях по id документа</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Вложения документа <see cref="IFile">IFile</see></returns>
    Task<List<IFile>> GetByDocumentAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить список файлов заявки
    /// </summary>
    /// <param name="request">Запрос получения вложений по id</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Вложения заявки <see cref="IFile">IFile</see></returns>
    Task<List<IFile>> GetByTicketAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Прочитать содержимое файла
    /// </summary>
    /// <param name="fileName">Имя файла</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns></returns>
    Task<string> GetContentByNameAsync(string fileName, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить название файла по id файла
    /// </summary>
    /// <param name="request">Запрос получения на идентификаторе объекта</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Имя файла</returns>
    Task<string> GetNameByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавить файл к документу
    /// </summary>
    /// <param name="request">Запрос добавления файла добавление информации о файле</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    Task AddToDocumentAsync(IAddToDocumentRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Добавить файл к заявке
    /// </summary>
    /// <param name="request">Запрос добавления файла добавление информации о файле</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns></returns>
    Task AddToTicketAsync(IAddToTicketRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Переименовать файл
    /// </summary>
    /// <param name="request">Запрос переименования файла</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    Task RenameAsync(IRenameFileRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Заменить файл
    /// </summary>
    /// <param name="request">Запрос замены файла</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    Task ReplaceAsync(IReplaceRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Удалить файл
    /// </summary>
    /// <param name="request">Запрос удаления файла по id</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken);
}
