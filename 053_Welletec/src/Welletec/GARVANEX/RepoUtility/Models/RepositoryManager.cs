/*
 * Holds the repository list in a concurrent dictionary keyed by Id and mirrors it to an indented
 * JSON file named by ServiceSettings.RepoCash. The constructor loads that file or creates it
 * empty, then makes sure a system repository with Id 0 exists, pointing at
 * ServiceSettings.ZipPackagePath; GetRepositoryes hides it from listings. New Ids come from
 * incrementing the highest Id seen. Each add, each update of a non-null repository and each
 * successful remove rewrites the whole file when IsAutoSave is true; otherwise SaveChenges or
 * SaveChengesAsync must be called. Lookups return the stored objects themselves.
 */
using Welletec.GARVANEX.Common.EntityModels;
using System.Collections.Concurrent;
using System.Text.Json;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models
{
    public class RepositoryManager
    {
        /// <summary>
        /// Holds the highest Id loaded or assigned, and AddRepository pre-increments it. File keys
        /// {0, 3, 7} give the next repository Id 8, and an empty file gives Id 1.
        /// </summary>
        private int _lastRepoID; // Последний назначеный идетентификатор репозитория
        private bool _isSaving;
        private ILogger _logger;
        private ILoggerFactory _loggerFactory;
        private string _repositoryJsonFile = string.Empty;
        private ConcurrentDictionary<int, RepositoryModel> _repositories = new();
        private JsonSerializerOptions _options = new JsonSerializerOptions { WriteIndented = true };
        private object _locker = new(); // для синхронизации загрузки и выгрузки файла
        private object _lockerId = new(); // для синхронизации добавления репозитория и назначения id
        /// <summary>
        /// When false, changes stay in memory until SaveChenges or SaveChengesAsync is called.
        /// </summary>
        public bool IsAutoSave { get; set; } = true;

        public RepositoryManager(ServiceSettings settings, ILoggerFactory loggerFactory)
        {
            _repositoryJsonFile = settings.RepoCash;
            _loggerFactory = loggerFactory;
            _logger = loggerFactory?.CreateLogger<RepositoryManager>();
            if (File.Exists(_repositoryJsonFile))
            {
                LoadFromFile();
            }
            else
            {
                // A missing file is created empty, and LoadFromFile later treats empty text as no
                // repositories.
                File.Create(_repositoryJsonFile).Close();
            }
            // The system repository is added only when the file did not contain Id 0. It reaches
            // the file at the next save.
            if (!_repositories.ContainsKey(0))
            {
                var sysrepo = new RepositoryModel() { Id = 0, Name = "sysrepo", Path = ServiceSettings.ZipPackagePath, Logger = _loggerFactory?.CreateLogger<RepositoryModel>() };
                _repositories.TryAdd(sysrepo.Id, sysrepo);
            }
        }

        /// <summary>
        /// Метод загружает список репозиториев из файла и устанавливает последний ID репозитория.
        /// </summary>
        private void LoadFromFile()
        {
            var text = File.ReadAllText(_repositoryJsonFile);
            if (!string.IsNullOrEmpty(text))
            {
                // A JSON null yields a fresh dictionary. Malformed JSON makes the serializer
                // throw, and nothing here catches it, so the exception leaves the constructor.
                _repositories = JsonSerializer.Deserialize<ConcurrentDictionary<int, RepositoryModel>>(text) ?? new();
                
                if (_repositories.ContainsKey(-1)) // что бы не появлялась старая версия sysrepo
                    _repositories.Remove(-1, out _);

                foreach (var key in _repositories.Keys)
                {
                    if (_lastRepoID < key)
                        _lastRepoID = key;
                    // Each loaded entry gets a fresh Logger from the factory.
                    _repositories[key].Logger = _loggerFactory?.CreateLogger<RepositoryModel>();
                }
            }
        }

        /// <summary>
        /// Метод возвращает описание репозитория по его ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns>репозиторий с переданным ID, либо null, если репозитория нет</returns>
        public RepositoryModel? GetRepossitory(int id)
        {
            // Returns the stored instance, not a copy. Changing it changes the live list without
            // saving.
            if (_repositories.TryGetValue(id, out var repository))
                return repository;
            return null;
        }

        public void SetAvailable(int repoID, bool isAvailable)
        {
            var repo = GetRepossitory(repoID);
            if (repo != null)
            {
                repo.IsAvailable = isAvailable;
            }
        }

        /// <summary>
        /// Each call builds a new list without Id 0, so listings and path checks never see the
        /// system repository.
        /// </summary>
        public List<RepositoryModel> GetRepositoryes() => _repositories.Select(pair => pair.Value).Where(r => r.Id != 0).ToList();

        /// <summary>
        /// Проверяет если в списке репозиториев репозиторий по переданному ID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsRepository(int id) => _repositories.ContainsKey(id);

        public async Task<bool> UpdateRepositoryAsync(RepositoryModel repository)
        {
            bool result = false;
            await Task.Run(() =>
            {
                if (repository != null)
                {
                    repository.LastRead = DateTime.Now;

                    // The indexer throws KeyNotFoundException for an unknown Id, so callers check
                    // ContainsRepository first. TryUpdate fails if the entry was replaced after it
                    // was read. Storing a clone keeps later edits to the caller's object out of
                    // the list.
                    result = _repositories.TryUpdate(repository.Id, repository.Clone(), _repositories[repository.Id]);
                    if (IsAutoSave)
                        Save();
                }
            });
            return result;
        }

        public async Task<bool> AddRepository(RepositoryModel repository)
        {
            bool result = true;
            await Task.Run(() =>
            {
                // Id assignment runs under a lock so concurrent adds get distinct Ids. TryAdd then
                // fails only if that key is already present.
                lock (_lockerId)
                {
                    repository.Id = ++_lastRepoID;
                    repository.Logger = _loggerFactory?.CreateLogger<RepositoryModel>();
                }
                result = _repositories.TryAdd(repository.Id, repository);
                if (IsAutoSave)
                    Save();
            });
            return result;
        }

        public async Task<bool> RemoveRepositoryAsync(int id)
        {
            bool result = false;
            await Task.Run(() =>
            {
                result = RemoveRepository(id);
            });
            return result;
        }

        public async Task<bool> RemoveRepositoryAsync(RepositoryModel repository)
        {
            bool result = false;
            await Task.Run(() =>
            {
                if (repository != null)
                {
                    result = RemoveRepository(repository.Id);
                }
            });
            return result;
        }

        public async Task SaveChengesAsync()
        {
            await Task.Run(() => Save());
        }

        public void SaveChenges()
        {
            Save();
        }

        private bool RemoveRepository(int id)
        {
            // Nothing is saved when the Id was not present.
            if (!_repositories.TryRemove(id, out RepositoryModel? removedRepository))
                return false;

            if (IsAutoSave)
                Save();
            return true;
        }


        private void Save()
        {
            // The lock keeps concurrent saves from interleaving their writes. A write failure is
            // logged and not rethrown, which leaves the in-memory list ahead of the file.
            lock (_locker)
            {
                _isSaving = true;
                try
                {
                    var json = JsonSerializer.Serialize(_repositories, _options);
                    File.WriteAllText(_repositoryJsonFile, json);
                }
                catch (Exception ex)
                {
                    _logger?.LogError("Не удалось получить доступ на запись к файлу: '{}'\n{}", _repositoryJsonFile, ex);
                }
                _isSaving = false;
            }
        }
    }
}
