using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Text.Json;
using WebApplicationRazor.Models;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Models.Helpers;

namespace Welletec.GARVANEX.RepoUtility.StaticClasses
{
    /// <summary>
    /// Helpers of the repository utility: repository paths (a repository holds the fixed folders
    /// Distributions and Other, a package is a folder right under one of them), users and the service.
    /// </summary>
    public static class RUCommonFunc
    {
        public static JsonSerializerOptions Options { get; } = new()
        {
            WriteIndented = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private static readonly char[] Separators = { '\\', '/' };

        /// <summary>The fixed top folders of a repository.</summary>
        public static List<string> GetImutablePath() => new() { "Distributions", "Other" };

        private static string[] RelativeParts(string repoPath, string filePath)
        {
            if (string.IsNullOrEmpty(repoPath) || string.IsNullOrEmpty(filePath)
                || !filePath.StartsWith(repoPath, StringComparison.InvariantCultureIgnoreCase))
                return Array.Empty<string>();
            return filePath.Substring(repoPath.Length).Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The first folder of filePath under the repository ("" for a file at its top).</summary>
        public static string GetImutableDir(string repoPath, string filePath)
        {
            var parts = RelativeParts(repoPath, filePath);
            return parts.Length > 1 ? parts[0] : string.Empty;
        }

        /// <summary>The package folder holding filePath: the folder right under a fixed top folder, else "".</summary>
        public static string GetPackageDirectory(string repoPath, string filePath)
        {
            var parts = RelativeParts(repoPath, filePath);
            if (parts.Length < 3 || !GetImutablePath().Any(p => p.Equals(parts[0], StringComparison.InvariantCultureIgnoreCase)))
                return string.Empty;
            return Path.Combine(repoPath, parts[0], parts[1]);
        }

        public static string GetPackageDirectory(RepositoryModel repository, string filePath) => GetPackageDirectory(repository.Path, filePath);

        /// <summary>How many folders lie between the package folder (or the repository) and the file.</summary>
        public static int GetFilePathDepth(string repoPath, string filePath)
        {
            var parts = RelativeParts(repoPath, filePath);
            if (parts.Length > 0 && GetImutablePath().Any(p => p.Equals(parts[0], StringComparison.InvariantCultureIgnoreCase)))
                return Math.Max(0, parts.Length - 3);
            return Math.Max(0, parts.Length - 1);
        }

        /// <summary>The JSON descriptor beside a file: its name with .json in place of the extension.</summary>
        public static string GetJsonFileFullName(string filePath) =>
            Path.Combine(Path.GetDirectoryName(filePath) ?? "", Path.GetFileNameWithoutExtension(filePath) + ".json");

        /// <summary>Whether the file is one of the utility's own (descriptors, markers, upload files).</summary>
        public static bool CheckWRSFile(string filePath)
        {
            string name = Path.GetFileName(filePath);
            string ext = Path.GetExtension(filePath).ToLowerInvariant();
            return ext == ".json" || ext == ".fl" || name == ".archive" || name.StartsWith("~$");
        }

        public static bool CheckWRSFile(StorageItem item) => CheckWRSFile(item.ShareFilePath);

        /// <summary>Sets or clears the archive flag of every described file in dir; the number of files changed.</summary>
        public static int StorageItemSetArchiveFlag(RepositoryModel repository, string dir, bool isArchive)
        {
            int count = 0;
            foreach (var json in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
            {
                var item = new StorageItem().FromJsonFile(json);
                if (item == null) continue;
                item.IsArchive = isArchive;
                File.WriteAllText(json, item.ToJsonString());
                repository.UpdateItem(item);
                count++;
            }
            return count;
        }

        public static string SizeToHuman(ulong size)
        {
            string[] units = { "Б", "КБ", "МБ", "ГБ", "ТБ" };
            double value = size;
            int i = 0;
            while (value >= 1024 && i < units.Length - 1) { value /= 1024; i++; }
            return $"{value:0.##} {units[i]}";
        }

        /// <summary>Ends the process after timeMs so that the service manager starts it again.</summary>
        public static void RestartService(int timeMs)
        {
            Task.Run(async () =>
            {
                await Task.Delay(timeMs);
                Environment.Exit(1);
            });
        }

        /// <summary>The session ID of the signed-in user (its Sid claim), or "".</summary>
        public static string GetUserID(HttpContext httpContext) =>
            httpContext?.User?.FindFirst(ClaimTypes.Sid)?.Value ?? string.Empty;

        /// <summary>"DOMAIN\user" or "user@domain" → (user, domain); a plain login has no domain.</summary>
        public static (string, string) SplitUserLogin(this string login)
        {
            login ??= string.Empty;
            int i = login.IndexOf('\\');
            if (i >= 0) return (login[(i + 1)..], login[..i]);
            i = login.IndexOf('@');
            if (i >= 0) return (login[..i], login[(i + 1)..]);
            return (login, string.Empty);
        }

        /// <summary>A user made from a login, or null for an empty one.</summary>
        public static UserModel? CreateUser(string login)
        {
            var (user, domain) = SplitUserLogin(login);
            if (string.IsNullOrWhiteSpace(user)) return null;
            return new UserModel { Login = user, Domain = domain };
        }

        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            return host.AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "127.0.0.1";
        }

        public static string GetFQDN()
        {
            string host = Dns.GetHostName();
            try { return Dns.GetHostEntry(host).HostName; } catch { return host; }
        }

        /// <summary>
        /// Writes the package's service file (the package name) into dir, to be added to the repository
        /// after the package's files: whether it was written, the file and its data.
        /// </summary>
        public static (bool isCreate, FileInfo file, FileData fileData) CreateServiceFile(string dir, string packageName)
        {
            var fileData = FileData.Empty();
            fileData.packageName = packageName;
            fileData.isPackage = true;
            try
            {
                string path = Path.Combine(dir, packageName + ".pkg");
                File.WriteAllText(path, packageName);
                fileData.fileName = Path.GetFileName(path);
                return (true, new FileInfo(path), fileData);
            }
            catch
            {
                return (false, null!, fileData);
            }
        }
    }
}
