/*
 * Wraps a JSON settings file as an editable node tree addressed by colon-separated keys, where
 * "a:b:c" means property c inside object b inside object a. The constructor creates the file if it
 * is missing or empty, then parses it. The indexer and Remove change only the in-memory tree, and
 * nothing reaches disk until Save is called. BackupTo and RestoreFromBackup copy the file itself,
 * and a restore reparses it, so unsaved edits are discarded. Comments in the file are accepted on
 * load but are not written back by Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using WebApplicationRazor.Models;
using Logger = NLog.Logger;


namespace Welletec.GARVANEX.RepoUtility.Models.Helpers
{
    /// <summary>
    /// Пример данных в конфигурационном файле: "key1:key2:key3": "value"
    /// </summary>
    public class AppSettingsDocument
    {
        private JsonNode? _doc;
        private Microsoft.Extensions.Logging.ILogger<AppSettingsDocument>? _logger;

        /// <summary>
        /// Leaves the path empty and the tree unparsed; the first key access then builds an empty
        /// root object in GetParentNode.
        /// </summary>
        public AppSettingsDocument()
        {
        }

        public AppSettingsDocument( string path, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory )
        {
            if ( loggerFactory != null )
            {
                _logger = loggerFactory.CreateLogger<AppSettingsDocument>();
            }
            _filePath = path;
            Init();
        }
        private void Init()
        {
            var f = new FileInfo( _filePath );
            // A zero-length file is not valid JSON, so it is replaced by an empty object before
            // parsing.
            if ( !f.Exists || f.Length == 0 )
            {
                using ( var fl = new StreamWriter( _filePath ) )
                {
                    fl.WriteLine( "{\n}" );
                    _logger?.LogWarning( "Используемый файл настроек " + _filePath + " пуст!" );
                }
            }

            using ( var stream = new FileStream( _filePath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read ) )
            {
                // Property lookups on the resulting tree ignore case, so "Port" and "port" address
                // the same setting.
                _doc = JsonNode.Parse( stream, new JsonNodeOptions { PropertyNameCaseInsensitive = true },
                                       new JsonDocumentOptions()
                                       {
                                           CommentHandling = JsonCommentHandling.Skip
                                       } );
            }
        }

        /// <summary>
        /// Setting logs the change with the user's name (null when no user is passed) and creates
        /// any missing parent objects; getting returns null when any segment of the key is absent.
        /// </summary>
        public JsonNode? this[ string key, UserModel? user = null ]
        {
            get => GetValue( key );
            set => SetValue( key, value, user );
        }

        private string _filePath = string.Empty;

        private JsonNode? GetValue( string key )
        {
            var p = GetParentNode( key, false, out var lastKey );

            return p?[ lastKey ];
        }

        private void SetValue( string key, JsonNode? value, UserModel? user )
        {
            _logger?.LogInformation( "Пользователь {} изменил значение параметра {} на '{}'", user?.Name, key, value );

            var p = GetParentNode( key, true, out var lastKey );
            p[ lastKey ] = value;
        }

        /// <summary>
        /// Walks every segment but the last and returns the node that should hold the last one,
        /// reporting its name through targetProperty. Example: "Db:Main:Timeout" descends through
        /// Db and then Main and gives targetProperty "Timeout". With create false, a missing
        /// segment returns null; with create true, an empty object is inserted for it. A key
        /// without ':' returns the root itself.
        /// </summary>
        private JsonNode? GetParentNode( string key, bool create, out string targetProperty )
        {
            JsonNode? cur;
            var parts = key.Split( ':' );
            targetProperty = parts[ parts.Length - 1 ];

            if ( _doc == null )
            {
                _doc = new JsonObject();
            }
            var doc = _doc.Root;

            for ( int i = 0; i < parts.Length - 1; i++ )
            {
                cur = doc[ parts[ i ] ];
                if ( cur == null )
                {
                    if ( create )
                    {
                        cur = new JsonObject();
                        doc[ parts[ i ] ] = cur;
                    }
                    else
                    {
                        return null;
                    }
                }
                doc = cur;
            }
            return doc;
        }

        /// <summary>
        /// Only the in-memory tree changes, so Save must follow to persist the removal; missing
        /// keys are ignored without a message.
        /// </summary>
        public void Remove( string key, UserModel? user = null )
        {
            if ( string.IsNullOrEmpty( key ) )
            {
                return;
            }

            var p = GetParentNode( key, false, out var lastKey );
            var v = p?[ lastKey ];

            if ( v != null )
            {
                var par = v.Parent;
                if ( par != null )
                {
                    var parts = key.Split( ':' );
                    // The property is removed from its actual parent by the last segment alone,
                    // e.g. "Db:Main" removes "Main" from the Db object.
                    key = parts[ parts.Length - 1 ];
                    par.AsObject().Remove( key );
                    _logger?.LogInformation( "Пользователь {} удалил значение параметра {}", user?.Name, key );
                }
            }
        }

        public void BackupTo( string path )
        {
            if ( File.Exists( _filePath ) )
            {
                File.Copy( _filePath, path, true );
            }
        }

        /// <summary>
        /// Init runs even when the backup is absent, so the tree is always reloaded from the
        /// current file and unsaved edits are lost.
        /// </summary>
        public void RestoreFromBackup( string path )
        {
            if ( File.Exists( path ) )
            {
                File.Copy( path, _filePath, true );
            }

            Init();
        }

        /// <summary>
        /// Empties the root object in memory only; the file keeps its content until Save is called.
        /// </summary>
        public void Clear()
        {
            if ( _doc == null )
            {
                return;
            }

            var root = _doc.Root.AsObject();
            root.Clear();
        }

        /// <summary>
        /// An empty path writes back to the loaded file, and FileMode.Create truncates the target
        /// first. A null tree is written as an empty object. Failures are logged and then rethrown
        /// to the caller.
        /// </summary>
        public void Save( string path = "" )
        {
            FileStream? stream = null;
            try
            {
                if ( string.IsNullOrEmpty( path ) )
                {
                    stream = new FileStream( _filePath, FileMode.Create, FileAccess.Write, FileShare.None );
                }
                else
                {
                    stream = new FileStream( path, FileMode.Create, FileAccess.Write, FileShare.None );
                }
                // The writer is disposed inside the try, which flushes its buffer before the
                // finally block closes the stream.
                using ( var writer = new Utf8JsonWriter( stream, new JsonWriterOptions
                {
                    Indented = true,
                } ) )
                {
                    if ( _doc == null )
                    {
                        _doc = new JsonObject();
                    }
                    _doc.WriteTo( writer );
                }
            }
            catch ( Exception ex )
            {
                _logger?.LogError( ex, "Не удалось сохранить файл настроек {}", string.IsNullOrEmpty( path ) ? _filePath : path );
                throw;
            }
            finally
            {
                stream?.Close();
                stream?.Dispose();
            }



        }
    }
}
