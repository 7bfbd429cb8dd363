/*
 * Describes a repository reached through a web service and keeps its state current through HTTP
 * calls to it. GetEnabled probes the service's apiExists endpoint and reuses a positive answer for
 * a few minutes. It records the status or error and refreshes RepoKey, raising RepoKeyNotify when
 * a new non-empty key arrives. GetAllRepositories pulls the sub-repository list and merges it into
 * SubRepos by Id. Settings round-trip as JSON through GetParameters and Parse, which carry over
 * only URL and RepoKey, and each of the two network calls runs under a semaphore of its own.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;


namespace Welletec.GARVANEX.RepoSettings
{
    public class WinRepositoryWebServiceSettings : RepositorySettings
    {


        #region Свойства
        /// <summary>
        /// Fixed kind for this class; it is excluded from JSON, so it is never read from stored
        /// parameters.
        /// </summary>
        [JsonIgnore]
        public override REPO_TYPE Repotype { get; } = REPO_TYPE.WIN_REPO_SERVICE;
        /// <summary>
        /// URL репозитория
        /// </summary>
        public string URL { get; set; } = string.Empty;
        [JsonIgnore]
        public string FullName => base.Name;
        /// <summary>
        /// Path and ShareLocation both mirror URL and are not serialized, so changing URL is the
        /// only way to change them.
        /// </summary>
        [JsonIgnore]
        public string Path => URL;
        /// <summary>
        /// Путь к облачному хранилищу содержимого репозитория
        /// </summary>
        [JsonIgnore]
        public string ShareLocation => URL;

        /// <summary>
        /// Признак использования учетных данных для доступа к файлам репозитория
        /// </summary>
        [JsonIgnore]
        public bool UseNeworkCredentials => false;
        /// <summary>
        /// Key issued by the service; GetEnabled rewrites it on each successful probe, and it is
        /// persisted with the parameters.
        /// </summary>
        public string RepoKey { get; set; } = string.Empty;
        #endregion Свойства

        /// <summary>
        /// Sub-repositories reported by the service; GetAllRepositories only adds or updates
        /// entries here and never removes them.
        /// </summary>
        public HashSet<SubRepo> SubRepos = new HashSet<SubRepo>();

        /// <summary>
        /// Raised by GetEnabled after a successful probe changes RepoKey to a non-empty value;
        /// clearing the key does not raise it.
        /// </summary>
        public event EventHandler RepoKeyNotify;


        public override async Task<bool?> GetEnabled(string requestSource, bool force = false, System.Threading.CancellationToken ct = default)
        {
            // Probes run one at a time because they share the status fields below, and the finally
            // block releases the semaphore on every path.
            await enbSemaphore.WaitAsync();
            // Starts from the previous state, so with a blank URL nothing is queried and Enabled
            // keeps its old value, possibly null.
            bool? enb = Enabled;
            bool cached = false;
            // These are cleared before the cache check, so even a cached answer leaves an empty
            // message and code 0.
            DisabledMessage = string.Empty;
            DisabledCode = 0;
            try
            {
                if (Enabled.GetValueOrDefault() && !force)
                {
                    // Example: the repository is enabled, the call is not forced and the last
                    // check was 3 minutes ago against the 5-minute interval; 3 < 5, so true is
                    // returned without a request and the console line after finally is skipped.
                    if (DateTime.Now.Subtract(CheckupTime).TotalMinutes < CheckupEnabledMinInterval)
                    {
                        cached = true;
                        return true;
                    }
                }
                if (!string.IsNullOrWhiteSpace(URL))
                {
                    var handler = new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                        {
                            if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
                            {
                                Console.WriteLine($"Cert Subject: {cert?.Subject ?? "no cert"}");
                            }
                            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                        }
                    };
                    using (var http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) })
                    {
                        try
                        {
                            // A URL without a trailing slash gets one before apiExists, and a null
                            // address leaves the consolePath value empty.
                            var uriGET = URL + (URL.EndsWith("/") ? "" : "/") + "apiExists?consolePath=" + CommonData.AppAddress?.Address;
                            Console.WriteLine($"{Name}.GetEnabled {uriGET} << {requestSource}");
                            // The token is built from ct and a 30-second span, which is shorter
                            // than the client's own 60-second timeout.
                            using var lcts = CommonFunc.CreateLinkedTokenSourceSafe(ct, TimeSpan.FromSeconds(30));
                            var response = await http.GetAsync(uriGET, lcts.Token);
                            // Any success status counts as enabled; the body is read for every
                            // response but used only on success.
                            enb = response.IsSuccessStatusCode;
                            var txt = await response.Content.ReadAsStringAsync();
                            if (enb.GetValueOrDefault())
                            {
                                var oldRepoKey = RepoKey;
                                // A body of exactly KeyError clears the key; any other body is
                                // searched for a GUID, and a body without one also leaves the key
                                // empty.
                                if (txt == "KeyError")
                                {
                                    RepoKey = string.Empty;
                                }
                                else
                                {
                                    var gid = CommonFunc.ExtractGuidFromString(txt);
                                    RepoKey = (gid != null) ? gid : "";
                                }
                                // Compared with the key from before this response, so repeating
                                // the same key raises no event.
                                if (RepoKey != oldRepoKey && !string.IsNullOrEmpty(RepoKey))
                                    RepoKeyNotify?.Invoke(this, EventArgs.Empty);
                            }
                            // The reason phrase and status code are recorded for successful and
                            // failed responses alike, so a success leaves its own code in
                            // DisabledCode.
                            DisabledMessage = response.ReasonPhrase ?? "";
                            DisabledCode = (int)response.StatusCode;
                        }
                        catch (Exception ex)
                        {
                            // Nested exceptions are unwrapped to the innermost one so the message
                            // names the root cause; code -1 marks a failure with no HTTP status.
                            while (ex.InnerException != null)
                                ex = ex.InnerException;
                            enb = false;
                            DisabledMessage = ex.Message;
                            DisabledCode = -1;
                        }
                    }
                }
            }
            finally
            {
                // Also runs on the cached early return, which leaves CheckupTime as it is.
                Enabled = enb;
                if (!cached) CheckupTime = DateTime.Now;
                enbSemaphore.Release();
            }
            Console.WriteLine("WebService " + Name + " " + (enb.GetValueOrDefault() ? "ENABLED" : "NOT ENABLED"));
            // Returns the stored value rather than a fresh literal, so a blank URL can yield null.
            return Enabled;
        }
        public async Task GetAllRepositories(System.Threading.CancellationToken ct = default)
        {
            if (!string.IsNullOrWhiteSpace(URL))
            {
                // Only one refresh runs at a time; a blank URL skips the refresh entirely and
                // leaves SubRepos untouched.
                await readSemaphore.WaitAsync();
                try
                {
                    //Считаем, что в репозитории меняется список (добавляются) и состояние субрепо
                    var handler = new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                        {
                            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                        }
                    };
                    using (var http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) })
                    {
                        var baseUrl = URL.EndsWith("/") ? URL : URL + "/";
                        try
                        {
                            var uriGET = baseUrl + "apiGetRepositories";
                            using (var cts = ct != CancellationToken.None
                                    ? CancellationTokenSource.CreateLinkedTokenSource(ct)
                                    : new CancellationTokenSource())
                            {
                                // The request stops after 30 seconds or when ct is cancelled; a
                                // default ct gets a standalone source.
                                cts.CancelAfter(TimeSpan.FromSeconds(30));
                                var response = await http.GetAsync(uriGET, cts.Token);
                                // A failed status is ignored without logging, and SubRepos stays
                                // as it was.
                                if (response.IsSuccessStatusCode)
                                {
                                    using var rslt = await response.Content.ReadAsStreamAsync();
                                    // Case-insensitive names let the service's JSON casing differ
                                    // from the SubRepo properties; a JSON null gives nothing to
                                    // merge.
                                    var srep = await System.Text.Json.JsonSerializer.DeserializeAsync<IEnumerable<SubRepo>?>(rslt, new System.Text.Json.JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true // Важно: нечувствительность к регистру
                                    }, default);
                                    if (srep != null)
                                    {
                                        foreach (var r in srep.ToList())
                                        {
                                            // An existing entry keeps its object and gets the new
                                            // Name, IsAvailable and IsLoadingData, with NotFound
                                            // cleared; an unknown Id is added as received, and
                                            // entries missing from the reply are left unchanged.
                                            var curSubRep = SubRepos.Where(i => i.Id == r.Id).FirstOrDefault();
                                            if (curSubRep != null)
                                            {
                                                curSubRep.Name = r.Name;
                                                curSubRep.IsAvailable = r.IsAvailable;
                                                curSubRep.IsLoadingData = r.IsLoadingData;
                                                curSubRep.NotFound = false;
                                            }
                                            else
                                                SubRepos.Add(r);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are logged only when a logger is set and are never rethrown,
                            // so the caller sees a normal completion.
                            if (_logger != null)
                                CommonData.LogError(_logger, $"WinServiceRepo.GetAllRepositories error: " + ex.Message);
                        }

                    }
                }
                catch (Exception ex)
                {
                    if (_logger != null)
                        CommonData.LogError(_logger, $"WinServiceRepo.GetAllRepositories error: " + ex.Message);
                }
                finally
                {
                    readSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Always reports not mounted.
        /// </summary>
        [JsonIgnore]
        public override bool IsMounted { get => false; }

        /// <summary>
        /// Stores and returns false without contacting the service.
        /// </summary>
        public override async Task<bool> GetWriteEnabled()
        {
            WriteEnabled = false;
            return WriteEnabled;
        }

        /// <summary>
        /// Minutes during which a positive GetEnabled result is reused without a request, since it
        /// is compared against TotalMinutes.
        /// </summary>
        [JsonIgnore]
        public override int CheckupEnabledMinInterval { get; set; } = 5;

        [JsonIgnore]
        public override int GetDataMinInterval { get; set; } = 180;


        #region Конструкторы и копирование
        /// <summary>
        /// Used by JSON deserialization in Parse; sets id 0 and a fixed display name, and sets no
        /// logger.
        /// </summary>
        [JsonConstructor]
        public WinRepositoryWebServiceSettings() : base(null, 0, "Cлужба Windows-репозиториев ЦОК", false, true)
        { }
        public WinRepositoryWebServiceSettings(ILoggerFactory loggerFactory ) 
            : base(null,0, "Cлужба Windows-репозиториев ЦОК", false, true)
        {
            SetLogger(loggerFactory == null ? null : loggerFactory.CreateLogger<WinRepositoryWebServiceSettings>());
        }
        /// <summary>
        /// Configures the object from a JSON parameter string; Parameters keeps the text only when
        /// Parse succeeds, otherwise the failure is logged and URL stays empty.
        /// </summary>
        public WinRepositoryWebServiceSettings(ILoggerFactory loggerFactory, int id, string name, string parameters, bool use) : base(null,id, name, false, use)
        {
            _logger = loggerFactory == null ? null : loggerFactory.CreateLogger<WinRepositoryWebServiceSettings>();
            if (Parse(_logger, parameters))
                Parameters = parameters;
            else
            {
                if (_logger != null)
                    CommonData.LogError(_logger, "Не удалось распарсить параметры Win-репозитория: \n" + parameters);
            }
        }
        /// <summary>
        /// Apart from the base copy, this takes only the logger, URL and RepoKey; SubRepos starts
        /// empty.
        /// </summary>
        public WinRepositoryWebServiceSettings(WinRepositoryWebServiceSettings source) : base(source, false)
        {
            if (source != null)
            {
                _logger = source._logger;
                CopyFrom(source, true);
            }
        }
        /// <summary>
        /// With parametersOnly true, only URL and RepoKey are taken, while false also copies Id,
        /// Name and Use; source must not be null.
        /// </summary>
        public void CopyFrom(WinRepositoryWebServiceSettings source, bool parametersOnly = true)
        {
            URL = source.URL;
            RepoKey = source.RepoKey;
            if (!parametersOnly)
            {
                Id = source.Id;
                Name = source.Name;
                Use = source.Use;
            }
        }
        #endregion Конструкторы и копирование

        // Перегружаем Equals 
        public override bool Equals(object obj) 
        {
            // Two settings are equal when their URLs match ignoring case, whatever their Id or
            // Name; any object that is not this type is unequal.
            if (obj != null)
            {
                var other = obj as WinRepositoryWebServiceSettings;
                if (other != null)
                    return other.URL.Equals(this.URL, StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }
        public override string GetParameters()
        {
            // Properties marked JsonIgnore, such as Repotype and Path, are left out of the output.
            return System.Text.Json.JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
        }
        public override bool Parse(ILogger logger, string parameters)
        {
            // Empty text returns false and changes nothing, and malformed JSON is logged and
            // returns false. A JSON null is replaced by defaults, so it clears URL and RepoKey and
            // still returns true.
            if (!string.IsNullOrEmpty(parameters))
            {
                try
                {
                    var p = System.Text.Json.JsonSerializer.Deserialize<WinRepositoryWebServiceSettings>(parameters, CommonSerializeOptions.Get()) ?? new WinRepositoryWebServiceSettings();
                    if (p != null)
                    {
                        CopyFrom(p);
                        SetLogger(logger);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null)
                        CommonData.LogError(logger, $"Ошибка парсинга параметров WinRepositoryService: {parameters}:\n{ex.Message}");
                }
            }
            return false;
        }

    }



}
