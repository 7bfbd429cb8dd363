/*
 * Keeps files as flat entries in one folder taken from the Polynom environment's files path, and
 * adds, reads, streams, deletes and ages them out by name. An upload gets a random name.
 * SetDownload… then moves that file to a name built from its database owner and writes a sibling
 * ".hash" file holding the record's hash code. The GetDownload… methods rebuild the same two names
 * and compare the stored hash with the current one; they rewrite both files only when the hashes
 * differ, so a matching pair is reused. Get, delete, stream and the move source resolve
 * caller-supplied names through GetStoragePath, which rejects names outside the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Common;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.Core.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Services
{
    /// <inheritdoc />
    public class FileManagerService : IFileManagerService
    {
        /// <summary>
        /// Read once per instance; every path built in this class is combined with it, and
        /// GetStoragePath treats an empty value as the current directory.
        /// </summary>
        private readonly string _targetFilePath = Welletec.Polynom.Common.Environment.FilesPath;

        /// <inheritdoc />
        public async Task<string> AddAsync(byte[] fileContent, CancellationToken cancellationToken = default)
        {
            //giving random filename
            string trustedFileNameForFileStorage = Path.GetRandomFileName();

            using FileStream targetStream = File.Create(Path.Combine(_targetFilePath, trustedFileNameForFileStorage));
            // File.Create replaces an existing file of the same name, so the random name is what
            // keeps uploads apart.
            await targetStream.WriteAsync(fileContent);

            // Only the bare random name is returned, not the full path; later calls resolve it
            // against the storage folder.
            return trustedFileNameForFileStorage;
        }

        /// <inheritdoc />
        public async Task<byte[]> GetAsync(string fileName, CancellationToken cancellationToken = default)
        {
            // The blocking file work runs on a thread-pool task; the token only stops the task
            // from starting, not a read already under way.
            return await Task.Run(() =>
            {
                var path = GetStoragePath(fileName);

                // A missing file raises the same DataNotFoundException.File() that GetStoragePath
                // raises for a rejected name, so callers see one error for both cases.
                if (!File.Exists(path))
                {
                    throw DataNotFoundException.File();
                }

                // The whole file is loaded into one array; GetStreamAsync returns an open stream
                // instead.
                return File.ReadAllBytes(path);
            }, cancellationToken);
        }

        /// <inheritdoc />
        public async Task DeleteAsync(string fileName, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                FileInfo matchedFile = new FileInfo(GetStoragePath(fileName));

                // Deleting an absent file fails with not-found rather than succeeding silently.
                if (!matchedFile.Exists)
                {
                    throw DataNotFoundException.File();
                }

                matchedFile.Delete();
            }, cancellationToken);
        }

        /// <inheritdoc />
        public string TargetFilePath => _targetFilePath;

        /// <inheritdoc />
        public async Task<Stream> GetStreamAsync(string fileName, CancellationToken cancellationToken = default)
        {
            return await Task.Run<Stream>(() =>
            {
                var path = GetStoragePath(fileName);

                if (!File.Exists(path))
                {
                    throw DataNotFoundException.File();
                }

                // The file is opened read-only, and the caller owns the returned stream and must
                // dispose it.
                return File.OpenRead(path);
            }, cancellationToken);
        }

        /// <inheritdoc />
        public async Task CleanAsync(TimeSpan olderThan, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                // A storage folder that does not exist yet means there is nothing to clean, not an
                // error.
                if (!Directory.Exists(_targetFilePath))
                {
                    return;
                }

                // Only files directly in the folder are checked, not subfolders; stored files and
                // their ".hash" companions are treated alike.
                foreach (var file in Directory.GetFiles(_targetFilePath))
                {
                    // The cutoff is now minus olderThan. With one hour, a file last accessed 90
                    // minutes ago is deleted and one accessed 30 minutes ago is kept.
                    if (File.GetLastAccessTimeUtc(file) < DateTime.UtcNow - olderThan)
                    {
                        File.Delete(file);
                    }
                }
            }, cancellationToken);
        }

        private string GetStoragePath(string fileName)
        {
            // Both paths are made absolute so that segments like ".." are resolved before they are
            // compared.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(_targetFilePath) ? "." : _targetFilePath);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            var relativePath = Path.GetRelativePath(basePath, fullPath);
            // A name is accepted only if it resolves strictly inside the folder. "a.bin" gives
            // "a.bin" and passes; "" gives "." and "../x" gives a path starting with "..", so both
            // are rejected. An absolute name on another root yields a rooted result and is
            // rejected as well.
            if (relativePath == "." || relativePath == ".." || Path.IsPathRooted(relativePath)
                || relativePath.StartsWith(".." + Path.DirectorySeparatorChar)
                || relativePath.StartsWith(".." + Path.AltDirectorySeparatorChar))
            {
                // A rejected name is reported as a missing file.
                throw DataNotFoundException.File();
            }

            return fullPath;
        }

        /// <summary>
        /// Builds "name.fileId.0.ownerId.ownerType" plus the original extension, with null ids
        /// written as 0. For example, "report.pdf" with file 12 and owner 34 of type 5 gives
        /// "report.12.0.34.5.pdf".
        /// </summary>
        private string GetTemporaryFileName(string newFilename, int? fileId, int? fileOwnerObjectId, int? fileOwnerTypeId)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(newFilename);
            var extension = Path.GetExtension(newFilename);
            var relations = new List<string>
            {
                fileNameWithoutExtension ?? string.Empty,
                (fileId ?? 0).ToString(),
                "0",
                (fileOwnerObjectId ?? 0).ToString(),
                (fileOwnerTypeId ?? 0).ToString()
            };
            return String.Join('.', relations) + extension;
        }


        /// <inheritdoc />
        public string GetOriginFileName(string temporaryFileName)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(temporaryFileName);
            var extension = Path.GetExtension(temporaryFileName);
            // Reverses GetTemporaryFileName with four passes (i = 0 to 3), each stripping the last
            // dot segment. "report.12.0.34.5.pdf" becomes "report", then "report.pdf". Dots in the
            // original name survive: "a.b.12.0.34.5.pdf" gives "a.b.pdf". Once no dot remains,
            // further passes change nothing.
            for (var i = 0; i <= 3; i++)
            {
                var lastIndexOf = fileNameWithoutExtension.LastIndexOf('.');
                if (lastIndexOf != -1)
                {
                    fileNameWithoutExtension = fileNameWithoutExtension.Substring(0, lastIndexOf);
                }
            }

            return fileNameWithoutExtension + extension;
        }

        /// <summary>
        /// Полное имя файла на диске для проверки хэша
        /// </summary>
        private string GetHashCodeFileName(string newFilename, int? fileId, int? fileOwnerObjectId, int? fileOwnerTypeId)
        {
            // Uses the same prefix as the download name, but drops the extension and ends in
            // "hash". For example, "report.12.0.34.5.hash" sits beside its download file.
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(newFilename);
            var relations = new List<string>
            {
                fileNameWithoutExtension ?? string.Empty,
                (fileId ?? 0).ToString(),
                "0",
                (fileOwnerObjectId ?? 0).ToString(),
                (fileOwnerTypeId ?? 0).ToString(),
                "hash"
            };
            return String.Join('.', relations);
        }

        /// <inheritdoc />
        public async Task SetDownloadFileNameAsync(IFile fileDb, string fileName, CancellationToken cancellationToken = default)
        {
            var temporaryFileName = GetTemporaryFileName(
                fileDb.Name,
                fileDb.ObjectId,
                fileDb.FilesOwner.ObjectId,
                (int) fileDb.FilesOwner.ObjectType);

            // The uploaded file, found by its stored name, is moved onto the download name;
            // overwrite is true, so an earlier copy is replaced.
            await Task.Run(() => { File.Move(GetStoragePath(fileName), Path.Combine(_targetFilePath, temporaryFileName), true); }, cancellationToken);

            var hashCodeFileName = GetHashCodeFileName(fileDb.Name, fileDb.ObjectId, fileDb.FilesOwner.ObjectId, (int) fileDb.FilesOwner.ObjectType);
            
            var hashCodeFile = File.Create(Path.Combine(_targetFilePath, hashCodeFileName));
            await using (hashCodeFile)
            {
                // The decimal text of fileDb.GetHashCode() is stored; GetDownloadFileNameAsync
                // compares the same value to decide whether to reuse the file.
                await hashCodeFile.WriteAsync(Encoding.ASCII.GetBytes(fileDb.GetHashCode().ToString()));
            }
        }

        /// <inheritdoc />
        public async Task SetDownloadPropertyNameAsync(IProperty property, string fileName, CancellationToken cancellationToken = default)
        {
            // Property names are built from the definition id and type, the contract id (0 when
            // there is none) and the owner id and type.
            var temporaryFileName = GetTemporaryPropertyName(
                property.Definition.ObjectId,
                (int?) property.Definition.ObjectType,
                property.Contract?.ObjectId,
                property.Owner.ObjectId,
                (int?) property.Owner.ObjectType);

            await Task.Run(() => { File.Move(GetStoragePath(fileName), Path.Combine(_targetFilePath, temporaryFileName), true); }, cancellationToken);

            var hashCodeFileName = GetHashCodePropertyName(
                property.Definition.ObjectId,
                (int?) property.Definition.ObjectType,
                property.Contract?.ObjectId,
                property.Owner.ObjectId,
                (int?) property.Owner.ObjectType);
            var hashCodeFile = File.Create(Path.Combine(_targetFilePath, hashCodeFileName));
            await using (hashCodeFile)
            {
                await hashCodeFile.WriteAsync(Encoding.ASCII.GetBytes(property?.Value.GetHashCode().ToString()));
            }
        }

        /// <inheritdoc />
        public async Task<string> GetDownloadFileNameAsync(IFile fileDb, CancellationToken cancellationToken = default)
        {
            var temporaryFileName = GetTemporaryFileName(
                fileDb.Name,
                fileDb.ObjectId,
                fileDb.FilesOwner.ObjectId,
                (int) fileDb.FilesOwner.ObjectType);
            
            var hashCodeDbFileName = GetHashCodeFileName(fileDb.Name, fileDb.ObjectId, fileDb.FilesOwner.ObjectId, (int) fileDb.FilesOwner.ObjectType);

            var temporaryFilePath = Path.Combine(_targetFilePath, temporaryFileName);
            var hashCodeFilePath = Path.Combine(_targetFilePath, hashCodeDbFileName);
            
            // Computed from the record as it is now. If this matches the stored text, the existing
            // file is kept; otherwise CheckTemporaryFiles rewrites it from fileDb.Body.
            var hashCodeDb = fileDb.GetHashCode().ToString();

            await CheckTemporaryFiles(hashCodeDb, hashCodeFilePath, temporaryFilePath, fileDb.Body);

            return temporaryFileName;
        }

        /// <inheritdoc />
        public async Task<string> GetDownloadPropertyNameAsync(IProperty property, CancellationToken cancellationToken = default)
        {
            byte[] value = null;
            // Only binary and image values can be served. Anything else, including a null property
            // or value, throws InvalidType, so past this point property and its value are
            // non-null.
            if (property?.Value is IBinaryPropertyValue binaryPropertyValue)
            {
                value = binaryPropertyValue.Value;
            }
            else if (property?.Value is IImagePropertyValue imagePropertyValue)
            {
                value = imagePropertyValue.Value;
            }
            else
            {
                throw DataNotFoundException.InvalidType();
            }

            var temporaryFileName = GetTemporaryPropertyName(
                property?.Definition.ObjectId,
                (int?) property?.Definition.ObjectType,
                property?.Contract?.ObjectId,
                property?.Owner.ObjectId,
                (int?) property?.Owner.ObjectType);
            
            var hashCodeDbFileName = GetHashCodePropertyName(
                property?.Definition.ObjectId,
                (int?) property?.Definition.ObjectType,
                property?.Contract?.ObjectId,
                property?.Owner.ObjectId,
                (int?) property?.Owner.ObjectType);

            var temporaryFilePath = Path.Combine(_targetFilePath, temporaryFileName);
            var hashCodeFilePath = Path.Combine(_targetFilePath, hashCodeDbFileName);
            
            var hashCodeDb = property?.Value.GetHashCode().ToString() ?? string.Empty;

            await CheckTemporaryFiles(hashCodeDb, hashCodeFilePath, temporaryFilePath, value);

            return temporaryFileName;
        }

        /// <summary>
        /// For example, definition 7 of type 3 with no contract, owned by 34 of type 5, gives
        /// "7.3.0.34.5.prop".
        /// </summary>
        private string GetTemporaryPropertyName(int? propertyDefinitionId, int? propertyDefinitionTypeId, int? conceptId, int? propertyOwnerObjectId, int? propertyOwnerTypeId)
        {
            var relations = new List<string>
            {
                (propertyDefinitionId ?? 0).ToString(),
                (propertyDefinitionTypeId ?? 0).ToString(),
                (conceptId ?? 0).ToString(),
                (propertyOwnerObjectId ?? 0).ToString(),
                (propertyOwnerTypeId ?? 0).ToString(),
                "prop"
            };
            return String.Join('.', relations);
        }

        /// <summary>
        /// Same fields as the property download name, but ending in "hash", so the two files pair
        /// up by prefix.
        /// </summary>
        private string GetHashCodePropertyName(int? propertyDefinitionId, int? propertyDefinitionTypeId, int? conceptId, int? propertyOwnerObjectId, int? propertyOwnerTypeId)
        {
            var relations = new List<string>
            {
                (propertyDefinitionId ?? 0).ToString(),
                (propertyDefinitionTypeId ?? 0).ToString(),
                (conceptId ?? 0).ToString(),
                (propertyOwnerObjectId ?? 0).ToString(),
                (propertyOwnerTypeId ?? 0).ToString(),
                "hash"
            };
            return String.Join('.', relations);
        }

        private async Task CheckTemporaryFiles(string hashCodeDb, string hashCodeFilePath, string temporaryFilePath, byte[] value)
        {
            // A missing hash file gives an empty disk hash, which never equals the decimal text of
            // a hash code, so the first call always writes both files. The ASCII digits written
            // earlier decode the same way under Encoding.Default.
            var hashCodeFileData = File.Exists(hashCodeFilePath)
                ? File.ReadAllBytes(hashCodeFilePath)
                : null;
            var hashCodeDisk = hashCodeFileData != null
                ? Encoding.Default.GetString(hashCodeFileData)
                : string.Empty;

            if (hashCodeDb.Equals(hashCodeDisk))
            {
                return;
            }

            // The content is written before the hash. An interruption in between leaves the old
            // mismatching hash or none at all, so the next call rewrites both files again.
            var fileContent = File.Create(temporaryFilePath);
            using (fileContent)
            {
                await fileContent.WriteAsync(value);
            }

            var hashCodeFile = File.Create(hashCodeFilePath);
            using (hashCodeFile)
            {
                await hashCodeFile.WriteAsync(Encoding.ASCII.GetBytes(hashCodeDb));
            }
        }
    }
}
