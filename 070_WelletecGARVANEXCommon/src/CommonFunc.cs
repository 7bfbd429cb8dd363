using System.Data;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Common helpers of the GARVANEX programs: reading database values, paths, sizes and times,
    /// host names, and small HTTP and file operations.
    /// </summary>
    public static class CommonFunc
    {
        #region Database values

        /// <summary>A null or DBNull value gives def; other values are converted.</summary>
        public static string DBString(this object? o, string def = "")
            => o == null || o is DBNull ? def : Convert.ToString(o, CultureInfo.InvariantCulture) ?? def;

        public static int DBInt(this object? o, int def = 0)
        {
            if (o == null || o is DBNull) return def;
            try { return Convert.ToInt32(o, CultureInfo.InvariantCulture); }
            catch { return def; }
        }

        public static long DBLong(this object? o, long def = 0)
        {
            if (o == null || o is DBNull) return def;
            try { return Convert.ToInt64(o, CultureInfo.InvariantCulture); }
            catch { return def; }
        }

        public static ushort DBUInt16(this object? o, ushort def = 0)
        {
            if (o == null || o is DBNull) return def;
            try { return Convert.ToUInt16(o, CultureInfo.InvariantCulture); }
            catch { return def; }
        }

        public static double DBDouble(this object? o, double def = 0)
        {
            if (o == null || o is DBNull) return def;
            try { return Convert.ToDouble(o, CultureInfo.InvariantCulture); }
            catch { return def; }
        }

        public static bool DBBool(this object? o, bool def = false)
        {
            if (o == null || o is DBNull) return def;
            try { return Convert.ToBoolean(o, CultureInfo.InvariantCulture); }
            catch { return def; }
        }

        public static DateTime? DBDate(this object? o, DateTime? def = null)
        {
            if (o == null || o is DBNull) return def;
            try { return Convert.ToDateTime(o, CultureInfo.InvariantCulture); }
            catch { return def; }
        }

        /// <summary>A uuid or GUID text column; null, DBNull or other text gives Guid.Empty.</summary>
        public static Guid DBGuid(this object? o)
            => o is Guid g ? g : Guid.TryParse(o as string, out var parsed) ? parsed : Guid.Empty;

        /// <summary>
        /// An int array column (int[] or any list of numbers). The result has at least minLength
        /// items, the missing ones 0; null or DBNull gives an array of minLength zeros.
        /// </summary>
        public static int[] DBIntArray(this object? o, int minLength = 0)
        {
            List<int> list = new();
            if (o is System.Collections.IEnumerable e && o is not string)
                foreach (var x in e)
                    list.Add(DBInt(x, 0));
            while (list.Count < minLength)
                list.Add(0);
            return list.ToArray();
        }

        /// <summary>A two-dimensional int array column (int[,] or int[][]) as rows; null gives null.</summary>
        public static int[][]? DBIntIntArray(this object? o)
        {
            switch (o)
            {
                case int[][] jagged:
                    return jagged;
                case int[,] matrix:
                    var rows = new int[matrix.GetLength(0)][];
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i] = new int[matrix.GetLength(1)];
                        for (int j = 0; j < rows[i].Length; j++)
                            rows[i][j] = matrix[i, j];
                    }
                    return rows;
                case System.Collections.IEnumerable e when o is not string:
                    return e.Cast<object>().Select(r => DBIntArray(r)).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>A text array column; null or DBNull gives null.</summary>
        public static string[]? DBStringArray(this object? o)
        {
            if (o == null || o is DBNull) return null;
            if (o is string s) return new[] { s };
            if (o is System.Collections.IEnumerable e)
                return e.Cast<object>().Select(x => DBString(x, "")).ToArray();
            return new[] { DBString(o, "") };
        }

        /// <summary>Rows of the first table of a data set as arrays of column values.</summary>
        public static List<object[]> ConvertFromDataSet(DataSet? ds)
        {
            List<object[]> rows = new();
            if (ds == null || ds.Tables.Count == 0) return rows;
            foreach (DataRow row in ds.Tables[0].Rows)
                rows.Add(row.ItemArray!);
            return rows;
        }

        #endregion

        #region Strings

        /// <summary>The first length characters; appendString appends "..." when the text was cut.</summary>
        public static string Left(this string? s, int length, bool appendString = false)
        {
            if (string.IsNullOrEmpty(s)) return "";
            if (length < 0) length = 0;
            if (s.Length <= length) return s;
            return s.Substring(0, length) + (appendString ? "..." : "");
        }

        /// <summary>True when the two values differ (nulls are equal to each other).</summary>
        public static bool NotEqvail<T>(this T? a, T? b) => !EqualityComparer<T?>.Default.Equals(a, b);

        /// <summary>A copy of the array; null gives null.</summary>
        public static T[]? Copy<T>(T[]? source) => source == null ? null : (T[])source.Clone();

        public static string ByteArrayToHexString(byte[] bytes) => Convert.ToHexString(bytes);

        /// <summary>Numbers of a text such as "1,2;3 4"; items that are not numbers are skipped.</summary>
        public static int[] ParseIntArray(string? text)
        {
            if (string.IsNullOrWhiteSpace(text)) return Array.Empty<int>();
            return text.Split(new[] { ',', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => int.TryParse(t.Trim(), out int v) ? (int?)v : null)
                .Where(v => v.HasValue).Select(v => v!.Value).ToArray();
        }

        /// <summary>
        /// Lines of msg split into cells by separator; empty lines are skipped and cells trimmed.
        /// </summary>
        public static string[][] SplitTable(string? msg, string separator)
        {
            if (string.IsNullOrEmpty(msg)) return Array.Empty<string[]>();
            return msg.Split('\n')
                .Select(l => l.TrimEnd('\r'))
                .Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(separator).Select(c => c.Trim()).ToArray())
                .ToArray();
        }

        /// <summary>
        /// Lines of msg split at runs of white space into at most columns cells (the last cell
        /// keeps the rest of the line); empty lines are skipped.
        /// </summary>
        public static string[][] SplitTable(string? msg, int columns)
        {
            if (string.IsNullOrEmpty(msg)) return Array.Empty<string[]>();
            var cells = new Regex(@"\s+");
            return msg.Split('\n')
                .Where(l => l.Trim().Length > 0)
                .Select(l => cells.Split(l.Trim(), columns))
                .ToArray();
        }

        /// <summary>The first GUID written in the text ({...} or plain), upper case with braces; null when there is none.</summary>
        public static string? ExtractGuidFromString(string? text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            var m = Regex.Match(text, @"\{?[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}\}?");
            return m.Success ? Guid.Parse(m.Value).ToString("B").ToUpperInvariant() : null;
        }

        /// <summary>
        /// An ordinary password rather than a temporary one: empty or made of digits only.
        /// </summary>
        public static bool JustCodePassword(string? password)
            => string.IsNullOrEmpty(password) || password.All(char.IsDigit);

        /// <summary>Language name of a Windows LCID, e.g. 1049 gives "RUS".</summary>
        public static string LangName(int lcid)
        {
            try { return new CultureInfo(lcid).ThreeLetterWindowsLanguageName; }
            catch { return lcid.ToString(); }
        }

        /// <summary>Network adapter description without its "#2" style number and spaces, lower case.</summary>
        public static string InterfaceNick(string? description)
            => Regex.Replace(description ?? "", @"\s*#\d+$", "").Replace(" ", "").ToLowerInvariant();

        #endregion

        #region Sizes and times

        /// <summary>A byte count in B, KB, MB, GB or TB with one decimal.</summary>
        public static string BytesTo(this long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = bytes;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return unit == 0 ? $"{bytes} {units[0]}" : $"{value:0.#} {units[unit]}";
        }

        /// <summary>Milliseconds as "1234 мс", or seconds with two decimals from one second up.</summary>
        public static string MsecTime(long msec)
            => msec < 1000 ? $"{msec} мс" : $"{(msec / 1000.0).ToString("0.00", CultureInfo.InvariantCulture)} сек";

        /// <summary>Seconds as hh:mm:ss, with days in front from one day up.</summary>
        public static string SecsTime(long secs)
        {
            var t = TimeSpan.FromSeconds(secs);
            return t.Days > 0 ? $"{t.Days}д {t:hh\\:mm\\:ss}" : t.ToString(@"hh\:mm\:ss");
        }

        public static string SpecifiedTimeInterval(double seconds) => SecsTime((long)Math.Round(seconds));

        /// <summary>
        /// A token source linked to ct that also cancels after timeout. A ct that cannot be
        /// cancelled gives a plain timed source.
        /// </summary>
        public static CancellationTokenSource CreateLinkedTokenSourceSafe(CancellationToken ct, TimeSpan timeout)
        {
            var cts = ct.CanBeCanceled ? CancellationTokenSource.CreateLinkedTokenSource(ct) : new CancellationTokenSource();
            cts.CancelAfter(timeout);
            return cts;
        }

        /// <summary>
        /// Runs func on the thread pool and waits up to timeoutSec for it. Gives whether it
        /// finished, its result (null when it did not finish or failed) and the error text.
        /// </summary>
        public static async Task<(bool completed, int? result, string message)> RunAsync(int timeoutSec, Func<int> func)
        {
            var run = Task.Run(func);
            if (await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(timeoutSec))) != run)
                return (false, null, $"Не выполнено за {timeoutSec} сек");
            try { return (true, await run, ""); }
            catch (Exception ex) { return (false, null, ex.Message); }
        }

        #endregion

        #region Host names and addresses

        /// <summary>The domain part of a full host name ("pc.corp.local" gives "corp.local").</summary>
        public static string ExtractDomainName(string? hostFullName)
        {
            if (string.IsNullOrEmpty(hostFullName) || IsIPv4Address(hostFullName)) return "";
            int i = hostFullName.IndexOf('.');
            return i < 0 ? "" : hostFullName.Substring(i + 1);
        }

        /// <summary>The computer name of a full host name ("pc.corp.local" gives "pc").</summary>
        public static string ExtractComputerName(string? hostFullName)
        {
            if (string.IsNullOrEmpty(hostFullName) || IsIPv4Address(hostFullName)) return hostFullName ?? "";
            int i = hostFullName.IndexOf('.');
            return i < 0 ? hostFullName : hostFullName.Substring(0, i);
        }

        public static bool IsIPv4Address(this string? address)
            => IPAddress.TryParse(address, out var ip) && ip.AddressFamily == AddressFamily.InterNetwork && address!.Count(c => c == '.') == 3;

        #endregion

        #region Paths

        /// <summary>Parts of a path split at both kinds of slash; a leading "/" is kept as the first part.</summary>
        public static string[] DismemberPath(string? path)
        {
            if (string.IsNullOrEmpty(path)) return Array.Empty<string>();
            var parts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (path.StartsWith("/")) parts.Insert(0, "/");
            else if (path.StartsWith(@"\\") && parts.Count > 0) parts[0] = @"\\" + parts[0];
            return parts.ToArray();
        }

        /// <summary>Parts of an address split at '/' and '\'.</summary>
        public static string[] SplitAddress(string? address)
            => (address ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);

        public static string LastSegment(string? path, string separator)
            => (path ?? "").Split(separator, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? "";

        public static string FirstSegment(string? path, string separator)
            => (path ?? "").Split(separator, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";

        /// <summary>The array with first put in front of its items.</summary>
        public static string[] AppendToStart(ref string[] parts, string first)
        {
            parts = new[] { first }.Concat(parts ?? Array.Empty<string>()).ToArray();
            return parts;
        }

        /// <summary>Path.Combine of the parts; the error is returned instead of thrown.</summary>
        public static (string CombinedPath, Exception? Exception) CombinePath(params string[] parts)
        {
            try { return (Path.Combine(parts), null); }
            catch (Exception ex) { return ("", ex); }
        }

        /// <summary>
        /// Combines the parts and creates the folder. Gives the path, or an empty path and the
        /// error message.
        /// </summary>
        public static async Task<(string combined, string message)> CreateCombinePath(params string[] parts)
        {
            var (path, ex) = CombinePath(parts);
            if (ex != null) return ("", ex.Message);
            try
            {
                await Task.Run(() => Directory.CreateDirectory(path));
                return (path, "");
            }
            catch (Exception e)
            {
                return ("", e.Message);
            }
        }

        /// <summary>A new empty folder name under parent: name, or name_1, name_2... when taken.</summary>
        public static async Task<string> CreateEmptySubfolder(string parent, string name)
        {
            string path = Path.Combine(parent, name);
            for (int i = 1; Directory.Exists(path) && Directory.EnumerateFileSystemEntries(path).Any(); i++)
                path = Path.Combine(parent, $"{name}_{i}");
            await Task.Run(() => Directory.CreateDirectory(path));
            return path;
        }

        /// <summary>
        /// The file path in folder; with checkUniqueness a taken name gets "(1)", "(2)"... before
        /// its extension.
        /// </summary>
        public static string GetDestinationPath(string folder, string fileName, bool checkUniqueness = false)
        {
            string path = Path.Combine(folder, fileName);
            if (!checkUniqueness) return path;
            string name = Path.GetFileNameWithoutExtension(fileName), ext = Path.GetExtension(fileName);
            for (int i = 1; File.Exists(path); i++)
                path = Path.Combine(folder, $"{name}({i}){ext}");
            return path;
        }

        /// <summary>Whether the folder exists, with a time limit in seconds for unreachable network paths.</summary>
        public static async Task<(bool exists, string message)> GetDirectoryExistsAsync(string path, int timeoutSec = 5)
        {
            var check = Task.Run(() => Directory.Exists(path));
            if (await Task.WhenAny(check, Task.Delay(TimeSpan.FromSeconds(timeoutSec))) == check)
                return (check.Result, "");
            return (false, $"Нет ответа от {path} за {timeoutSec} сек");
        }

        /// <summary>Whether the folder can be reached within the time limit; the text says why not.</summary>
        public static async Task<(bool Enabled, string message)> PathEnabled(string path, CancellationToken ct = default, int timeoutSec = 5)
        {
            if (string.IsNullOrEmpty(path)) return (false, "Путь не задан");
            var check = Task.Run(() => Directory.Exists(path), ct);
            var done = await Task.WhenAny(check, Task.Delay(TimeSpan.FromSeconds(timeoutSec), ct));
            if (done != check) return (false, $"Нет ответа от {path} за {timeoutSec} сек");
            return check.Result ? (true, "") : (false, $"Папка {path} недоступна");
        }

        /// <summary>True when a file can be created and deleted in the folder.</summary>
        public static bool FolderWriteEnabled(string? folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return false;
            try
            {
                string probe = Path.Combine(folder, "~" + Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(probe, "");
                File.Delete(probe);
                return true;
            }
            catch { return false; }
        }

        /// <summary>True when the folder exists and holds any file or folder.</summary>
        public static bool FolderNoEmpty(string? folder)
            => !string.IsNullOrEmpty(folder) && Directory.Exists(folder) && Directory.EnumerateFileSystemEntries(folder).Any();

        /// <summary>Deletes a file when it exists; gives false and the error text when that fails.</summary>
        public static async Task<(bool result, string message)> DeleteFileAsync(string path)
        {
            try
            {
                if (File.Exists(path)) await Task.Run(() => File.Delete(path));
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// The DOTNET_ROOT for child processes: the folder of the running dotnet host, else the
        /// usual install folder; empty when none is found.
        /// </summary>
        public static string GetCorrectDotnetRoot()
        {
            var host = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH");
            if (!string.IsNullOrEmpty(host) && File.Exists(host)) return Path.GetDirectoryName(host) ?? "";
            string[] candidates = OperatingSystem.IsWindows()
                ? new[] { Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "dotnet") }
                : new[] { "/usr/share/dotnet", "/usr/lib/dotnet", "/usr/local/share/dotnet", "/opt/dotnet" };
            return candidates.FirstOrDefault(Directory.Exists) ?? "";
        }

        #endregion

        #region JSON

        /// <summary>The node at a "A:B:C" path below node; null when a part is missing.</summary>
        public static JsonNode? GetNode(JsonNode? node, string path)
        {
            foreach (var part in path.Split(':'))
            {
                if (node is not JsonObject obj || !obj.TryGetPropertyValue(part, out node))
                    return null;
            }
            return node;
        }

        #endregion

        /// <summary>
        /// Deletes the files and subfolders of folder (the folder itself stays), trying up to attempts
        /// times a second apart: whether it is empty, or the last error.
        /// </summary>
        public static async Task<(bool result, string message)> ClearFolderAsync(string folder, int attempts = 3)
        {
            string error = "";
            for (int i = 0; i < Math.Max(1, attempts); i++)
            {
                try
                {
                    if (!Directory.Exists(folder)) return (true, "");
                    foreach (var f in Directory.GetFiles(folder)) File.Delete(f);
                    foreach (var d in Directory.GetDirectories(folder)) Directory.Delete(d, true);
                    return (true, "");
                }
                catch (Exception ex) { error = ex.Message; }
                await Task.Delay(1000);
            }
            return (false, error);
        }

        #region HTTP

        private static readonly HttpClient _http = new HttpClient();

        /// <summary>Text of a GET request with a time limit in milliseconds.</summary>
        public static async Task<(bool result, string value, string error)> GetHttpString(string url, int timeoutMs)
        {
            try
            {
                using var cts = new CancellationTokenSource(timeoutMs);
                var text = await _http.GetStringAsync(url, cts.Token);
                return (true, text, "");
            }
            catch (Exception ex)
            {
                return (false, "", ex.Message);
            }
        }

        /// <summary>
        /// Downloads url into targetFolder under fileName (the last segment of the url when empty):
        /// the saved path and its length, or the error.
        /// </summary>
        public static async Task<(bool result, string destinationPath, long fileLength, string message)> GetFileTo(string url, string targetFolder, string fileName = "")
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                    fileName = LastSegment(new Uri(url).AbsolutePath, "/");
                Directory.CreateDirectory(targetFolder);
                string path = Path.Combine(targetFolder, fileName);
                using var response = await _http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                if (!response.IsSuccessStatusCode)
                    return (false, "", 0, $"{(int)response.StatusCode} {response.ReasonPhrase}");
                await using (var fs = File.Create(path))
                    await response.Content.CopyToAsync(fs);
                return (true, path, new FileInfo(path).Length, "");
            }
            catch (Exception ex)
            {
                return (false, "", 0, ex.Message);
            }
        }

        /// <summary>
        /// Whether url answers a HEAD (or GET) request with success. The code is the HTTP status,
        /// or -1 when no answer came.
        /// </summary>
        public static async Task<(bool enabled, int disCode, string disMessage)> UrlIsValid(HttpClient httpClient, string url, string requestSource = "")
        {
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, url);
                using var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                return (response.IsSuccessStatusCode, (int)response.StatusCode, response.ReasonPhrase ?? "");
            }
            catch (Exception ex)
            {
                CommonData.LogWarning($"UrlIsValid {url} ({requestSource}): {ex.Message}");
                return (false, -1, ex.Message);
            }
        }

        private static Stream Decompressor(Stream compressed, string name)
            => name.EndsWith(".gz", StringComparison.OrdinalIgnoreCase) ? new GZipStream(compressed, CompressionMode.Decompress)
             : name.EndsWith(".br", StringComparison.OrdinalIgnoreCase) ? new BrotliStream(compressed, CompressionMode.Decompress)
             : compressed;

        /// <summary>Text of a file at url, unpacked when the url ends with .gz.</summary>
        public static async Task<string> DecompressFromUrlAsync(string url)
        {
            await using var stream = await _http.GetStreamAsync(url);
            using var reader = new StreamReader(Decompressor(stream, new Uri(url).AbsolutePath));
            return await reader.ReadToEndAsync();
        }

        /// <summary>
        /// Downloads url, unpacks it when compressedFileName ends with .gz, and gives the path of
        /// the unpacked temporary file.
        /// </summary>
        public static async Task<string> DownloadAndDecompressToTempFileAsync(string url, string compressedFileName)
        {
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + Path.GetFileNameWithoutExtension(compressedFileName));
            await using var stream = await _http.GetStreamAsync(url);
            await using var source = Decompressor(stream, compressedFileName);
            await using var fs = File.Create(temp);
            await source.CopyToAsync(fs);
            return temp;
        }

        #endregion

        #region versions and paths (used by the agent's collectors and the repositories)

        /// <summary>A registry DWORD Version: major in the high byte, minor in the next, build in the low word.</summary>
        public static Version RegDwordVersionParse(int version) =>
            new Version((version >> 24) & 0xFF, (version >> 16) & 0xFF, version & 0xFFFF);

        /// <summary>
        /// Parses Windows and Linux package versions: a one-digit "N:" epoch is dropped, the text is cut at the
        /// first +, - or ~, and up to four numeric parts are read with 0 for missing or bad parts.
        /// </summary>
        public static Version ParseMultiplatformVersion(string version)
        {
            if (Version.TryParse(version, out var v)) return v;
            string vers1 = version.IndexOf(':') == 1 ? version.Substring(2) : version;
            var pos = new[] { vers1.IndexOf('+'), vers1.IndexOf('-'), vers1.IndexOf('~') }.Where(c => c > 0).DefaultIfEmpty(vers1.Length).Min();
            var ss = vers1.Substring(0, pos).Split('.').Select(s => int.TryParse(s, out int n) ? n : 0).Concat(new int[4]).ToArray();
            return new Version(ss[0], ss[1], ss[2], ss[3]);
        }

        /// <summary>Whether the path is a UNC path or lies on a network drive.</summary>
        public static bool IsNetworkDirectory(string? path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            if (path.StartsWith(@"\\") || path.StartsWith("//")) return true;
            var root = Path.GetPathRoot(Path.GetFullPath(path));
            return !string.IsNullOrEmpty(root) && OperatingSystem.IsWindows() && new DriveInfo(root).DriveType == DriveType.Network;
        }

        #endregion
    

        #region files of the Windows repositories (073)

        /// <summary>Replaces the root of path (\\server\share, a drive or the first folder) by newBase.</summary>
        public static string ReplaceFirstPath(string path, string newBase)
        {
            var parts = path.Split('\\', '/').Where(p => p.Length > 0).ToArray();
            int skip = path.StartsWith(@"\\") || path.StartsWith("//") ? 2 : 1;
            return parts.Length <= skip ? newBase : Path.Combine(new[] { newBase }.Concat(parts.Skip(skip)).ToArray());
        }

        /// <summary>Replaces the leading part current of path (ignoring case) by newBase; other paths stay.</summary>
        public static string ReplacePathPart(string path, string current, string newBase) =>
            !string.IsNullOrEmpty(current) && path.StartsWith(current, StringComparison.OrdinalIgnoreCase)
                ? Path.Combine(newBase, path.Substring(current.Length).TrimStart('\\', '/')) : path;

        /// <summary>The first count lines of the file; when it has more, tailMessage follows them.</summary>
        public static string ReadFirstLines(string path, int count, string tailMessage)
        {
            var lines = File.ReadLines(path).Take(count + 1).ToList();
            return string.Join(Environment.NewLine, lines.Take(count)) + (lines.Count > count ? Environment.NewLine + tailMessage : "");
        }

        /// <summary>The folder made of parts and the user name, created when missing.</summary>
        public static async Task<(bool success, string tempFolder)> GetTempFolder(string[] parts, string username)
        {
            try
            {
                var folder = Path.Combine(parts.Append(string.IsNullOrEmpty(username) ? "_" : username).ToArray());
                await Task.Run(() => Directory.CreateDirectory(folder));
                return (true, folder);
            }
            catch (Exception ex)
            {
                CommonData.LogError($"GetTempFolder: {ex.Message}");
                return (false, "");
            }
        }

        /// <summary>Writes the stream into fileName (replacing it).</summary>
        public static (bool success, string message) SaveFileStreamTo(Stream stream, string fileName)
        {
            try
            {
                using var fs = File.Create(fileName);
                stream.CopyTo(fs);
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        #endregion
    }
}
