/*
 * Declares file operations. Files are looked up by uid, listed for a document or a ticket, and
 * read as content by file name, and a name can be looked up from an id request. Files can be
 * attached to a document or ticket, renamed, replaced and deleted.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IFileDataService : IBaseDataService<IFile>
{
  Task<IFile> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);

  Task<List<IFile>> GetByDocumentAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

  Task<List<IFile>> GetByTicketAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

  /// <summary>
  /// Looks up by a plain file name string rather than a request object, and returns the content as
  /// a string.
  /// </summary>
  Task<string> GetContentByNameAsync(string fileName, CancellationToken cancellationToken = default);

  Task<string> GetNameByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

  /// <summary>
  /// The read methods above give their cancellation tokens defaults; from here on, every write
  /// method requires one and returns a plain Task.
  /// </summary>
  Task AddToDocumentAsync(IAddToDocumentRequest request, CancellationToken cancellationToken);

  Task AddToTicketAsync(IAddToTicketRequest request, CancellationToken cancellationToken);

  Task RenameAsync(IRenameFileRequest request, CancellationToken cancellationToken);

  Task ReplaceAsync(IReplaceRequest request, CancellationToken cancellationToken);

  Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken);
}
