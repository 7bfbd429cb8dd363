/*
 * Talks to an Aptly server's REST API to list local repositories and their Debian packages, and to
 * create, delete, fill and republish those repositories. Connect probes the server through
 * AptlyExists, which stores the repository list in localRepos and sets apiEnabled. GetPackages and
 * GetAllPackages then walk that list: the first counts packages, the second converts each
 * AptlyPackage into a DebianPackage added to the inherited packages list. Each call builds its URL
 * from ApiAddress and opens its own short-lived HttpClient, and most failures are swallowed,
 * logged, or reported as a 304 NotModified response instead of an exception. Uploading puts files
 * in a server folder that AddToRepo imports by the same folder name, after which
 * UpdatePublishedRepo republishes the repository.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.LinRepo
{
    /// <summary>
    /// Deb repository backed by an Aptly server. The fetch methods overwrite shared state
    /// (localRepos, AptlyPackages, packages), so what these hold depends on the order of calls.
    /// </summary>
    public class Aptly : LinDebRepository
    {
        /// <summary>
        /// Set only by Connect, from the result of AptlyExists on the configured address and port.
        /// </summary>
        private bool apiEnabled { get; set; } = false;
        public bool ApiEnabled { get { return apiEnabled; } }
        public string ApiAddress => GetFirstAddress(repoAddress) + ":" + Port;
        public AptlyLocalRepo CurrentLocalRepo { get; set; }
        /// <summary>
        /// Repository list from the last successful /api/repos call; a failed call leaves the
        /// previous value in place.
        /// </summary>
        public IEnumerable<AptlyLocalRepo> localRepos { get; set; }
        /// <summary>
        /// Detailed packages of the repository most recently read by GetRepoPackages: null while a
        /// request is in flight and an empty array after a failed one.
        /// </summary>
        public IEnumerable<AptlyPackage> AptlyPackages { get; set; }

        public Aptly(LinuxDebRepositorySettings settings, ILoggerFactory loggerFactory, string tmpFolder) : base(settings, loggerFactory, tmpFolder)
        {
        }

        private string GetFirstAddress(string url)
        {
            var pos = url.IndexOf("://");
            if (pos >= 0 && url.Length > pos + 3)
            {
                int colon = url.IndexOf(":", pos + 3);
                pos = url.IndexOf("/", pos + 3);
                // A port colon that comes before the first path slash wins, so the port is dropped
                // along with the path.
                if (colon >= 0 && (pos < 0 || colon < pos))
                  pos = colon;
                if (pos >= 0)
                    return url.Substring(0, pos);
            }
            return url;
        }

        /// <summary>
        /// Получить количество пакетов deb в репозитории Aptly repoName
        /// </summary>
        /// <param name="repoName">Имя репозитория Aptly</param>
        /// <returns>Количество пакетов в репозитории</returns>
        public async Task<int> GetRepoPackagesCount(string repoName, string source)
        {
            int debCount = 0;
            // Without format=details Aptly answers with one key string per package, which is
            // enough for a count.
            string request = ApiAddress + "/api/repos/" + repoName + "/packages";

            IEnumerable<string> packages = Array.Empty<string>();
            try
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    packages = await client.GetFromJsonAsync<IEnumerable<string>>(request);
                    // Все пакеты, v1=name v2=version v3=architecture
                }
                // A JSON null body leaves the count at 0; any HTTP or parse failure is logged and
                // also yields 0.
                if (packages != null)
                {
                    debCount = packages.Count();
                }
            }
            catch (Exception ex)
            {
                logger?.LogError("APTLY: Ошибка выполнения запроса " + request + ": " + ex.Message);
            }
            finally
            {
                // Runs even after a failure, so code reading packages after a count finds at least
                // an empty list.
                if (this.packages == null)
                    this.packages = new List<IPackage>();
            }
            return debCount;
        }

        /// <summary>
        /// Получить список всех репозиториев Aptly по адресу сервера
        /// </summary>
        /// <returns>true, если репозитории найдены, иначе false</returns>
        public async Task<bool> GetAllRepos(string url, string port)
        {
            // The given url is reduced to scheme and host before the port is added, so a path or
            // port already in url is discarded.
            string request = GetFirstAddress(url) + ":" + port + "/api/repos";

            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                try
                {
                    IEnumerable<AptlyLocalRepo> repos = await client.GetFromJsonAsync<IEnumerable<AptlyLocalRepo>>(request);
                    localRepos = repos;
                }
                catch
                {
                }
            }

            // Failures are swallowed and localRepos is not cleared, so this returns true after a
            // failed request if an earlier request succeeded.
            return localRepos != null;
        }

        /// <summary>
        /// Same request against ApiAddress, the address and port from the settings.
        /// </summary>
        public async Task<bool> GetAllRepos()
        {
            string request = ApiAddress + "/api/repos";

            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                try
                {
                    IEnumerable<AptlyLocalRepo> repos = await client.GetFromJsonAsync<IEnumerable<AptlyLocalRepo>>(request);
                    localRepos = repos;
                }
                catch
                {
                }
            }
            return localRepos != null;
        }

        public override async Task<IEnumerable<IPackage>> GetAllPackages(CancellationToken ct)
        {
            // Starts a fresh list each time; both branches below fill this same field.
            packages = new List<IPackage>();

            // With source lists configured, the base repository reading is used and the Aptly API
            // is not queried.
            if (Settings.SourceList.Count() > 0)
                return await base.GetAllPackages(ct);

            await GetAllRepos();
            if (localRepos != null)
            {
                if (localRepos.Count() > 0)
                {
                    foreach (var r in localRepos)
                    {
                        // total=true makes GetRepoPackages append, so the list ends with the
                        // packages of every repository, while AptlyPackages afterwards holds only
                        // the last repository's packages.
                        await GetRepoPackages(r.Name, "GetAllPackages", true);
                    }
                }
            }
            return packages;
        }

        public override async Task Connect(string source, bool force = false, CancellationToken ct = default)
        {
            if (!string.IsNullOrWhiteSpace(repoAddress))
            {
                // AptlyExists also fills localRepos as a side effect, which GetPackages relies on
                // right after calling Connect.
                apiEnabled = await AptlyExists(repoAddress, Port);
            }
            await base.Connect(source, force, ct);
        }

        /// <summary>
        /// Filters the packages last loaded by GetRepoPackages with a case-insensitive regex on
        /// Name and sorts them by name; returns null if none were ever loaded, and all packages
        /// when filter is blank.
        /// </summary>
        public List<AptlyPackage> GetAptlyPackages(string filter)
        {
            if (AptlyPackages is not null) 
            {
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    // When the filter has none of "|", "*", space or "-", this original text is
                    // used unchanged as the regex.
                    string pattern = filter;
                    // "*", space and "-" all become "+" separators, so "lib ssl" turns into
                    // "lib+ssl".
                    filter = filter.Replace("*", "+").Replace(" ", "+").Replace("-", "+");
                    if (filter.Contains("|")) // прямой паттерн
                    {
                        // The converted text is wrapped in a group and used as a regex, so
                        // "nginx|curl" becomes "(nginx|curl)".
                        pattern = "(" + filter + ")";
                    }
                    else if (filter.Contains("+"))  // комбинированный патерн
                    {
                        // Parts must appear in the given order: "lib+ssl" gives ".*lib.*ssl.*",
                        // which matches "libssl3" but not "openssl-lib".
                        string[] filters = filter.Split('+');
                        if (filters.Length > 0)
                        {
                            pattern = ".*";
                            foreach (var f in filters)
                                pattern = pattern + f + ".*";
                        }

                    }
                    try
                    {
                        // Compiled only to validate; an invalid pattern is escaped below and then
                        // matched as literal text.
                        _ = new System.Text.RegularExpressions.Regex(pattern);
                    }
                    catch (ArgumentException)
                    {
                        pattern = System.Text.RegularExpressions.Regex.Escape(pattern);
                    }
                    return AptlyPackages.Where(p => System.Text.RegularExpressions.Regex.IsMatch(p.Name, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase)).OrderBy(p => p.Name).ToList();
                }
                return AptlyPackages.OrderBy(p => p.Name).ToList();
            }
            return null;
        }

        /// <summary>
        /// Counts packages across all repositories found by Connect, returning 0 when the API probe
        /// failed; entries are only counted, not added to packages.
        /// </summary>
        public override async Task<int> GetPackages(bool force = false, CancellationToken ct = default)
        {
            int debCount = 0;
            await Connect("Aptly.GetPackages", force, ct);
            if (apiEnabled && localRepos != null)
            {
                foreach (var r in localRepos)
                {
                    int deb = await GetRepoPackagesCount(r.Name, "APTLY.GetPackagesCount()");
                    debCount = debCount + deb;
                }
            }
            return debCount;
        }

        /// <summary>
        /// Blank url gives false without a request; otherwise returns GetAllRepos(url, port), which
        /// also stores the repository list.
        /// </summary>
        public async Task<bool> AptlyExists(string url, string port)
        {
            bool result = false;
            if (string.IsNullOrWhiteSpace(url))
                return false;
            try
            {
                result = await GetAllRepos(url, port);
            }
            catch (Exception ex)
            {
                logger?.LogError ("APTLY.AptlyExists  " + ApiAddress + " error: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Loads the detailed package list of one repository into AptlyPackages and converts each
        /// into a DebianPackage added to packages; total=false replaces packages first, total=true
        /// appends to the existing list.
        /// </summary>
        public async Task GetRepoPackages(string repoName, string source, bool total = false)
        {
            string request = ApiAddress + "/api/repos/" + repoName + "/packages?format=details";
            if (!total)
                packages = new();
            else if (packages == null)
                packages = new();

            try
            {
                // Cleared before the request so a failure cannot leave the previous repository's
                // packages visible.
                AptlyPackages = null;
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    try
                    {
                        IEnumerable<AptlyPackage> apackages = await client.GetFromJsonAsync<IEnumerable<AptlyPackage>>(request);
                        AptlyPackages = apackages;
                    }
                    catch { }
                }
                if (AptlyPackages == null)
                {
                  // Request or parse failures end here with an empty array and packages left as
                  // set above; GetAptlyPackages then returns an empty list instead of null.
                  AptlyPackages = Array.Empty <AptlyPackage>();
                  return;
                }
                // Все пакеты, v1=name v2=version v3=architecture
                AptlyPackages.ToList().ForEach(p => packages.Add(p.GetDebianPackage()));
            }
            catch (Exception ex)
            {
                // Catches failures of the conversion step, which runs outside the inner try;
                // packages converted before the failure stay in the list.
                logger?.LogError("APTLY.GetRepoPackages: Ошибка выполнения запроса " + request + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Creates an empty local repository by posting {Name} to /api/repos.
        /// </summary>
        public async Task<HttpResponseMessage> AddRepo(string repoName)
        {
            string request = ApiAddress + "/api/repos";

            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                try
                {
                    HttpResponseMessage response = await client.PostAsJsonAsync(request, new Repo { Name = repoName });
                    response.EnsureSuccessStatusCode();
                    return response;
                }
                catch { }
            }
            // Any failure, including a non-success status that EnsureSuccessStatusCode turns into
            // an exception, ends here with a new 304 NotModified, so callers must treat 304 as
            // failure; the server's own response is not returned.
            return new HttpResponseMessage(HttpStatusCode.NotModified);
        }

        /// <summary>
        /// Deletes a local repository; same success and 304 fallback rules as AddRepo.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteRepo(string repoName)
        {
            string request = ApiAddress + "/api/repos/" + repoName;
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                try
                {
                    HttpResponseMessage response = await client.DeleteAsync(request);
                    response.EnsureSuccessStatusCode();
                    return response;
                }
                catch { }
            }
            return new HttpResponseMessage(HttpStatusCode.NotModified);
        }

        /// <summary>
        /// Posts multipart file content to the server upload folder /api/files/{folderName}, with a
        /// 55-second timeout.
        /// </summary>
        public async Task<HttpResponseMessage> UploadToRepo(string repoName, string folderName, MultipartFormDataContent content)
        {
            string request = ApiAddress + "/api/files/" + folderName;
            
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(55) })
            {
                try
                {
                    // The server response is returned whatever its status; only an exception
                    // becomes the 304 fallback.
                    return await client.PostAsync(request, content);
                }
                catch (Exception ex) { string e = ex.Message; }
            }
            return new HttpResponseMessage(HttpStatusCode.NotModified);
        }

        /// <summary>
        /// Imports uploaded files from folderName into repository repoName; without a file name
        /// Aptly imports the whole folder, with one only that file, and noRemove=0 lets Aptly
        /// delete imported files from the upload folder.
        /// </summary>
        public async Task<HttpResponseMessage> AddToRepo(string repoName, string folderName, string fileName = "")
        {
            string request;
            if (fileName.Empty())
                request = ApiAddress + "/api/repos/" + repoName + "/file/" + folderName + "?noRemove=0";
            else
                request = ApiAddress + "/api/repos/" + repoName + "/file/" + folderName + "/" + fileName + "?noRemove=0";

            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(55) })
            {
                try
                {
                    return await client.PostAsync(request, null);
                }
                catch (Exception ex) { string e = ex.Message; }
            }
            // As in UploadToRepo, exceptions become 304 while error statuses are returned as they
            // are.
            return new HttpResponseMessage(HttpStatusCode.NotModified);
        }
        /// <summary>
        /// Перепубликация репозитория после добавления/ удаления пакета
        /// </summary>
        public async Task<HttpResponseMessage> UpdatePublishedRepo(string repoName, string gpgKey = "", string passphrase = "")
        {
            // Publish endpoint addressed by prefix and distribution, with the repository name used
            // as the distribution.
            string request = ApiAddress + "/api/publish/:./" + repoName + "/";
            
            PublishOptions settings = new PublishOptions();
            // One source, the local repository under component main; architectures keep the
            // PublishOptions defaults amd64 and i386.
            settings.Sources = new RepoSource[1] { new RepoSource() { Component = "main", Name = repoName } };
            settings.Signing.Skip = true;
            settings.Distribution = repoName;
            settings.Path = "filesystem:stable:./" + repoName;

            var jsonSet = new StringContent(JsonSerializer.Serialize(settings, CommonSerializeOptions.Get()), Encoding.UTF8, "application/json");


            HttpRequestMessage httpRequestMessage = new HttpRequestMessage
            {
                Method = HttpMethod.Put,
                RequestUri = new Uri(request),
                Content = jsonSet
            };

            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(25) })
            {
                // Unlike the other calls, the status is not checked and exceptions are not caught,
                // so a 25-second timeout or network error reaches the caller.
                return await client.SendAsync(httpRequestMessage);
            }
        }

        /// <summary>
        /// Removes one package by sending its Aptly package key, such as AptlyPackage.Key, in a
        /// DELETE body; a non-success status or network error throws to the caller.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteDEB(string repoName, string key)
        {
            DeletePackages deleteSources = new DeletePackages();
            // DeletePackages holds exactly one slot, so one call removes one key.
            deleteSources.PackageRefs[0] = key;
            string request = ApiAddress + "/api/repos/" + repoName + "/packages";
            var jsonSet = new StringContent(JsonSerializer.Serialize(deleteSources, CommonSerializeOptions.Get()), Encoding.UTF8, "application/json");

            HttpRequestMessage httpRequestMessage = new HttpRequestMessage
            {
                Method = HttpMethod.Delete,
                RequestUri = new Uri(request),
                Content = jsonSet
            };


            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
            {
                HttpResponseMessage response = await client.SendAsync(httpRequestMessage);
                response.EnsureSuccessStatusCode();
                return response;
            }
        }

        /// <summary>
        /// Request body for creating a repository.
        /// </summary>
        public class Repo
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Request body for deleting packages; PackageRefs starts with room for one key.
        /// </summary>
        public class DeletePackages
        {
            public string[] PackageRefs = new string[1];
        }

        /// <summary>
        /// One published source: repository name and component.
        /// </summary>
        public class RepoSource
        {
            public string Component = "";
            public string Name = "";
        }

        /// <summary>
        /// Publish settings sent by UpdatePublishedRepo, defaulting to prefix ".", local source
        /// kind and filesystem storage.
        /// </summary>
        public class PublishOptions
        {
            public string[] Architectures = new string[2] { "amd64", "i386" };
            public bool AcquireByHash;
            public string ButAutomaticUpgrades = "";
            public string Distribution = "";
            public string Label = "";
            public string NotAutomatic = "";
            public string Origin = "";
            public string Path = "";
            public string Prefix = ".";
            public bool SkipContents;
            public RepoSource[] Sources;
            public string SourceKind = "local";
            public SigningOptions Signing = new SigningOptions();
            public string Storage = "filesystem:stable";
            public string Suite = "";
        }

        /// <summary>
        /// Signing options; this code only sets Skip.
        /// </summary>
        public class SigningOptions
        {
            public bool Skip { get; set; }
            public string GpgKey { get; set; } = string.Empty;
            public string Keyring { get; set; } = string.Empty;
            public string SecretKeyring { get; set; } = string.Empty;
            public string Passphrase { get; set; } = string.Empty;
            public string PassphraseFile { get; set; } = string.Empty;
        }
    }
    /// <summary>
    /// One local repository as returned by /api/repos; ToString makes the object show as its name
    /// wherever it is turned into text.
    /// </summary>
    public class AptlyLocalRepo
    {
        public string Name { get; set; }

        public string Comment { get; set; }

        public string Distribution { get; set; }

        public string DefaultComponent { get; set; }
        override public string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Shape of Aptly's import report: warnings plus the added and deleted package entries.
    /// </summary>
    public class AptlyReportResponce
    {
        public string[] Warnings;
        public string[] Added;
        public string[] Deleted;
    }

    /// <summary>
    /// Import result: files that failed, plus the report.
    /// </summary>
    public class AptlyUploadResponse
    {
        public string[] FailedFiles;
        public AptlyReportResponce report;
    }
    /// <summary>
    /// One package from Aptly's format=details JSON; Key is the full reference that DeleteDEB
    /// expects.
    /// </summary>
    public class AptlyPackage : IPackage
    {
        public string Architecture { get; set; }
        public string Depends { get; set; }
        public string Description { get; set; }
        public string Filename { get; set; }
        public string FilesHash { get; set; }
        public string Homepage { get; set; }
        public uint InstalledSize { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// MD5CheckSum        
        /// </summary>
        public string MD5sum { get; set; }
        /// <summary>
        /// Maintainer
        /// </summary>
        public string Maintainer { get; set; }
        public string MultiArch { get; set; }
        /// <summary>
        /// AppName		
        /// </summary>
        public string Package { get; set; }
        public string Priority { get; set; }
        public string SHA1 { get; set; }
        public string SHA256 { get; set; }
        public string SHA512 { get; set; }
        public string ShortKey { get; set; }
        public uint Size { get; set; }
        /// <summary>
        /// AppGroup		
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// AppVersion		
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Alias used by GetAptlyPackages for matching and sorting; JsonIgnore keeps it out of
        /// serialized JSON, so the name is not written twice.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string Name { get => Package; }

        /// <summary>
        /// Maps to DebianPackage: Source fills Section and Depends is split at commas into a list.
        /// </summary>
        public DebianPackage GetDebianPackage()
        {
            DebianPackage dp = new DebianPackage();
            dp.Name = Package;
            dp.Filename = Filename;
            dp.Installed_Size = InstalledSize;
            dp.Depends = Depends.SplitString(["," ]);
            dp.Maintainer = Maintainer;
            dp.Version = Version;
            dp.Section = Source;
            dp.Size = Size;
            dp.Description = Description;
            return dp;
        }

        /// <summary>
        /// Returns the same instance and ignores the argument.
        /// </summary>
        public IPackage WithParameters(string Parameters)
        {
            return this;
        }

        public override string ToString()
        {
            return this.Package;
        }
    }

}
