using System.Collections.Concurrent;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Variables of the GARVANEX programs: "NAME=value" lines of variables.conf (Linux) or
    /// variables.ini (Windows), where '#' and ';' start comments and [sections] are ignored. An
    /// environment variable of the same name takes precedence over the file.
    /// </summary>
    public static class ConfigVariables
    {
        private static readonly ConcurrentDictionary<string, string> _variables = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reloads the file; a missing file leaves no file variables.</summary>
        public static async Task Get(string path)
        {
            _variables.Clear();
            if (!File.Exists(path)) return;
            foreach (var raw in await File.ReadAllLinesAsync(path))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#' || line[0] == ';' || line[0] == '[') continue;
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                _variables[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Trim('"');
            }
        }

        /// <summary>The value of the variable, or null when it is set nowhere.</summary>
        public static string? GetVariable(string name)
        {
            var env = Environment.GetEnvironmentVariable(name);
            if (!string.IsNullOrEmpty(env)) return env;
            return _variables.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>true/false, yes/no or 1/0; anything else gives def.</summary>
        public static bool GetBool(string name, bool def = false)
        {
            var value = GetVariable(name)?.Trim().ToLowerInvariant();
            return value switch
            {
                "true" or "yes" or "1" => true,
                "false" or "no" or "0" => false,
                _ => def
            };
        }

        /// <summary>The number, or def when the variable is missing or not a number.</summary>
        public static int GetInt(string name, int def = 0)
            => int.TryParse(GetVariable(name), out int value) ? value : def;
    }
}
