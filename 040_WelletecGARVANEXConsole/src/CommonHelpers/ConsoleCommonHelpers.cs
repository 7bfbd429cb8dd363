// Helpers of the GARVANEX common library (namespace Welletec.GARVANEX.Common) that the console calls:
// C# 14 extension members of 070's types (CommonFunc, FileInfo, DirectoryInfo, ...).
using System.Diagnostics;
using System.Text.RegularExpressions;
using MudBlazor;

namespace Welletec.GARVANEX.Common
{
    public static class ConsoleCommonHelpers
    {
        private static readonly Regex VersionInName = new(@"[._-]?v?(\d+(?:\.\d+){1,3})", RegexOptions.Compiled);

        extension(CommonFunc)
        {
            /// <summary>A bigint[] column as long[] (empty or shorter arrays are padded to minLength with zeros).</summary>
            public static long[] DBLongArray(object? o, int minLength = 0)
            {
                long[] arr = o is long[] la ? la : o is int[] ia ? ia.Select(i => (long)i).ToArray() : Array.Empty<long>();
                if (arr.Length < minLength) Array.Resize(ref arr, minLength);
                return arr;
            }

            /// <summary>Joins two path parts with exactly one separator between them.</summary>
            public static string OneSlashPath(string basePath, string relativePath, bool endSlash)
            {
                var path = Path.Combine(basePath.TrimEnd('/', '\\'), (relativePath ?? "").TrimStart('/', '\\'));
                return endSlash ? path.TrimEnd('/', '\\') + Path.DirectorySeparatorChar : path;
            }

            /// <summary>All sub-directories of a folder with their depth (the first level is startLevel).</summary>
            public static List<(DirectoryInfo, int)> GetAllDirectories(string folder, int startLevel)
            {
                var result = new List<(DirectoryInfo, int)>();
                if (!Directory.Exists(folder)) return result;
                foreach (var dir in new DirectoryInfo(folder).GetDirectories())
                {
                    result.Add((dir, startLevel));
                    result.AddRange(GetAllDirectories(dir.FullName, startLevel + 1));
                }
                return result;
            }

            /// <summary>Deletes the files and sub-folders of a folder, keeping the folder.</summary>
            public static async Task RemoveFolderFiles(string folder)
            {
                await Task.Run(() =>
                {
                    if (!Directory.Exists(folder)) return;
                    var di = new DirectoryInfo(folder);
                    foreach (var f in di.GetFiles()) { try { f.Delete(); } catch { } }
                    foreach (var d in di.GetDirectories()) { try { d.Delete(true); } catch { } }
                });
            }

            /// <summary>Execution time in seconds as text.</summary>
            public static string TimeInterval(double seconds) => CommonFunc.SpecifiedTimeInterval(seconds);

            /// <summary>Runs the operation and waits at least minMsec in total.</summary>
            public static async Task WithMinimumDelayAsync(Func<CancellationToken, Task> operation, int minMsec, CancellationToken token)
            {
                var delay = Task.Delay(minMsec, token);
                await operation(token);
                try { await delay; } catch (TaskCanceledException) { }
            }

            /// <summary>Parses "1.2.3.4" (fewer parts allowed); null if it is no version.</summary>
            public static System.Version? ParseVersion(string? text)
            {
                if (string.IsNullOrWhiteSpace(text)) return null;
                var t = text.Trim();
                if (!t.Contains('.')) t += ".0";
                return System.Version.TryParse(t, out var v) ? v : null;
            }
        }

        /// <summary>Version of a file: its file version resource, else the version in its name.</summary>
        public static (bool, Version?) Version(this FileInfo file)
        {
            try
            {
                var fv = FileVersionInfo.GetVersionInfo(file.FullName).FileVersion;
                if (!string.IsNullOrEmpty(fv) && System.Version.TryParse(fv, out var v)) return (true, v);
            }
            catch { }
            var m = VersionInName.Match(Path.GetFileNameWithoutExtension(file.Name));
            if (m.Success && System.Version.TryParse(m.Groups[1].Value.Contains('.') ? m.Groups[1].Value : m.Groups[1].Value + ".0", out var nv)) return (true, nv);
            return (false, null);
        }

        /// <summary>The file with its version (defaultVersion when none is found) and its name without version and extension.</summary>
        public static FileVersion Version(this FileInfo file, VersionInfo? defaultVersion)
        {
            var (found, v) = file.Version();
            var name = Path.GetFileNameWithoutExtension(file.Name);
            var m = VersionInName.Match(name);
            return new FileVersion
            {
                file = file,
                version = found && v != null ? new VersionInfo(v) : defaultVersion,
                clearName = m.Success ? name.Remove(m.Index, m.Length) : name,
                stable = found
            };
        }

        public static List<FileVersion> AllFiles(this DirectoryInfo dir, string pattern = "*")
            => dir.Exists ? dir.GetFiles(pattern).Select(f => f.Version((VersionInfo?)null)).ToList() : new List<FileVersion>();

        /// <summary>Full path of the file without its extension.</summary>
        public static string WithoutExt(this FileInfo file) => Path.Combine(file.DirectoryName ?? "", Path.GetFileNameWithoutExtension(file.Name));

        public static string GetMessageTypeName(this Proto.IContext context) => context.Message?.GetType().Name ?? "null";

        /// <summary>default(T) of a runtime type.</summary>
        public static object? GetDefaultValue(this Type t) => t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;

        public static string NetworkSpeedView(this long speedBps) => SizeExtension.NetworkSpeedView(speedBps);

        public static string MsecTime(this long msec) => CommonFunc.MsecTime(msec);

        /// <summary>ALT Linux packages carry the .altrpm extension.</summary>
        public static bool Alt(this string? fileName) => fileName?.EndsWith(".altrpm", StringComparison.OrdinalIgnoreCase) ?? false;
        public static string RpmToAlt(this string fileName) => fileName.EndsWith(".rpm", StringComparison.OrdinalIgnoreCase) ? fileName[..^4] + ".altrpm" : fileName;
        public static string AltToRpm(this string fileName) => fileName.Alt() ? fileName[..^7] + ".rpm" : fileName;

        public static bool? TrueFalseNull(this bool? b) => b;

        public static string RangeString(this DateRange? range) => range == null ? "" : $"{range.Start:dd.MM.yyyy} - {range.End:dd.MM.yyyy}";

        extension(VersionInfo v)
        {
            public int Build => v.Version?.Build ?? 0;
            public int Revision => v.Version?.Revision ?? 0;
        }

        public static Snackbar? AddPosition(this ISnackbar snackbar, string message, Severity severity, string positionClass)
            => snackbar.Add(message, severity, o => o.SnackbarVariant = Variant.Filled);
    }

    /// <summary>Finds a type by its full name in the loaded assemblies.</summary>
    public static class TypeExtensions
    {
        public static Type? FindType(string typeName)
            => Type.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
    }

    /// <summary>ALT Linux specifics of package names.</summary>
    public static class OSNuance
    {
        public static bool Alt(string? fileName) => fileName.Alt();
    }
}

namespace Welletec.GARVANEX.LinRepo
{
    public static class DebianPackageConsoleExtensions
    {
        extension(DebianPackage package)
        {
            /// <summary>The package's dependencies as one comma-separated line.</summary>
            public string DependsJoin => string.Join(", ", package.Depends ?? Enumerable.Empty<string>());
        }
    }
}
