/*
 * Receives files uploaded in chunks into a per-user temporary directory under the configured
 * upload path and tracks uploads still in progress. Each UploadFile call appends one chunk. The
 * first chunk creates or truncates the target file and registers it in a nested map keyed by user
 * name and then file name. That map is persisted to FileData.json, so unfinished uploads survive a
 * restart. The last chunk compares the final length with the declared size and removes the entry.
 * A per-login error flag records any failure until NewUpload clears it along with the user's
 * temporary directory.
 */
#region Usings
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.Models.RepoServiceModel;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.AspNetCore.Http;
using NLog;
using System.Collections.Concurrent;
using System.IO;
using System.Text.Json;
using WebApplicationRazor.Models;
#endregion
namespace Welletec.GARVANEX.RepoUtility.Models
{
    public class UploaFileManager
    {
        #region Fields

        /// <summary>
        /// Name of the JSON file, stored in the upload directory, that holds the in-progress map.
        /// </summary>
        const string FILE_DATA = "FileData.json";

        private string _dataFilePath = string.Empty;

        private Microsoft.Extensions.Logging.ILogger<UploaFileManager> _logger;

        private Interfaces.IMemoryData _memoryData;

        private readonly string _tempUploadPath = string.Empty;
        private RepoUtilityDriver _repoUtilityDriver;

        /// <summary>
        /// Serializes writes to the state file; the dictionaries themselves are concurrent.
        /// </summary>
        private object _locker = new object();

        // <UserName, <FileName, FileInfo>>
        ConcurrentDictionary<string, ConcurrentDictionary<string, UploadFileInfo>> _uploadFiles = new();
        /// <summary>
        /// Keyed by user login, whereas _uploadFiles and the temporary directories are keyed by
        /// user name.
        /// </summary>
        ConcurrentDictionary<string, bool> _hasUploadError = new();
        #endregion

        #region Constructors

        /// <summary>
        /// Creates the upload directory if needed, then restores the in-progress map from
        /// FileData.json. A missing state file is created empty, and an empty file leaves the map
        /// empty.
        /// </summary>
        public UploaFileManager(
            Microsoft.Extensions.Logging.ILoggerFactory loggerFactory,
            Interfaces.IMemoryData memoryData,
            RepoUtilityDriver repoUtilityDriver,
            ServiceSettings settings )
        {
            _tempUploadPath = settings.UploadPath;
            if ( !Directory.Exists( _tempUploadPath ) )
            {
                Directory.CreateDirectory( _tempUploadPath );
            }

            _logger = loggerFactory.CreateLogger<UploaFileManager>();
            _memoryData = memoryData;
            _repoUtilityDriver = repoUtilityDriver;

            string txt = string.Empty;
            _dataFilePath = Path.Combine( _tempUploadPath, FILE_DATA );
            if ( File.Exists( _dataFilePath ) )
            {
                txt = File.ReadAllText( _dataFilePath );
            }
            else
            {
                File.Create( _dataFilePath ).Close();
            }

            if ( !string.IsNullOrEmpty( txt ) )
            {
                // Malformed JSON throws here, out of the constructor.
                _uploadFiles = JsonSerializer.Deserialize<ConcurrentDictionary<string, ConcurrentDictionary<string, UploadFileInfo>>>( txt )
                                ?? new ConcurrentDictionary<string, ConcurrentDictionary<string, UploadFileInfo>>();
            }
        }
        #endregion

        /// <summary>
        /// Call before a batch of uploads: it clears the user's error flag and deletes the user's
        /// whole temporary directory, including any partial files.
        /// </summary>
        public void NewUpload( UserModel user )
        {
            _logger.LogDebug( "Пользователь {0} начинает загрузку файлов", user.ToString() );
            _hasUploadError.TryRemove( user.Login, out _ );
            ClearTempDirectory( user );
        }

        public void ClearTempDirectory( UserModel user )
        {
            string pathTemp = GetTempUserPath( user );

            if ( Directory.Exists( pathTemp ) )
            {
                Directory.Delete( pathTemp, true );
            }
        }

        public bool HasUploadError( UserModel user )
        {
            if ( _hasUploadError.TryGetValue( user.Login, out var hasError ) )
            {
                return hasError;
            }

            return false;
        }

        #region Public methods

        /// <summary>
        /// Expects the form fields fileName, webPath, chunkCount, chunk and fileSize, plus one file
        /// part holding the chunk bytes. It returns IsCompleted together with the file info only
        /// after the last chunk, and only when the length matches; intermediate chunks return
        /// neither completion nor error. Any exception, including a non-numeric field or a missing
        /// file part, becomes an UploadError result and sets the user's error flag.
        /// </summary>
        public Result UploadFile( IFormCollection form, UserModel user, out FileInfo? outfileInfo )
        {
            Result result = new Result();
            outfileInfo = null;
            FileStream? file_data_temp = null;
            try
            {
                string fileName = form[ "fileName" ].ToString();
                string webPath = form[ "webPath" ].ToString();
                int chunk_count = int.Parse( form[ "chunkCount" ] );
                int current_chunk = int.Parse( form[ "chunk" ] );
                long fileSize = long.Parse( form[ "fileSize" ] );

                if ( !string.IsNullOrEmpty( webPath ) )
                {
                    // Only the directory part of webPath is kept, e.g. "docs/a/file.txt" becomes
                    // "docs/a", because the file name arrives separately.
                    webPath = Path.GetDirectoryName( webPath ) ?? string.Empty;
                }

                string fileTempFile = Path.Combine( _tempUploadPath, user.Name, webPath, fileName );
                // Both the file and its directory must resolve inside the user's temporary
                // directory, so ".." segments in fileName or webPath cannot reach other locations.
                if ( !IsInsideDirectory( GetTempUserPath( user ), fileTempFile )
                     || !IsInsideDirectory( GetTempUserPath( user ), Path.Combine( _tempUploadPath, user.Name, webPath ) ) )
                {
                    throw new ArgumentException( "Недопустимый путь файла: '" + fileName + "'" );
                }
                FileInfo fileInfo = new FileInfo( fileTempFile );
                // Chunk 0 always truncates an existing file, so a restarted upload starts over
                // instead of appending to old data.
                if ( !fileInfo.Exists || current_chunk == 0 )
                {
                    if ( !Directory.Exists( Path.Combine( _tempUploadPath, user.Name, webPath ) ) )
                    {
                        Directory.CreateDirectory( Path.Combine( _tempUploadPath, user.Name, webPath ) );
                    }

                    fileInfo.Create().Close();// Создаём пустой файл
                                              // Добавляем в словарь

                    if ( !_uploadFiles.ContainsKey( user.Name ) )
                    {
                        _uploadFiles.TryAdd( user.Name, new() );
                    }

                    if ( _uploadFiles.TryGetValue( user.Name, out var userCahe ) )
                    {
                        // TryAdd keeps an existing entry for the same file name, so a restarted
                        // upload keeps its original start time.
                        userCahe.TryAdd( fileName,
                                         new UploadFileInfo()
                                         {
                                             FileName = fileName,
                                             webPath = webPath,
                                             FileSize = fileSize,
                                             StartUpload = DateTime.Now
                                         } );

                        SaveData();
                    }
                }

                if ( current_chunk == 0 )
                {
                    _logger.LogDebug( $"Пользователь {user.ToString()} начатл загрузку файла: '{fileName}'" );
                }

                // Chunks are appended in arrival order, so they must arrive one after another
                // starting from 0.
                file_data_temp = new FileStream( fileTempFile, FileMode.Append, FileAccess.Write );
                form.Files[ 0 ].CopyTo( file_data_temp );
                file_data_temp.Close();

                // Если это последний кусок - проверяем размер файла и завершаем загрузку
                if ( chunk_count - 1 == current_chunk )
                {
                    // Chunks are numbered from 0, so with chunkCount 3 this check runs on chunk 2.
                    // Refresh is needed because the FileInfo cached its length before the appends.
                    fileInfo.Refresh();
                    if ( fileInfo.Length == fileSize )
                    {
                        _logger.LogInformation( "Загрузка файла: '" + fileName + "' успешна" );
                        result.IsCompleted = true;
                        outfileInfo = fileInfo;
                    }
                    else
                    {
                        result.IsError = true;
                        result.ErrorCode = ResultErrorCode.UploadError;
                        result.ErrorMsg = $"Размер файла '{fileName}' ({fileInfo.Length} б). не соответсвует оригиналу ({fileSize})!";
                        _logger.LogWarning( "Загрузка файла: '" + fileName + "' не успешна, \n" + result.ErrorMsg );

                        // TryAdd leaves an already set flag in place; only NewUpload clears it.
                        _hasUploadError.TryAdd( user.Login, true );
                    }

                    // The entry is removed whether or not the size matched, so a mismatched file
                    // stays on disk but is no longer tracked as unfinished.
                    if ( _uploadFiles.TryGetValue( user.Name, out var userCahe ) )
                    {
                        // Удалим файл из кеширования
                        if ( userCahe.TryRemove( fileName, out var fileInfoTemp ) )
                        {
                            SaveData();
                        }
                    }
                }
                else
                {
                    result.CommandDescription = "Процесс загрузки файла '" + fileName + "'";
                }
            }
            catch ( Exception ex )
            {
                result.ErrorMsg = "Ошибка при загрузке файла: \n\t " + ex.Message;
                result.IsCompleted = false;
                result.ErrorCode = ResultErrorCode.UploadError;
                result.IsError = true;

                _hasUploadError.TryAdd( user.Login, true );
                _logger.LogInformation( result.ErrorMsg );
            }
            finally
            {
                if ( file_data_temp != null )
                {
                    file_data_temp.Close();
                    file_data_temp.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the temporary file of every entry still in the map and drops that entry; entries
        /// whose file is already gone stay in the map. Keys of a ConcurrentDictionary is a
        /// snapshot, so removing entries during the loop is allowed.
        /// </summary>
        public void RemoveNotFullFiles( UserModel user )
        {
            if ( _uploadFiles.TryGetValue( user.Name, out var userCahe ) )
            {
                foreach ( string name in userCahe.Keys )
                {
                    if ( userCahe.TryGetValue( name, out var fileInfo ) )
                    {
                        // Проверяем наличие временного файла
                        string fileDataTemp = Path.Combine( _tempUploadPath, user.Name, fileInfo.webPath, fileInfo.FileName );
                        if ( File.Exists( fileDataTemp ) )
                        {
                            File.Delete( fileDataTemp );
                            userCahe.TryRemove( name, out var fileInfoTemp );
                            SaveData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает временный каталог пользователя
        /// </summary>
        public string GetTempUserPath( UserModel user )
        {
            return Path.Combine( _tempUploadPath, user.Name );
        }

        // Проверяет, что путь находится внутри каталога root
        private static bool IsInsideDirectory( string root, string path )
        {
            // Both paths are made absolute and the root's trailing separator is trimmed. Requiring
            // a separator right after the root stops "/up/bob2/x" from matching the root
            // "/up/bob". The comparison is ordinal, so case matters.
            string rootFull = Path.TrimEndingDirectorySeparator( Path.GetFullPath( root ) );
            string pathFull = Path.GetFullPath( path );
            return pathFull == rootFull
                   || pathFull.StartsWith( rootFull + Path.DirectorySeparatorChar, StringComparison.Ordinal );
        }

        // Сохраняет в _dataFilePath текущее состояния _uploadFiles
        private void SaveData()
        {
            lock ( _locker )
            {
                // Rewrites the whole map after every add and remove.
                File.WriteAllText( _dataFilePath, JsonSerializer.Serialize( _uploadFiles ) );
            }
        }
        #endregion
    }

    /// <summary>
    /// Persisted record of an in-progress upload. Property names become keys in FileData.json, so
    /// renaming them stops existing files from binding to those properties.
    /// </summary>
    [Serializable]
    class UploadFileInfo
    {
        public string FileName { get; set; } = string.Empty;
        public string webPath { get; set; } = string.Empty;
        public DateTime StartUpload { get; set; }
        public long FileSize { get; set; }
    }
}
