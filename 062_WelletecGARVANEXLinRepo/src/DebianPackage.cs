namespace Welletec.GARVANEX.LinRepo;

/// <summary>
/// A package of a Debian repository, read from one stanza of a Packages file
/// ("Package: ...", "Version: ...", continuation lines start with a space) or made from an aptly package.
/// </summary>
public class DebianPackage : IPackage
{
    public string Name { get; set; } = string.Empty;
    public string Filename { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Architecture { get; set; } = string.Empty;
    public string Distribution { get; set; } = string.Empty;
    public string Section { get; set; } = string.Empty;
    public string Maintainer { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public IEnumerable<string> Depends { get; set; } = Enumerable.Empty<string>();
    public uint Installed_Size { get; set; }
    public uint Size { get; set; }
    /// <summary>All fields of the stanza by name.</summary>
    public Dictionary<string, string> Fields { get; } = new(StringComparer.OrdinalIgnoreCase);
    public string Error { get; private set; } = string.Empty;

    public static DebianPackage WithError(string distrib, string error) => new() { Distribution = distrib, Error = error };

    public IPackage WithParameters(string Parameters) => WithParameters(Parameters, Distribution);

    public DebianPackage WithParameters(string rawParameters, string distrib) =>
        WithParameters(rawParameters.Replace("\r\n", "\n").Split('\n', StringSplitOptions.RemoveEmptyEntries), distrib);

    /// <summary>Reads the stanza's lines; a stanza without a Package field is an error.</summary>
    public DebianPackage WithParameters(string[] rawParameters, string distrib)
    {
        Distribution = distrib;
        string last = "";
        foreach (var line in rawParameters)
        {
            if ((line.StartsWith(' ') || line.StartsWith('\t')) && last != "")
            {
                Fields[last] += "\n" + line.Trim();
                continue;
            }
            int sep = line.IndexOf(':');
            if (sep <= 0) continue;
            last = line[..sep].Trim();
            Fields[last] = line[(sep + 1)..].Trim();
        }
        if (!Fields.TryGetValue("Package", out var name) || string.IsNullOrWhiteSpace(name))
            throw new FormatException("Package field is missing");
        Name = name;
        Version = Fields.GetValueOrDefault("Version", "");
        Architecture = Fields.GetValueOrDefault("Architecture", "");
        Filename = Fields.GetValueOrDefault("Filename", "");
        Section = Fields.GetValueOrDefault("Section", "");
        Maintainer = Fields.GetValueOrDefault("Maintainer", "");
        Description = Fields.GetValueOrDefault("Description", "");
        Depends = Fields.GetValueOrDefault("Depends", "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        Installed_Size = uint.TryParse(Fields.GetValueOrDefault("Installed-Size"), out var i) ? i : 0;
        Size = uint.TryParse(Fields.GetValueOrDefault("Size"), out var s) ? s : 0;
        return this;
    }

    public override string ToString() => Name;
}
