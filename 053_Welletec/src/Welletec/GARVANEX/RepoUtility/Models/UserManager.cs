/*
 * Keeps the set of allowed users in a concurrent dictionary keyed by each user's UserKey and
 * mirrors it to the JSON file named by settings.UserCash. The constructor loads that file, or
 * writes an empty one when it is missing. Each add or remove then rewrites the whole file unless
 * IsAutoSave is off; in that case SaveChenges or SaveChengesAsync must be called. Users stored
 * without a domain have their login split into login and domain parts, both on load and on add.
 * ContainsUser always reports a fixed console login as present, although it is never stored.
 */
using Welletec.GARVANEX.RepoUtility.Models.Helpers;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System.Collections.Concurrent;
using System.Security.AccessControl;
using System.Text.Json;
using System.Text.Json.Nodes;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models
{
    public class UserManager
    {
        #region Fields
        private ConcurrentDictionary<string, UserModel> _users = new();
        private Microsoft.Extensions.Logging.ILogger? _logger;

        private string _userJsonFile = string.Empty;

        private JsonSerializerOptions _options = new JsonSerializerOptions { WriteIndented = true };

        private object _locker = new object();
        #endregion

        #region Properties
        /// <summary>
        /// When false, changes stay in memory until SaveChenges or SaveChengesAsync is called.
        /// </summary>
        public bool IsAutoSave
        {
            get; set;
        } = true;

        /// <summary>
        /// Counts stored users only; the console login that ContainsUser accepts is not included.
        /// </summary>
        public int AallowedUserCount
        {
            get => _users.Count;
        }
        #endregion

        #region Constructors
        public UserManager( ServiceSettings settings, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory )
        {
            _userJsonFile = settings.UserCash;
            _logger = loggerFactory?.CreateLogger<RepositoryManager>();

            if ( File.Exists( _userJsonFile ) )
            {
                lock ( _locker )
                {
                    LoadFromFile();
                }
            }
            else
            {
                Save();
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Looks the user up by dictionary key, which is UserKey and not necessarily the plain
        /// login; null or empty input returns null.
        /// </summary>
        public UserModel? GetUser( string? userLogin )
        {
            if ( !string.IsNullOrEmpty( userLogin ) )
            {
                if ( _users.TryGetValue( userLogin, out var user ) )
                {
                    return user;
                }
            }
            return null;
        }

        public List<UserModel> GetUsers()
        {
            return _users.Values.ToList();
        }

        /// <summary>
        /// True for an exact key match or for the fixed console login; empty input is false.
        /// </summary>
        public bool ContainsUser( string? userLogin )
        {
            return ( !string.IsNullOrEmpty( userLogin )
                && ( _users.ContainsKey( userLogin ) || "WelletecGARVANEX5Console".Equals( userLogin ) ) );
        }

        /// <summary>
        /// Scans every stored user with CompareTo, so the cost grows with the number of users.
        /// </summary>
        public bool ContainsUser( UserModel? user )
        {
            if ( user == null )
            {
                return false;
            }

            foreach ( var userFromService in _users.Values )
            {
                if ( user.CompareTo( userFromService ) )
                {
                    return true;
                }
            }


            return "WelletecGARVANEX5Console".Equals( user.Login );
        }

        /// <summary>
        /// Runs on a thread-pool task and replaces any existing entry with the same UserKey. The
        /// login is split before the key is read, so UserKey reflects the normalized login and
        /// domain.
        /// </summary>
        public async Task AddOrUpdateUserAsync( UserModel? user )
        {
            await Task.Run( () =>
            {
                if ( user != null )
                {
                    if ( string.IsNullOrEmpty( user.Domain ) )
                    {
                        (string login, string domain) = user.Login.SplitUserLogin();
                        user.Login = login;
                        user.Domain = domain;
                    }
                    _users.AddOrUpdate( user.UserKey, user, ( login, oldUser ) => user );

                    if ( IsAutoSave)
                    {
                        Save();
                    }
                }
            } );
        }

        public async Task RemoveUserAsync( string? userLogin )
        {
            await Task.Run( () =>
            {
                if ( !string.IsNullOrEmpty( userLogin ) )
                {
                    RemoveUser( userLogin );
                }
            } );
        }

        public async Task RemoveUserAsync( UserModel? user )
        {
            await Task.Run( () =>
            {
                if ( user != null )
                {
                    RemoveUser( user.Login );
                }
            } );
        }

        public async Task SaveChengesAsync()
        {
            await Task.Run( () =>
            {
                Save();
            } );
        }

        public void SaveChenges()
        {
            Save();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// First tries userLogin as a key, then looks for the first user whose Login equals it. If
        /// neither matches, the failed removal is logged, and the file is still rewritten when
        /// auto-save is on.
        /// </summary>
        private void RemoveUser( string userLogin )
        {
            string name = userLogin;
            if ( !_users.ContainsKey( name ) )
            {
                name = _users.FirstOrDefault( u => u.Value.Login == userLogin ).Key ?? userLogin;
            }

            if ( !_users.TryRemove( name, out var user ) )
            {
                _logger?.LogError( "Не удалось удалить пользователя " + userLogin + ", т.к. он не найден." );
            }


            if ( IsAutoSave )
            {
                Save();
            }
        }

        /// <summary>
        /// Runs under _locker so concurrent saves do not interleave their writes; write errors are
        /// logged, not thrown.
        /// </summary>
        private void Save()
        {
            lock ( _locker )
            {
                try
                {
                    string txt = JsonSerializer.Serialize( _users, _options );
                    File.WriteAllText( _userJsonFile, txt );

                }
                catch ( Exception ex )
                {
                    _logger?.LogError( "Не удалось получить доступ на запись к файлу: '{}'\n{}", _userJsonFile, ex );
                }
            }
        }

        /// <summary>
        /// An empty file keeps the current empty map, and invalid JSON throws out of the
        /// constructor. Each loaded entry is then removed and re-added under its recomputed
        /// UserKey, so the keys in the file need not match. Keys is a snapshot, so changing the
        /// dictionary inside the loop is allowed. If two users end up with the same key, TryAdd
        /// keeps the first and drops the other.
        /// </summary>
        private void LoadFromFile()
        {
            string txt = File.ReadAllText( _userJsonFile );

            if ( !string.IsNullOrEmpty( txt ) )
            {
                _users = JsonSerializer.Deserialize<ConcurrentDictionary<string, UserModel>>( txt )
                                ?? new ConcurrentDictionary<string, UserModel>();
            }

            foreach ( string userKey in _users.Keys )
            {
                var user = _users[ userKey ];
                _users.Remove( userKey, out var k );

                if ( string.IsNullOrEmpty( user.Domain ) )
                {
                    (string login, string domain) = user.Login.SplitUserLogin();
                    user.Login = login;
                    user.Domain = domain;
                }
                _users.TryAdd( user.UserKey, user );
            }
        }
        #endregion
    }
}
