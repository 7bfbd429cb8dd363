/*
 * Crawls HTML directory listings from a start URL, collects every file whose name begins with
 * "pkglist", and builds a distribution, branch and architecture tree holding the packages parsed
 * from those files. ExploreAsync runs in two phases. First, FindPkglistsRecursiveAsync walks all
 * directories depth-first and records each pkglist together with the folder it sits in. Then
 * BuildTreeFromPkglistsAsync groups the files by that folder, derives node names from the URL
 * path, and parses each file through AltPackageParser. Nodes are found or created by URL, so
 * groups that map to the same URL share one node.
 */
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.LinRepo.ALT
{
    /// <summary>
    /// Модели данных для рекурсивной структуры ALT репозитория
    /// </summary>
    public abstract class RepoNode
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    public class AltRepoMetadata : RepoNode
    {
        public List<Distribution> Distributions { get; } = [];
    }

    public class Distribution : RepoNode
    {
        public List<Branch> Branches { get; } = [];
    }

    public class Branch : RepoNode
    {
        public List<Architecture> Architectures { get; } = [];
    }

    public class Architecture : RepoNode
    {
        /// <summary>
        /// Receives the packages of every pkglist mapped to this node, appended in processing
        /// order.
        /// </summary>
        public List<AltPackageInfo> Packages { get; set; } = [];
    }
}

namespace Welletec.GARVANEX.LinRepo.ALT.Welletec.GARVANEX.LinRepo.ALT
{
    /// <summary>
    /// Рекурсивный код обхода структуры ALT репозитория
    /// </summary>
    public class AltRepoExplorer
    {
        /// <summary>
        /// One client with a 30-second timeout serves every directory listing request.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly AltPackageParser _parser = new();

        public AltRepoExplorer()
        {
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Add("User-Agent", "Welletec.GARVANEX.Console/1.0");
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
        }

        /// <summary>
        /// Находит все pkglist.* файлы и строит дерево
        /// </summary>
        public async Task<AltRepoMetadata> ExploreAsync(string startUrl)
        {
            startUrl = NormalizeUrl(startUrl);
            var root = new AltRepoMetadata { Name = "Root", Url = startUrl };

            Console.WriteLine($"Начинаем рекурсивный обход: {startUrl}");

            // Находим все pkglist файлы
            var foundPkglists = new List<PkglistInfo>();
            await FindPkglistsRecursiveAsync(startUrl, startUrl, foundPkglists);

            Console.WriteLine($"Найдено pkglist файлов: {foundPkglists.Count}");

            // Строим дерево из найденных pkglist файлов
            await BuildTreeFromPkglistsAsync(root, foundPkglists);

            return root;
        }

        /// <summary>
        /// Files in the current listing are checked before subdirectories are entered. A listing
        /// that fails to load ends that part of the walk. The name test ignores case, so
        /// "PkgList.classic" also matches.
        /// </summary>
        private async Task FindPkglistsRecursiveAsync(string baseUrl, string currentUrl, List<PkglistInfo> found)
        {
            var items = await GetDirectoryContentsAsync(currentUrl);
            if (items == null) return;

            // Ищем pkglist файлы в текущем каталоге
            foreach (var item in items.Where(i => !i.IsDirectory))
            {
                if (item.Name.StartsWith("pkglist", StringComparison.OrdinalIgnoreCase))
                {
                    Console.WriteLine($"  Найден pkglist: {item.Url}");
                    found.Add(new PkglistInfo
                    {
                        Url = item.Url,
                        FileName = item.Name,
                        ParentUrl = currentUrl
                    });
                }
            }

            // Рекурсивно обрабатываем подкаталоги
            foreach (var dir in items.Where(i => i.IsDirectory))
            {
                await FindPkglistsRecursiveAsync(baseUrl, dir.Url, found);
            }
        }

        /// <summary>
        /// Each group's folder is read through one of two path layouts; groups that fit neither are
        /// skipped without a message.
        /// </summary>
        private async Task BuildTreeFromPkglistsAsync(AltRepoMetadata root, List<PkglistInfo> pkglists)
        {
            // Группируем pkglist файлы по родительской папке
            var groups = pkglists.GroupBy(p => p.ParentUrl);

            foreach (var group in groups)
            {
                var parentUrl = group.Key;
                // Example: for ParentUrl ".../ALTLinux/branch/x86_64/base/", parentFolder is
                // ".../ALTLinux/branch/x86_64/" and grandParentFolder is "x86_64". The
                // architecture check therefore applies to the folder one above the pkglist's own
                // folder.
                var parentFolder = GetParentUrl(parentUrl);
                var grandParentFolder = GetLastPathPart(parentFolder);

                // Определяем структуру: Branch → Architecture → Package
                // Пример: /ALTLinux/branch/branch-c11f2/x86_64/base/ содержит pkglist
                // Архитектура = x86_64 (родитель), ветка = branch-c11f2 (дедушка)

                string archName;
                string branchName;
                Architecture arch;

                if (IsKnownArchitecture(grandParentFolder))
                {
                    // Наша целевая структура: A/B/C/REPO/ где A=branch, B=architecture, C=category
                    // Пример: /ALTLinux/branch/x86_64/base/ или /ALTLinux/branch/branch-c11f2/x86_64/base/

                    var repoUrl = parentFolder; // x86_64
                    archName = grandParentFolder;

                    // Continuing the example: branchUrl is ".../ALTLinux/branch/" and branchName
                    // is "branch". "ALTLinux" becomes the distribution, unless the folder is named
                    // "distributions", in which case its parent is used instead.
                    var branchUrl = GetParentUrl(repoUrl); // branch-c11f2 или х86_64
                    branchName = GetLastPathPart(branchUrl);

                    var distrosUrl = GetParentUrl(branchUrl); // distributions
                    var distrosName = GetLastPathPart(distrosUrl);

                    // Проверяем - если distributions, поднимаемся еще выше
                    if (distrosName == "distributions")
                    {
                        distrosUrl = GetParentUrl(distrosUrl);
                        distrosName = GetLastPathPart(distrosUrl);
                    }

                    var distro = FindOrCreateDistribution(root, distrosName, distrosUrl);
                    var branch = FindOrCreateBranch(distro, branchName, branchUrl);
                    arch = FindOrCreateArchitecture(branch, archName, repoUrl);

                    // A failure on one pkglist is logged and the loop moves on to the next file.
                    foreach (var pkglist in group)
                    {
                        try
                        {
                            var packages = await _parser.ParsePkglistContentFromUrlAsync(pkglist.Url, pkglist.FileName);
                            arch.Packages.AddRange(packages);
                            Console.WriteLine($"    {branchName}/{archName}: добавлено {packages.Count()} пакетов из {pkglist.FileName}");
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"    Ошибка парсинга {pkglist.Url}: {ex.Message}");
                        }
                    }
                }
                else
                {
                    // Альтернативная структура: A/B/*REPO-c11f2/pkglist (A=arch, B=branch)
                    // Пример: x86_64/branch/*base-c11f2/pkglist
                    var pkgmlistFolder = parentFolder;
                    // Here the architecture test moves one level higher. For ParentUrl
                    // ".../p/x86_64/q/r/", parentFolder is ".../p/x86_64/q/" and pkglistParent is
                    // ".../p/x86_64/", whose last part "x86_64" is the name checked.
                    var pkglistParent = GetParentUrl(pkgmlistFolder);
                    branchName = GetLastPathPart(pkglistParent);

                    if (IsKnownArchitecture(branchName))
                    {
                        var archFolder = GetParentUrl(pkglistParent);
                        archName = GetLastPathPart(archFolder);

                        // Находим или создаем дистрибутив
                        var distrosUrl = GetParentUrl(archFolder);
                        var distrosName = GetLastPathPart(distrosUrl);

                        if (distrosName == "distributions")
                        {
                            distrosUrl = GetParentUrl(distrosUrl);
                            distrosName = GetLastPathPart(distrosUrl);
                        }

                        var distro = FindOrCreateDistribution(root, distrosName, distrosUrl);
                        // The folder above the architecture-named folder becomes the Branch, and
                        // the architecture-named folder becomes the Architecture node; in the
                        // example above these are "p" and "x86_64".
                        var branch = FindOrCreateBranch(distro, archName, archFolder);
                        arch = FindOrCreateArchitecture(branch, branchName, pkglistParent);

                        foreach (var pkglist in group)
                        {
                            try
                            {
                                var packages = await _parser.ParsePkglistContentFromUrlAsync(pkglist.Url, pkglist.FileName);
                                arch.Packages.AddRange(packages);
                                Console.WriteLine($"    {archName}/{branchName}: добавлено {packages.Count()} пакетов из {pkglist.FileName}");
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"    Ошибка парсинга {pkglist.Url}: {ex.Message}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by URL only, so the same URL reached from different groups reuses one node. An
        /// empty name becomes "Default". FindOrCreateBranch and FindOrCreateArchitecture follow the
        /// same URL rule, without the default name.
        /// </summary>
        private Distribution FindOrCreateDistribution(AltRepoMetadata root, string name, string url)
        {
            var existing = root.Distributions.FirstOrDefault(d =>
                d.Url == url);

            if (existing != null)
                return existing;

            var distro = new Distribution
            {
                Name = string.IsNullOrEmpty(name) ? "Default" : name,
                Url = url
            };

            root.Distributions.Add(distro);
            Console.WriteLine($"  Создан дистрибутив: {distro.Name}");

            return distro;
        }

        private Branch FindOrCreateBranch(Distribution distro, string name, string url)
        {
            var existing = distro.Branches.FirstOrDefault(b =>
                b.Url == url);

            if (existing != null)
                return existing;

            var branch = new Branch
            {
                Name = name,
                Url = url
            };

            distro.Branches.Add(branch);
            Console.WriteLine($"    Создана ветка: {branch.Name}");

            return branch;
        }

        private Architecture FindOrCreateArchitecture(Branch branch, string name, string url)
        {
            var existing = branch.Architectures.FirstOrDefault(a =>
                a.Url == url);

            if (existing != null)
                return existing;

            var architecture = new Architecture
            {
                Name = name,
                Url = url
            };

            branch.Architectures.Add(architecture);
            Console.WriteLine($"      Создана архитектура: {architecture.Name}");

            return architecture;
        }

        private bool IsKnownArchitecture(string name)
        {
            // Matches exactly and case-sensitively against this fixed list.
            return new[] { "x86_64", "noarch", "i586", "aarch64", "armh", "ppc64le", "mipsel" }.Contains(name);
        }

        /// <summary>
        /// Any exception, including non-success status codes and the timeout, gives null, which the
        /// walk treats as an unreadable directory.
        /// </summary>
        private async Task<List<DirectoryItem>?> GetDirectoryContentsAsync(string url)
        {
            try
            {
                var html = await _httpClient.GetStringAsync(url);
                return ParseHtmlListing(html, url);
            }
            catch
            {
                return null;
            }
        }

        private List<DirectoryItem> ParseHtmlListing(string html, string baseUrl)
        {
            var items = new List<DirectoryItem>();
            // Group 1 captures a quoted href and group 2 the plain link text. Anchors whose text
            // contains other tags do not match.
            var pattern = @"<a\s+href=[""']([^""']+?)[""'][^>]*>([^<]+)</a>";
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);

            foreach (Match match in regex.Matches(html))
            {
                var href = match.Groups[1].Value;
                var text = match.Groups[2].Value;

                // Parent and self links are skipped so the walk neither climbs back up nor
                // re-enters the same folder.
                if (href == "../" || href == "./" || text == "Parent Directory")
                    continue;

                // Example: href "base/" gives a directory named "base", while "pkglist.classic.xz"
                // gives a file of that name.
                var isDirectory = href.EndsWith("/") || text.EndsWith("/");
                var name = href.TrimEnd('/');

                if (string.IsNullOrEmpty(name))
                    name = text.TrimEnd('/');

                if (string.IsNullOrEmpty(name))
                    continue;

                var fullUrl = new Uri(new Uri(baseUrl), href).ToString();

                items.Add(new DirectoryItem
                {
                    Name = name,
                    Url = fullUrl,
                    IsDirectory = isDirectory
                });
            }

            return items;
        }

        private string GetParentUrl(string url)
        {
            url = url.TrimEnd('/');
            var lastSlash = url.LastIndexOf('/');
            return lastSlash > 0 ? url.Substring(0, lastSlash + 1) : url;
        }

        private string GetLastPathPart(string url)
        {
            url = url.TrimEnd('/');
            var lastSlash = url.LastIndexOf('/');
            return lastSlash >= 0 ? url.Substring(lastSlash + 1) : url;
        }

        private string NormalizeUrl(string url) => url.TrimEnd('/') + "/";
    }

    public class DirectoryItem
    {
        public string Name { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public bool IsDirectory { get; set; }
    }

    /// <summary>
    /// ParentUrl is the listing URL where the file was found and serves as the grouping key in
    /// BuildTreeFromPkglistsAsync.
    /// </summary>
    public class PkglistInfo
    {
        public string Url { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public string ParentUrl { get; set; } = string.Empty;
    }
}
