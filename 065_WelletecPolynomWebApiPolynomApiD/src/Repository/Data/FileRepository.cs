/*
 * Reads and changes files attached to documents and tickets by looking them up in the session and
 * writing inside Repository.Transaction, and exposes this as IFileDataService. Uploaded content
 * arrives as a temporary file. The create and replace methods first read its bytes from the file
 * manager service by temporary name, then store them on the file in a transaction, and only after
 * that record the temporary name as the download name through FileManagerService. Reads map the
 * API file objects to File models. The region at the end turns requests into these calls and maps
 * results to the web model with ToModel.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using File = Welletec.Polynom.Web.Api.Data.Classification.File;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Services;
using IWebFile = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files.IFile;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    public class FileRepository : BaseRepository<File>, IFileDataService
    {
        /// <summary>
        /// FileManager casts this field to FileManagerService, which throws InvalidCastException if
        /// another implementation is injected. Every method that reads or records a download name
        /// goes through that cast.
        /// </summary>
        private readonly IFileManagerService _fileManagerService;

        /// <summary>
        /// The download names of stored files (Get/SetDownloadFileNameAsync) are kept by the file
        /// manager service itself, not by the interface it is registered under.
        /// </summary>
        private FileManagerService FileManager => (FileManagerService)_fileManagerService;
        private readonly string _targetFilePath = Polynom.Common.Environment.FilesPath;

        public FileRepository(
            ILogger<FileRepository> logger,
            IPolynomApiMapper mapper,
            ISession session,
            IFileManagerService fileManagerService) : base(mapper, session)
        {
            Logger = logger;
            _fileManagerService = fileManagerService;
        }

        public ILogger<FileRepository> Logger { get; }

        /// <summary>
        /// Finds a file by its GUID directly rather than by type and numeric id. Guid.Parse throws
        /// FormatException for a malformed string and ArgumentNullException for null, before the
        /// session is touched.
        /// </summary>
        public async Task<File> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var guid = Guid.Parse(uid);
                var file = Session.Objects.Get<IFile>(guid);
                if (file == null)
                {
                    throw new DataNotFoundException();
                }
                return Map<IFile, File>(file);
            }, cancellationToken);
        }

        /// <summary>
        /// Returns a stored file as a data URI. The MIME type is detected from the bytes rather
        /// than from the name, and the body is Base64-encoded, so every three bytes become four
        /// characters after the comma.
        /// </summary>
        public async Task<string> GetContentByNameAsync(string fileName, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var bytes = _fileManagerService.GetAsync(fileName, cancellationToken).Result;
                var mimeType = MimeTypeTools.GetMimeType(bytes);
                return $"data:{mimeType};base64,{Convert.ToBase64String(bytes)}";
            }, cancellationToken);
        }

        public override async Task<File> GetByIdAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default)
        {
            return await GetByIdentifierAsync<IFile>(identifier, (source, destination) =>
            {
                // For report.final.pdf, Path.GetExtension gives .pdf and removing the dot leaves
                // pdf. A name with no dot gives an empty string, and a null name leaves Extension
                // null.
                destination.Extension = Path.GetExtension(destination.Name)?.Replace(".", "");
            }, cancellationToken);
        }

        /// <summary>
        /// Lists a document's files. A missing document throws not-found, while a null or empty
        /// Files collection yields an empty list.
        /// </summary>
        public async Task<IReadOnlyList<File>> GetByDocumentAsync(int documentId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var files = new List<File>();

                var document = Session.Objects.Get<IDocument>(CreateIdentifier(documentId, IdentifiableObjectType.Document));
                if (document == null)
                {
                    throw DataNotFoundException.Document();
                }

                if (document.Files == null || document.Files?.Count == 0)
                {
                    return files;
                }
                foreach (var file in document.Files)
                {
                    files.Add(Mapper.Map(file));
                }

                return files;
            }, cancellationToken);
        }

        /// <summary>
        /// Unlike the other reads, the session lookup runs directly on the caller's thread rather
        /// than inside Run. The returned name is the file manager's record for that file.
        /// </summary>
        public async Task<string> GetFileNameByIdAsync(int fileId, CancellationToken cancellationToken = default)
        {
            var file = Session.Objects.Get<IFile>(CreateIdentifier(fileId, IdentifiableObjectType.File));
            if (file == null)
            {
                throw DataNotFoundException.File();
            }

            return await FileManager.GetDownloadFileNameAsync(file, cancellationToken);
        }

        public async Task CreateDocumentFileAsync(int documentId, string fileName, string temporaryFileName, DateTime creationDate, DateTime modificationDate, CancellationToken cancellationToken)
        {
            // The body is read asynchronously before entering Run, so only session work runs
            // inside it.
            var fileBody = await _fileManagerService.GetAsync(temporaryFileName, cancellationToken);

            IFile file = null;

            await Run(() =>
            {
                var document = Session.Objects.Get<IDocument>(CreateIdentifier(documentId, IdentifiableObjectType.Document));

                if (document == null)
                {
                    throw DataNotFoundException.Document();
                }
                // Creation and both dates are set in one transaction, so the file is committed
                // with the caller's dates. The file is captured from the closure for use after Run
                // returns.
                Repository.Transaction(Session, () =>
                    {
                        file = document.CreateFile(fileName, fileBody);
                        if (file != null)
                        {
                            file.CreationDate = creationDate;
                            file.ModificationDate = modificationDate;
                        }
                    },
                cancellationToken);
            }, cancellationToken);

            // The download name is recorded only after the transaction, and if anything above
            // throws, no name is stored.
            await FileManager.SetDownloadFileNameAsync(file, temporaryFileName, cancellationToken);
        }

        public async Task RenameFileAsync(int fileId, string fileName, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var file = Session.Objects.Get<IFile>(CreateIdentifier(fileId, IdentifiableObjectType.File));

                if (file == null)
                {
                    throw DataNotFoundException.File();
                }

                Repository.Transaction(Session,
                    () =>
                    {
                        // The name is assigned only when it differs under ordinal, case-sensitive
                        // comparison, so renaming to the same name changes nothing.
                        if (!file.Name.Equals(fileName))
                        {
                            file.Name = fileName;
                        }
                    },
                    cancellationToken
                    );
            }, cancellationToken);
        }

        /// <summary>
        /// Overwrites a file's body with an uploaded temporary file. The upload is read and the
        /// file looked up before Run, so a missing file is reported after the upload has already
        /// been read.
        /// </summary>
        public async Task ReplaceFileAsync(int fileId, string temporaryFileName, CancellationToken cancellationToken)
        {
            var fileBody = await _fileManagerService.GetAsync(temporaryFileName, cancellationToken);

            var file = Session.Objects.Get<IFile>(CreateIdentifier(fileId, IdentifiableObjectType.File));

            if (file == null)
            {
                throw DataNotFoundException.File();
            }

            await Run(() =>
            {
                Repository.Transaction(Session, () => file.Body = fileBody, cancellationToken);
            }, cancellationToken);

            // After the body is replaced, the download name follows the new temporary file name.
            await FileManager.SetDownloadFileNameAsync(file, temporaryFileName, cancellationToken);
        }

        public async Task DeleteFileAsync(int fileId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                var file = Session.Objects.Get<IFile>(CreateIdentifier(fileId, IdentifiableObjectType.File));

                if (file == null)
                {
                    throw DataNotFoundException.File();
                }

                // The delete runs in its own transaction, after a missing file has already thrown
                // not-found.
                Repository.Transaction(Session, () => file.Delete(), cancellationToken);
            }, cancellationToken);
        }

        /// <summary>
        /// Works like CreateDocumentFileAsync but attaches the file to a ticket and sets no
        /// creation or modification dates.
        /// </summary>
        public async Task CreateTicketFileAsync(int ticketId, string fileName, string temporaryFileName, CancellationToken cancellationToken)
        {
            var fileBody = await _fileManagerService.GetAsync(temporaryFileName, cancellationToken);

            IFile file = null;

            await Run(() =>
            {
                var ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));

                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }
                Repository.Transaction(Session, () => file = ticket.CreateFile(fileName, fileBody), cancellationToken);
            }, cancellationToken);

            await FileManager.SetDownloadFileNameAsync(file, temporaryFileName, cancellationToken);
        }

        /// <summary>
        /// Follows the same pattern as GetByDocumentAsync: an unknown ticket throws not-found, and
        /// a null or empty Files collection gives an empty list.
        /// </summary>
        public async Task<IReadOnlyList<File>> GetByTicketAsync(int ticketId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var files = new List<File>();

                var ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                if (ticket.Files == null || ticket.Files?.Count == 0)
                {
                    return files;
                }
                foreach (var file in ticket.Files)
                {
                    files.Add(Mapper.Map(file));
                }

                return files;
            }, cancellationToken);
        }
    
        #region IFileDataService

        /// <summary>
        /// Converts a repository File to the web file model returned by the explicit interface
        /// members below.
        /// </summary>
        private IWebFile ToModel(File file) => Map<File, IWebFile>(file);

        /// <summary>
        /// The request's TypeId is cast straight to IdentifiableObjectType. An enum cast accepts
        /// any integer, so the type is not checked here.
        /// </summary>
        async Task<IWebFile> IBaseDataService<IWebFile>.GetByIdAsync(IGetByIdRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(IdentifiableObject.Create(request.ObjectId,
                (IdentifiableObjectType)request.TypeId), cancellationToken));

        async Task<IWebFile> IFileDataService.GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(request.Id, cancellationToken));

        async Task<List<IWebFile>> IFileDataService.GetByDocumentAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByDocumentAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<List<IWebFile>> IFileDataService.GetByTicketAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByTicketAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        Task<string> IFileDataService.GetNameByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken)
            => GetFileNameByIdAsync(request.ObjectId, cancellationToken);

        /// <summary>
        /// The id comes from request.Document when it is set, otherwise from the request itself,
        /// which is also an identifier.
        /// </summary>
        Task IFileDataService.AddToDocumentAsync(IAddToDocumentRequest request, CancellationToken cancellationToken)
            => CreateDocumentFileAsync((request.Document ?? request).ObjectId, request.FileName,
                request.TemporaryFileName, request.CreationDate, request.ModificationDate, cancellationToken);

        Task IFileDataService.AddToTicketAsync(IAddToTicketRequest request, CancellationToken cancellationToken)
            => CreateTicketFileAsync((request.Ticket ?? request).ObjectId, request.FileName, request.TemporaryFileName,
                cancellationToken);

        /// <summary>
        /// The null-forgiving operator only silences the compiler warning, so a request without
        /// File throws NullReferenceException here.
        /// </summary>
        Task IFileDataService.RenameAsync(IRenameFileRequest request, CancellationToken cancellationToken)
            => RenameFileAsync(request.File!.ObjectId, request.FileName, cancellationToken);

        Task IFileDataService.ReplaceAsync(IReplaceRequest request, CancellationToken cancellationToken)
            => ReplaceFileAsync(request.File!.ObjectId, request.TemporaryFileName, cancellationToken);

        Task IFileDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
            => DeleteFileAsync(request.ObjectId, cancellationToken);

        #endregion
    }
}
