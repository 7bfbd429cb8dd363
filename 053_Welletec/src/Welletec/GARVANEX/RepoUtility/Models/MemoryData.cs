/*
 * Tracks logged-in browser sessions and fronts the repository list for the web layer, keeping one
 * error text per session ID that callers read through GetLastErrorMessage after a call returns
 * false. Login is checked against the UserManager allow-list, and anyone may log in while that
 * list's allowed count is zero. Sessions live only in memory, while user records are stored
 * through UserManager. Repository calls check existence and duplicate paths here, then hand
 * storage and saving to RepositoryManager, and reads return clones so callers cannot change the
 * stored objects. The user and repository methods that can fail start by clearing their session's
 * error entry, so the text describes only the latest such call.
 */
using Welletec.GARVANEX.Common.EntityModels;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.RegularExpressions;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models
{
    public class MemoryData : IMemoryData
    {
        #region Поля и конструктор

        private int _lastRepoID; // Последний назначеный идентификатор репозитория
        /// <summary>
        /// Active sessions keyed by the session ID carried in UserModel.ID. The stored object is
        /// the caller's own instance, not a clone, so later changes to it show up here.
        /// </summary>
        private ConcurrentDictionary<string, UserModel> _usersId = new ConcurrentDictionary<string, UserModel>();
        /// <summary>
        /// Error text per session ID. GetLastErrorMessage reads it with the indexer, so it throws
        /// KeyNotFoundException for a session that no method has written yet.
        /// </summary>
        private ConcurrentDictionary<string, string> _lastErrorMessages = new ConcurrentDictionary<string, string>();
        private string _lastErrorMessage = string.Empty;
        private UserManager _userManager;
        private RepositoryManager _repositoryManager;
        private ILogger<MemoryData> _logger;
        private ILoggerFactory _loggerFactory;
        private ZipFileManager _zipFileManager;
        private string _userJsonFile = string.Empty;
        private JsonSerializerOptions _options = new JsonSerializerOptions { WriteIndented = true };
        private object _doUserLocker = new();// локер синхронизации чтение\запись на диск для пользователя
        private object _doRepoLocker = new();// локер синхронизации чтение\запись на диск для репозитория

        public UserManager UserManager { get => _userManager; }
        public RepositoryManager RepositoryManager { get => _repositoryManager; }

        public MemoryData(ILogger<MemoryData> logger, UserManager userManager, RepositoryManager repositoryManager, ILoggerFactory loggerFactory)
        {
            _userManager = userManager;
            _logger = logger;
            _loggerFactory = loggerFactory;
            _repositoryManager = repositoryManager;
            _zipFileManager = new ZipFileManager(loggerFactory);  
            _zipFileManager.Start(); // запуск потока обработки запросов на архивации. Остановится по закрытии программы
        }
        #endregion

        #region Пользователи

        /// <summary>
        /// Метод добавляет в список пользователя с логином и именем домена, если пользователь уже есть в спике, 
        /// то не добавляет его
        /// </summary>
        /// <param name="user"></param>
        /// <returns>true, если пользователь успешно добавлен</returns>
        public bool AddLoggedInUser(UserModel user, bool isDomainAdmin = false)
        {
            // The entry is reset first because the checks below append to it with +=.
            _lastErrorMessages[user.ID] = string.Empty;
            // если пользователь указан и такого пользователя еще нет
            _logger?.LogTrace("Попытка добавить залогиненного пользователя.. '{}'", user.ToString());
            // An allowed count of zero means no allow-list is configured, so any user passes this
            // check.
            bool canAdd = _userManager.ContainsUser(user) || _userManager.AallowedUserCount == 0;

            if (!canAdd)
                _lastErrorMessages[user.ID] += $"Пользователю {user.UserKey} не разрешено управлять репозиторием. ";
            
            // A permitted user with a new session ID is stored as the current, not old, session. A
            // session ID that is already present is checked again below.
            if (!_usersId.ContainsKey(user.ID) & canAdd)
            {
                user.IsOldSession = false;
                _usersId.TryAdd(user.ID, user);
            }
            else
            {
                if (canAdd)
                {
                    // Same session ID and same login gives two cases: a live session logging in
                    // again, which is still accepted with a note, or a session already flagged
                    // old, which is removed and refused.
                    if (_usersId[user.ID].Login == user.Login)
                    {
                        if (!_usersId[user.ID].IsOldSession)
                        {
                            _lastErrorMessages[user.ID] += ($"Повторный вход пользователя " + user.ToString());
                        }
                        else
                        {
                            // RemoveUserBySessionID clears this session's error entry, so the
                            // message has to be appended after the call; appended before it, the
                            // message would be lost.
                            RemoveUserBySessionID(user.ID);
                            _lastErrorMessages[user.ID] += ($"Пользователь " + user.ToString() + " закрывал вкладку, нужно перелогиниться.");
                            canAdd = false;
                        }
                    }
                    else
                    {
                        // The session ID is already held by a different login, so the new user is
                        // refused.
                        _lastErrorMessages[user.ID] += "Пользователь с таким ID уже существует. ";
                        canAdd = false;
                    }
                }
            }
            if (!string.IsNullOrEmpty(_lastErrorMessages[user.ID]))
            {
                _logger?.LogInformation(_lastErrorMessages[user.ID]);
            }
            if (canAdd)
            {
                // Старые старницы обновляем если они есть
                Task.Run(() =>
                {
                    // Every other session with the same user key is flagged old. A later
                    // AddLoggedInUser from such a session is refused and removes it, which forces
                    // a fresh login there. Wait() makes the flags set before the method returns.
                    var users = _usersId.Values.Where(u => u.UserKey == user.UserKey && u.ID != user.ID).ToList();
                    foreach (var currentUser in users)
                    {
                        currentUser.IsOldSession = true;
                    }
                }).Wait();
                if (isDomainAdmin)
                    _logger?.LogInformation($"Доменный администратор " + user.ToString() + " вошел в систему.");
                else
                    _logger?.LogInformation($"Пользователь " + user.ToString() + " вошел в систему.");
            }
            else
            {
                _logger?.LogInformation($"Пользователь " + user.ToString() + " попытался войти в систему.");
            }

            // Navigation state is copied from the stored user record even when the login was
            // refused. The history gets a new list, so the session does not share it with the
            // stored record. With no allow-list, a user unknown to UserManager is stored on first
            // login.
            var oldUser = _userManager.GetUser(user.UserKey);
            if (oldUser != null)
            {
                user.NavigationPosition = oldUser.NavigationPosition;
                user.NavigationHistory = new List<string>(oldUser.NavigationHistory);
                user.SelectedRepositoryID = oldUser.SelectedRepositoryID;
            }
            else if (_userManager.AallowedUserCount == 0)
            {
                _userManager.AddOrUpdateUserAsync(user);
            }
            return canAdd;
        }

        /// <summary>
        /// The session is looked up by user.ID while any error goes under sessionID. The in-memory
        /// session is replaced by the given object, and the user is also passed to UserManager for
        /// storage.
        /// </summary>
        public bool UpdateUser(UserModel user, string sessionID)
        {
            _lastErrorMessages[sessionID] = string.Empty;
            if (_usersId.ContainsKey(user.ID))
            {
                _usersId.TryUpdate(user.ID, user, _usersId[user.ID]);
                _userManager.AddOrUpdateUserAsync(user);
                return true;
            }
            _lastErrorMessages[sessionID] = "Пользователь " + user.ID + " не найден";
            return false;
        }

        public UserModel? GetUserByID(string id)
        {
            // Returns a clone, so edits by the caller must come back through UpdateUser to take
            // effect.
            if (_usersId.TryGetValue(id, out UserModel user))
                return user.Clone();
            return null;
        }

        public List<UserModel> GetAllowedUsers(string sessionID)
        {
            List<UserModel> allowedUsers = new();
            foreach (var user in _userManager.GetUsers())
            {
                allowedUsers.Add(user.Clone());
            }
            return allowedUsers;
        }

        public UserModel? GetAllowedUser(string login)
        {
            // CreateUser builds a template from the login, and a null template gives null.
            // CompareTo then picks the first allow-list entry that matches it, and the returned
            // clone is flagged as an old session.
            UserModel? user = RUCommonFunc.CreateUser(login);
            if (user == null)
                return null;
            var users = _userManager.GetUsers();
            foreach (var item in users)
            {
                if (user.CompareTo(item))
                {
                    var newUser = item.Clone();
                    newUser.IsOldSession = true;
                    return newUser;
                }
            }
            return null;
        }

        public bool RemoveUserBySessionID(string id)
        {
            _lastErrorMessages[id] = string.Empty;
            // Both calls must succeed. The first one supplies the user for the log line.
            if (_usersId.TryGetValue(id, out UserModel user) && _usersId.TryRemove(id, out UserModel deletedUser))
            {
                _logger.LogInformation($"Пользователь " + user.ToString() + " вышел");
                return true;
            }
            _lastErrorMessages[id] = "Пользователя с таким ID не существует";
            return false;
        }

        /// <summary>
        /// Flags the session old, logs, then removes it. An unknown ID returns false and leaves the
        /// error entry empty.
        /// </summary>
        public bool UserClosedPage(string id)
        {
            _lastErrorMessages[id] = string.Empty;
            if (_usersId.TryGetValue(id, out UserModel user))
            {
                user.IsOldSession = true;
                _logger.LogInformation($"Пользователь " + user.ToString() + " закрыл страницу.");
                RemoveUserBySessionID(id);
                return true;
            }
            return false;
        }
        #endregion

        #region Репозитории

        public async Task<bool> AddRepositoryAsync(RepositoryModel repository, string sessionID)
        {
            _lastErrorMessages[sessionID] = string.Empty;
            // CheckRepositoryPath yields -1 when no path matches, and no repository is kept under
            // key -1, so ContainsRepository is then false and the add goes ahead.
            var findRepoID = CheckRepositoryPath(repository);
            if (_repositoryManager.ContainsRepository(findRepoID))
            {
                _lastErrorMessages[sessionID] = "Репозиторий с сетевым путем '" + repository.Path + "' уже добавлен";
                return false;
            }

            // RepositoryManager assigns the new Id, overwriting any Id the caller set.
            bool isAddResult = await _repositoryManager.AddRepository(repository);
            if (!isAddResult)
            {
                _lastErrorMessages[sessionID] = "Репозиторий с сетевым путем '" + repository.Path + "' добавить не удалось.";
                return false;
            }
            _logger.LogInformation($"Пользователь {GetUserByID(sessionID)?.Login ?? "<не определен>"} добавил репозиторий: '{repository.Path}'");
            return true;
        }

        /// <summary>
        /// Если по чему-то нашло репозиторий по телу в списке возвращает ID существующего репозитория.
        /// Если в списке нет репозитория то возвращает -1
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        private int CheckRepositoryPath(RepositoryModel repository)
        {
            int result = -1;
            // Paths are compared as exact, case-sensitive strings, so '\\srv\share' and
            // '\\SRV\share' count as different. GetRepositoryes leaves out the Id 0 system
            // repository, so its path never counts as a duplicate.
            foreach (var craepo in _repositoryManager.GetRepositoryes())
            {
                if (craepo.Path == repository.Path)
                {
                    result = craepo.Id;
                    break;
                }
            }
            return result;
        }

        private string PathNormalize(RepositoryModel repository)
        {
            // Empty parts are dropped when splitting on backslashes. A first part that is not four
            // dot-separated digit groups is cut at its first dot, so '\\srv.corp\share\dir' splits
            // into srv.corp, share and dir, and the method returns '\\srv\share\dir'.
            var slices = repository.Path.Split('\\').Where(st => !string.IsNullOrEmpty(st)).ToArray();

            Regex regIp = new Regex(@"^\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3}$");

            if (slices.Length > 0 && !regIp.IsMatch(slices[0]))
            {
                slices[0] = slices[0].Split('.')[0];
            }
            return @"\\" + string.Join("\\", slices);
        }

        public async Task<bool> UpdateRepositoryAsync(RepositoryModel repository, string sessionID)
        {
            _lastErrorMessages[sessionID] = string.Empty;

            // An update needs an existing Id. Unlike the add path, errors here are appended with
            // '; ' separators.
            if (!_repositoryManager.ContainsRepository(repository.Id))
            {
                _lastErrorMessages[sessionID] += $"Нет репозитория для обновления; ";
                return false;
            }

            var findRepoID = CheckRepositoryPath(repository);
            // A repository may keep its own path. Only a match on another Id blocks the update.
            if (findRepoID != -1 && findRepoID != repository.Id)
            {
                _lastErrorMessages[sessionID] += $"В списке репозиториев уже существует репозиторий с путем '" + repository.Path + "'; ";
                return false;
            }

            // RepositoryManager stamps LastRead on the passed object and stores a clone of it.
            bool result = await _repositoryManager.UpdateRepositoryAsync(repository);
            if (!result)
            {
                _lastErrorMessages[sessionID] += $"Не удалось обновить репозиторий '{repository.Path}'; ";
            }

            if (result)
            {
                _logger.LogDebug($"Пользователь {GetUserByID(sessionID)?.Login ?? "<не определен>"} обновил репозиторий: '{repository.Path}'");
            }
            return result;
        }

        public RepositoryModel? GetRepository(int id, string sessionID)
        {
            // Returns a clone, or null for an unknown Id. Id 0 is found here even though the list
            // calls skip it.
            return _repositoryManager.GetRepossitory(id)?.Clone();
        }

        public RepositoryModel? GetFirstRepository(string sessionID)
        {
            var repos = _repositoryManager.GetRepositoryes();
            // Returns the first non-system repository in dictionary enumeration order, which need
            // not be the lowest Id.
            if (repos.Count > 0)
                return _repositoryManager.GetRepositoryes().First().Clone();
            return null;
        }

        public async Task<bool> RemoveRepositoryAsync(int id, string sessionID)
        {
            _lastErrorMessages[sessionID] = string.Empty;
            // The clone is fetched only to capture the path for the log line, and it is disposed
            // right after.
            var repo = GetRepository(id, sessionID);
            var repoPath = "Не найден";
            if (repo != null)
            {
                repoPath = repo.Path;
                repo.Dispose();
            }
            if (!_repositoryManager.ContainsRepository(id))
            {
                _lastErrorMessages[sessionID] = "Репозиторий не найден;";
                return false;
            }
            bool result = await _repositoryManager.RemoveRepositoryAsync(id);
            if (!result)
            {
                _lastErrorMessages[sessionID] = "Репозиторий не удалось удалить;";
            }
            if (result)
            {
                _logger.LogInformation($"Пользователь {GetUserByID(sessionID)?.Login ?? "<не определен>"} удалил репозиторий: '{repoPath}'");
            }
            return result;
        }

        /// <summary>
        /// Метод возвращает копию с всей информацией по репозиториям
        /// </summary>
        /// <returns></returns>
        public List<RepositoryModel> GetRepositories(string sessionID)
        {
            // Id 0 is not included, because GetRepositoryes filters it out.
            var reps = new List<RepositoryModel>();
            foreach (var rep in _repositoryManager.GetRepositoryes())
            {
                reps.Add(rep.Clone());
            }
            return reps;
        }

        #endregion

        #region Функциональный код 

        public string GetLastErrorMessage(string sessionID)
        {
            return _lastErrorMessages[sessionID];
        }

        public void SetAvailable(int repoID, bool isAvailable)
        {
            // Unknown Ids are ignored. The flag is set on the stored object and is not written to
            // file by this call.
            _repositoryManager.SetAvailable(repoID, isAvailable);
        }
        #endregion
    }

}
