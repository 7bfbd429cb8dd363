/*
 * Holds the settings of a Debian-style package repository, stored as a JSON parameter string, and
 * reads the distributions the repository offers over HTTP. Parse deserializes a parameter string
 * into a temporary instance and Copy moves its fields in; GetParameters serializes them back.
 * GetEnabled checks that URL is reachable and caches a positive answer under enbSemaphore.
 * GetMetadata lists the distributions under URL/dists/ and reads each one's Release file through
 * GetRelease. With Welletec set, it also builds a merged lsb_release entry. ReviseMetadata then
 * matches SourceList against the result, and GetUsedMetadata derives UsedMetadata from it.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using System.Text.Json.Serialization;
using System;
using Microsoft.Extensions.Logging.Abstractions;

namespace Welletec.GARVANEX.RepoSettings
{
    public class LinuxDebRepositorySettings : LinuxRepositorySettings
    {
        /// <summary>
        /// The type is fixed per class and kept out of JSON, so a parameter string cannot change
        /// it.
        /// </summary>
        [JsonIgnore]
        public override REPO_TYPE Repotype { get; } = REPO_TYPE.LINUX_DEB_REPOSITORY;

        public string URL { get; set; } = string.Empty;
        /// <summary>
        /// Each entry names one configured distribution with its component and architecture lists;
        /// ReviseMetadata attaches a built SourceDistribution to every entry.
        /// </summary>
        public List<LinuxDebRepositorySource> SourceList { get; set; } = new List<LinuxDebRepositorySource>();
        public string KeyURL { get; set; } = string.Empty;
        public string Port { get; set; } = string.Empty;
        public bool deb822 { get; set; } = false;
        /// <summary>
        /// GetWriteEnabled reads only this flag.
        /// </summary>
        public bool Manageable { get; set; }

        /// <summary>
        /// Filled by GetMetadata from the server, plus entries ReviseMetadata adds for configured
        /// distributions the server did not list.
        /// </summary>
        [JsonIgnore]
        public DebRepoMetadata Metadata = new DebRepoMetadata();
        /// <summary>
        /// Replaced at the end of every ReviseMetadata run with the result of GetUsedMetadata.
        /// </summary>
        [JsonIgnore]
        public DebRepoMetadata UsedMetadata = new DebRepoMetadata();

        /// <summary>
        /// Used by the JSON deserializer inside Parse; this constructor sets no logger and no HTTP
        /// client.
        /// </summary>
        [JsonConstructor]
        public LinuxDebRepositorySettings() : base(null, 0, string.Empty, true, true)
        {
            Unixdata = true;
        }

        /// <summary>
        /// With welletec true, the manage-access upload and script paths are preset, and
        /// {distribution} is left as a placeholder in the upload path.
        /// </summary>
        public LinuxDebRepositorySettings(ILoggerFactory loggerFactory, HttpClient _httpClient, bool welletec = false) : base(null, 0, string.Empty, true, true)
        {
            _logger = loggerFactory?.CreateLogger<LinuxDebRepositorySettings>();
            httpClient = _httpClient;
            Unixdata = true;
            Welletec = welletec;
            if (Welletec)
            {
                ManageAccessData.UploadPath = "/repo/packages/deb/{distribution}";
                ManageAccessData.ScriptPath = "/repo/scripts/deb-update.sh";
            }
        }

        /// <summary>
        /// Passing false to Copy also brings over Name, Id and Use. The logger and HttpClient are
        /// shared with source rather than created anew, and a given client replaces the shared one.
        /// </summary>
        public LinuxDebRepositorySettings(LinuxDebRepositorySettings source, HttpClient? client = null) : base(source, true)
        {
            if (source != null)
            {
                Copy(source, false);
                _logger = source._logger;
                httpClient = source.httpClient;
                if (client != null) httpClient = client;
                Unixdata = true;
            }
        }

        /// <summary>
        /// Callers pass through enbSemaphore one at a time. If the last state was enabled and fewer
        /// than CheckupEnabledMinInterval minutes have passed since CheckupTime, true is returned
        /// without a request unless force is set. Otherwise a non-blank URL is checked with
        /// CommonFunc.UrlIsValid; a blank URL keeps the earlier Enabled value. Example with an
        /// interval of 5: checked and enabled 3 minutes ago gives a cached true, while 6 minutes
        /// ago sends a new request.
        /// </summary>
        public override async Task<bool?> GetEnabled(string requestSource, bool force = false,
            CancellationToken ct = default)
        {
            await enbSemaphore.WaitAsync();
            bool? enb = Enabled;
            bool cached = false;
            // Reset before the check, so a cached or blank-URL call leaves the code and message
            // empty.
            DisabledCode = 0;
            DisabledMessage = "";
            try
            {
                if ((Enabled ?? false) && !force)
                {
                    if (DateTime.Now.Subtract(CheckupTime).TotalMinutes < CheckupEnabledMinInterval)
                    {
                        cached = true;
                        return true;
                    }
                }
                if (!string.IsNullOrWhiteSpace(URL))
                {
                    (bool enabled, int disCode, string disMessage) = await
                        CommonFunc.UrlIsValid(httpClient, URL, "LinuxDebRepositorySettings.GetEnabled << " + requestSource);
                    enb = enabled;
                    DisabledCode = disCode;
                    DisabledMessage = disMessage;
                }
            }
            finally
            {
                // The finally block also runs on the cached return, but CheckupTime is left as is
                // there.
                Enabled = enb;
                if (!cached) CheckupTime = DateTime.Now;
                enbSemaphore.Release();
            }
            // Stays null when no check has ever succeeded in setting it and URL is blank.
            return Enabled;
        }

        public override async Task<bool> GetWriteEnabled()
        {
            WriteEnabled = Manageable;
            return WriteEnabled;
        }

        public override string GetParameters()
        {
            // Members marked JsonIgnore (Repotype, Metadata, UsedMetadata) are left out of the
            // string.
            return JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
        }

        /// <summary>
        /// Returns true only for a non-empty string that deserializes. On an exception, the error
        /// is logged when a logger is given, false is returned, and the current fields stay
        /// untouched.
        /// </summary>
        public override bool Parse(ILogger? logger, string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                try
                {
                    // A JSON literal null yields a fresh default instance, so Copy then resets the
                    // settings to defaults instead of failing.
                    LinuxDebRepositorySettings? c = JsonSerializer.Deserialize<LinuxDebRepositorySettings>(parameters, CommonSerializeOptions.Get()) ?? new LinuxDebRepositorySettings();
                    if (c != null)
                    {
                        // Copy keeps its default parametersOnly of true here, so Name, Id and Use
                        // of this object are not overwritten; the constructors set those.
                        Copy(c);
                        SetLogger(logger);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        CommonData.LogError(logger, "Ошибка парсинга параметров LinuxRepository: " + parameters + ":\n" + ex.Message);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Deep-copies ManageAccessData and every source, so later edits to one object do not reach
        /// the other. Passing false for parametersOnly also copies Name, Id and Use.
        /// </summary>
        public void Copy(LinuxDebRepositorySettings source, bool parametersOnly = true)
        {
            if (source != null)
            {
                if (!parametersOnly)
                {
                    Name = source.Name;
                    Id = source.Id;
                    Use = source.Use;
                }
                URL = source.URL.WithoutEndSlash();
                deb822 = source.deb822;
                KeyURL = source.KeyURL.WithoutEndSlash();
                Manageable = source.Manageable;
                Port = source.Port;
                ManageAccessData = source.ManageAccessData.Copy();
                Welletec = source.Welletec;
                // Cleared first so that a repeated Copy replaces the list rather than appending to
                // it.
                SourceList.Clear();
                if (source.SourceList.Count() > 0)
                {
                    source.SourceList.ForEach(src => { SourceList.Add(new LinuxDebRepositorySource(src)); });
                }
            }
        }

        /// <summary>
        /// Parse runs before Id and Name are assigned, and its Copy leaves those alone, so the
        /// column values win. The enabled check starts only when the parameters parse, and it is
        /// not awaited, so the constructor returns before it finishes.
        /// </summary>
        public LinuxDebRepositorySettings(ILoggerFactory loggerFactory, int id, string name, string parameters, bool use) : base(null, id, name, true, use)
        {
            _logger = loggerFactory?.CreateLogger<LinuxDebRepositorySettings>();
            // Rows read from the database come with no client; GetEnabled asks the URL with this one.
            httpClient = new HttpClient();
            if (Parse(_logger, parameters))
            {
                Parameters = parameters;
                GetEnabled("LinuxDebRepositorySettings");
            }
            Id = id;
            Name = name;
            Unixdata = true;
        }

        /// <summary>
        /// Set while GetMetadata runs; a second call polls every 100 ms until the first one clears
        /// it.
        /// </summary>
        bool MetadataProcessing { get; set; }

        /// <summary>
        /// Rebuilds Metadata and returns true when at least one distribution is present after
        /// ReviseMetadata. Failures and cancellation inside the fetch are swallowed, so the result
        /// then holds only what ReviseMetadata adds from SourceList.
        /// </summary>
        public async Task<bool> GetMetadata(string source, CancellationToken ct)
        {
            while (MetadataProcessing) await Task.Delay(100);
            MetadataProcessing = true;
            // Cleared and marked not ready first, so readers see an empty, not-ready set while the
            // fetch runs.
            Metadata.Clear();
            Metadata.Ready = false;
            try
            {
                if (!string.IsNullOrEmpty(URL))
                {
                    // Uses its own client with a 60-second timeout, not httpClient.
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) })
                    {
                        try
                        {
                            string url = URL + "/dists/";
                            string response = await client.GetStringAsync(url, ct);
                            ct.ThrowIfCancellationRequested();
                            // Only an HTML directory listing is parsed; any other body leaves
                            // Metadata empty before revision.
                            if (response.Contains("<html", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Each link returned by FindHtmlHRefs is taken as a distribution
                                // key and display name.
                                List<string> dists = response.FindHtmlHRefs();
                                if (dists != null && dists.Count > 0)
                                {
                                    // Numbers entries in order. With Welletec set, lsb_release
                                    // takes index 0 and real distributions start at 1, which the
                                    // Index > 0 filter below relies on.
                                    int idx = 0;
                                    if (Welletec)
                                    {
                                        Metadata.Add(new DebRepoDistribution("lsb_release", "Автоматически", idx++, "", enabled: true, selected: false));
                                    }
                                    foreach (string dist in dists)
                                    {
                                        DebRepoDistribution distrib = new DebRepoDistribution(dist, dist, idx++, "", enabled: true, selected: false);
                                        List<string>? defComponents = new List<string>();

                                        // GetRelease returns an empty dictionary on any error, so
                                        // a distribution without a readable Release file is still
                                        // added, with no architectures or components.
                                        Dictionary<string, string> release = await GetRelease(URL, dist);
                                        if (release.ContainsKey("Architectures"))
                                        {
                                            // Split on spaces and commas; for example, "amd64
                                            // arm64" gives two architectures indexed 0 and 1.
                                            defComponents = release["Architectures"].SplitString(new string[] { " ", "," }).ToList();
                                            if (defComponents != null)
                                            {
                                                int archIdx = 0;
                                                defComponents.ForEach(s => { distrib.Architectures.Add(new RepoComponent(s, s, archIdx++, "", enabled: true, selected: false)); });
                                            }
                                        }
                                        if (release.ContainsKey("Components"))
                                        {
                                            defComponents = release["Components"].SplitString(new string[] { " ", "," }).ToList();
                                            if (defComponents != null)
                                            {
                                                int compIdx = 0;
                                                defComponents.ForEach(s => { distrib.Components.Add(new RepoComponent(s, s, compIdx++, "", enabled: true, selected: false)); });
                                            }
                                        }
                                        Metadata.Add(distrib);
                                    }
                                    if (Welletec)
                                    {
                                        // Fills the lsb_release entry with the union of the
                                        // components and architectures of all real distributions.
                                        DebRepoDistribution? lsbRelease = Metadata.Find(dist => dist.Distribution.Key == "lsb_release");

                                        if (lsbRelease != null)
                                        {
                                            // The count of real distributions, excluding
                                            // lsb_release itself.
                                            int CountDist = Metadata.Count() - 1;
                                            List<ComponentInfo> components = new List<ComponentInfo>();
                                            List<ComponentInfo> archs = new List<ComponentInfo>();

                                            // Index > 0 skips the lsb_release entry, which was
                                            // added with index 0.
                                            foreach (DebRepoDistribution dist in Metadata.Where((DebRepoDistribution d) => d.Distribution.Index > 0))
                                            {
                                                foreach (RepoComponent comp in dist.Components)
                                                {
                                                    ComponentInfo? cmp = null;
                                                    bool newComp = false;
                                                    if (components.Count > 0)
                                                    {
                                                        cmp = components.Find(c => c.key == comp.Key);
                                                    }
                                                    if (cmp == null)
                                                    {
                                                        newComp = true;
                                                        cmp = new ComponentInfo(comp.Key);
                                                    }
                                                    // Records each distribution name only once per key,
                                                    // even if a Release file lists the key twice.
                                                    if (!cmp.yes.Any(d => d.Equals(dist.Distribution.Value)))
                                                    {
                                                        cmp.yes.Add(dist.Distribution.Value);
                                                    }
                                                    if (newComp) components.Add(cmp);
                                                }
                                                foreach (RepoComponent arch in dist.Architectures)
                                                {
                                                    ComponentInfo? ach = null;
                                                    bool newComp = false;
                                                    if (archs.Count > 0)
                                                    {
                                                        ach = archs.Find(c => c.key == arch.Key);
                                                    }
                                                    if (ach == null)
                                                    {
                                                        newComp = true;
                                                        ach = new ComponentInfo(arch.Key);
                                                    }
                                                    if (!ach.yes.Any(d => d.Equals(dist.Distribution.Value)))
                                                    {
                                                        ach.yes.Add(dist.Distribution.Value);
                                                    }
                                                    if (newComp) archs.Add(ach);
                                                }
                                            }
                                            idx = 0;
                                            foreach (ComponentInfo cmp in components)
                                            {
                                                RepoComponent comp = new RepoComponent(cmp.key, cmp.key, idx++, "", 
                                                    enabled: true, selected: false);
                                                // A key found in fewer than all distributions gets a
                                                // description naming where it exists. Example with
                                                // three distributions: "non-free" found only in
                                                // "bookworm" and "trixie" gets Desc
                                                // "(bookworm,trixie)", while "main" found in all
                                                // three keeps an empty Desc.
                                                if (cmp.yes.Count() < CountDist)
                                                {
                                                    comp.Desc = "(" + string.Join(",", cmp.yes) + ")";
                                                }
                                                lsbRelease.Components.Add(comp);
                                            }
                                            idx = 0;
                                            foreach (ComponentInfo cmp in archs)
                                            {
                                                RepoComponent comp = new RepoComponent(cmp.key, cmp.key, idx++, "",
                                                    enabled: true, selected: false);
                                                if (cmp.yes.Count() < CountDist)
                                                {
                                                    comp.Desc = "(" + string.Join(",", cmp.yes) + ")";
                                                }
                                                lsbRelease.Architectures.Add(comp);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            // Runs even after a failed fetch, so configured sources still produce entries.
            ReviseMetadata();
            Metadata.Ready = Metadata.Count() > 0;
            MetadataProcessing = false;

            return Metadata.Count() > 0;
        }

        /// <summary>
        /// Collects, for one component or architecture key, the names of the distributions it
        /// appears in; GetMetadata uses it to merge the lsb_release lists.
        /// </summary>
        public class ComponentInfo
        {
            public string key { get; set; } = "";
            public List<string> yes = new List<string>();

            public ComponentInfo(string _key)
            {
                key = _key;
            }
        }


        /// <summary>
        /// For each configured source, builds a SourceDistribution from the matching Metadata entry
        /// with Selected set from the source's lists. Keys and distributions the server did not
        /// offer are added as well.
        /// </summary>
        private void ReviseMetadata()
        {
            if (SourceList != null && SourceList.Count > 0)
            {
                foreach (LinuxDebRepositorySource src in SourceList)
                {
                    // A source with an empty Distribution never matches, so it is added as a new
                    // entry.
                    DebRepoDistribution? dist = Metadata.Find(d => !src.Distribution.Empty() && d.Distribution.Key.Equals(src.Distribution));
                    DebRepoDistribution distrib;
                    if (dist == null)
                    {
                        // Not on the server: enabled false and selected true, which makes
                        // RepoComponent mark it Recovered.
                        distrib = new DebRepoDistribution(src.Distribution,
                            src.Distribution == "lsb_release" ? "Автоматически" : src.Distribution,
                            0, "", enabled: false, selected: true);
                    }
                    else
                    {
                        distrib = new DebRepoDistribution(dist);
                    }
                    // Split on spaces, commas and semicolons into a set, so a repeated key counts
                    // once; for example, "main;contrib" gives main and contrib.
                    HashSet<string> comps = src.Components.SplitString(new string[] { " ", ",", ";" }).ToHashSet<string>();
                    HashSet<string> archs = src.Architecures.SplitString(new string[] { " ", ",", ";" }).ToHashSet<string>();
                    if (dist != null)
                    {
                        foreach (RepoComponent comp_init in dist.Components)
                        {
                            // Copies are modified, so the server entry in Metadata keeps its own
                            // Selected flags.
                            RepoComponent comp = comp_init.Copy();
                            // Exact, case-sensitive match of the key.
                            comp.Selected = comps.Any(cmp => cmp.Equals(comp.Key));
                            distrib.Components.Add(comp);
                        }
                        foreach (RepoComponent arch_init in dist.Architectures)
                        {
                            RepoComponent arch = arch_init.Copy();
                            arch.Selected = archs.Any(ar => ar.Equals(arch.Key));
                            distrib.Architectures.Add(arch);
                        }
                    }
                    // Configured keys the server does not offer are appended as disabled but
                    // selected, indexed from 0 in their own sequence.
                    int idx = 0;
                    foreach (string cmp in comps)
                    {
                        if (!distrib.Components.Any(comp => comp.Key.Equals(cmp)))
                        {
                            distrib.Components.Add(new RepoComponent(cmp, cmp, idx++, "", enabled: false, selected: true));
                        }
                    }
                    idx = 0;
                    foreach (string ar in archs)
                    {
                        if (!distrib.Architectures.Any(arch => arch.Key.Equals(ar)))
                        {
                            distrib.Architectures.Add(new RepoComponent(ar, ar, idx++, "", enabled: false, selected: true));
                        }
                    }
                    // GetUsedMetadata reads this reference.
                    src.SourceDistribution = distrib;
                    // Only unmatched distributions are added to Metadata; matched server entries
                    // stay as they are, and the selections live in the copy.
                    if (dist == null)
                    {
                        Metadata.Add(distrib);
                    }
                }
            }
            UsedMetadata = GetUsedMetadata();
        }


        /// <summary>
        /// Source distributions are added as they are. A source for lsb_release instead expands to
        /// every real distribution in Metadata, setting each one's Selected flags from the
        /// lsb_release selections. If nothing was collected, all of Metadata is returned with
        /// everything selected. Both paths change the Metadata objects themselves.
        /// </summary>
        public DebRepoMetadata GetUsedMetadata()
        {
            DebRepoMetadata dists = new DebRepoMetadata();
            if (SourceList != null && SourceList.Count > 0)
            {
                SourceList.ForEach(src =>
                {
                    if (src.SourceDistribution != null)
                    {
                        if (src.SourceDistribution.Distribution.Key != "lsb_release")
                        {
                            dists.Add(src.SourceDistribution);
                        }
                        else
                        {
                            // Metadata entries are modified in place here, not copied.
                            Metadata.ForEach(distrib =>
                            {
                                if (distrib.Distribution.Key != "lsb_release")
                                {
                                    dists.Add(distrib);
                                    distrib.Architectures.ForEach(arch =>
                                    {
                                        // An architecture missing from the lsb_release list ends
                                        // up unselected.
                                        arch.Selected = src.SourceDistribution.Architectures.Find(archy => archy.Key == arch.Key)?.Selected ?? false;
                                    });
                                    distrib.Components.ForEach(comp =>
                                    {
                                        comp.Selected = src.SourceDistribution.Components.Find(cmp => cmp.Key == comp.Key)?.Selected ?? false;
                                    });
                                }
                            });
                        }
                    }
                });
            }
            // Reached when there are no sources or none of them has a SourceDistribution.
            if (dists.Count == 0)
            {
                Metadata.ForEach(distrib =>
                {
                    dists.Add(distrib);
                    distrib.Architectures.ForEach(arch => { arch.Selected = true; });
                    distrib.Components.ForEach(comp => { comp.Selected = true; });
                });
            }
            return dists;
        }

        /// <summary>
        /// Fetches repoUri/dists/dist/Release with its own 15-second client and parses it with
        /// ParseKeyValueString. A malformed address, a network error or a non-success status yields
        /// an empty dictionary.
        /// </summary>
        public static async Task<Dictionary<string, string>> GetRelease(string repoUri, string dist)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            try
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) })
                {
                    // The Uri constructor throws on a malformed address, which the outer catch
                    // absorbs.
                    Uri uri = new Uri(repoUri + "/dists/" + dist + "/Release");
                    try
                    {
                        HttpResponseMessage response = await client.GetAsync(uri);
                        if (response.IsSuccessStatusCode)
                        {
                            result = (await response.Content.ReadAsStringAsync()).ParseKeyValueString();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return result;
        }
    }
}
