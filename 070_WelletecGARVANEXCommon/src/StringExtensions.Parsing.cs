using System.Text;
using System.Text.Json.Nodes;

namespace Welletec.GARVANEX.Common
{
    public static partial class StringExtensions
    {
        /// <summary>Text of the file at path; a missing file gives an empty string.</summary>
        public static async Task<string> LoadFileContent(this string path, Encoding encoding)
            => File.Exists(path) ? await File.ReadAllTextAsync(path, encoding) : "";

        /// <summary>A password for logs: "EMPTY", or stars (as many as its characters with keepLength).</summary>
        public static string ShadePassword(this string? password, bool keepLength = false)
            => string.IsNullOrEmpty(password) ? "EMPTY" : new string('*', keepLength ? password.Length : 6);

        /// <summary>The text of a top-level property of a JSON object; empty when it is missing or the text is not JSON.</summary>
        public static string GetJsonValue(this string? json, string name)
        {
            try
            {
                return JsonNode.Parse(json ?? "") is JsonObject obj && obj[name] is JsonNode node
                    ? (node is JsonValue v && v.TryGetValue(out string? s) ? s : node.ToJsonString())
                    : "";
            }
            catch { return ""; }
        }

        /// <summary>"http://host:5000" gives ("http://host", "5000"); without a port the number is empty.</summary>
        public static (string address, string portnum) SeparatePort(this string? url)
        {
            url ??= "";
            int i = url.LastIndexOf(':');
            if (i > 0 && i < url.Length - 1 && url[(i + 1)..].TrimEnd('/').All(char.IsDigit))
                return (url[..i], url[(i + 1)..].TrimEnd('/'));
            return (url, "");
        }

        /// <summary>"Key: value" lines (as in a Debian Release file) as a dictionary; other lines are skipped.</summary>
        public static Dictionary<string, string> ParseKeyValueString(this string? text)
        {
            var result = new Dictionary<string, string>();
            foreach (var line in (text ?? "").Split('\n'))
            {
                int i = line.IndexOf(':');
                if (i > 0 && !char.IsWhiteSpace(line[0]))
                    result[line[..i].Trim()] = line[(i + 1)..].Trim();
            }
            return result;
        }

        /// <summary>"user@domain" or "DOMAIN\user" as (login, domain); a plain name has an empty domain.</summary>
        public static (string login, string domain) SplitUserLogin(this string? name)
        {
            var du = new DomainUsername(name ?? "");
            return (du.Username ?? "", du.Domain ?? "");
        }
    }
}
