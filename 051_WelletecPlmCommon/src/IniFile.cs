using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Welletec.Plm.Common
{
    /// <summary>
    /// INI file access: the Windows profile API on Windows, the file's own text elsewhere.
    /// </summary>
    public class IniFile
    {
        private readonly IniFileWindows? _windows;

        public IniFile(string filename)
        {
            FileName = filename;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                _windows = new IniFileWindows(filename);
        }

        public string FileName { get; }

        public Encoding FileEncoding { get; set; } = Encoding.UTF8;

        /// <summary>Содержимое секции; если секции нет - <c>null</c>.</summary>
        public Dictionary<string, string>? GetSection(string sectionName)
        {
            if (_windows != null)
                return _windows.GetSection(sectionName);

            Dictionary<string, string>? section = null;
            string? current = null;
            foreach (var line in ReadLines())
            {
                if (line.StartsWith('[') && line.EndsWith(']'))
                {
                    current = line[1..^1].Trim();
                    if (string.Equals(current, sectionName, StringComparison.OrdinalIgnoreCase))
                        section ??= new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                }
                else if (section != null && string.Equals(current, sectionName, StringComparison.OrdinalIgnoreCase))
                {
                    var parts = line.Split('=', 2);
                    if (parts.Length == 2)
                        section[parts[0].Trim()] = parts[1].Trim();
                }
            }

            return section;
        }

        public string GetValue(string sectionName, string key, string defaultValue = "")
        {
            if (_windows != null)
                return _windows.GetValue(sectionName, key, defaultValue);

            return GetSection(sectionName) is { } section && section.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public void SetValue(string sectionName, string key, string value)
        {
            if (_windows != null)
            {
                _windows.SetValue(sectionName, key, value);
                return;
            }

            var lines = File.Exists(FileName) ? File.ReadAllLines(FileName, FileEncoding).ToList() : new List<string>();
            var start = lines.FindIndex(l => string.Equals(l.Trim(), $"[{sectionName}]", StringComparison.OrdinalIgnoreCase));
            if (start < 0)
            {
                lines.Add($"[{sectionName}]");
                lines.Add($"{key}={value}");
            }
            else
            {
                var end = lines.FindIndex(start + 1, l => l.TrimStart().StartsWith('['));
                if (end < 0)
                    end = lines.Count;
                var index = lines.FindIndex(start + 1, end - start - 1, l => string.Equals(l.Split('=', 2)[0].Trim(), key, StringComparison.OrdinalIgnoreCase) && l.Contains('='));
                if (index < 0)
                    lines.Insert(end, $"{key}={value}");
                else
                    lines[index] = $"{key}={value}";
            }

            File.WriteAllLines(FileName, lines, FileEncoding);
        }

        private IEnumerable<string> ReadLines()
        {
            if (!File.Exists(FileName))
                return Array.Empty<string>();

            return File.ReadAllLines(FileName, FileEncoding)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith(';') && !l.StartsWith('#'));
        }
    }
}
