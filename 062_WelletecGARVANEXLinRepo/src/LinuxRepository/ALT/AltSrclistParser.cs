/*
 * Parses srclist text into source package records. The text is split into blocks on a fixed
 * separator string, and the "Key: value" lines of each block fill one AltSrclistPackageInfo.
 * ParseFromUrlAsync gets the text through CommonFunc.DecompressFromUrlAsync, and ParseContent is a
 * lazy iterator, so parsing runs only while the result is enumerated.
 */
using System.Text.RegularExpressions;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.LinRepo.LinuxRepository.ALT;

public class AltSrclistPackageInfo
{
    public string Name { get; set; } = string.Empty;

    public string Version { get; set; } = string.Empty;

    public string Release { get; set; } = string.Empty;

    public string Architecture { get; set; } = string.Empty;

    public string Group { get; set; } = string.Empty;

    public string Summary { get; set; } = string.Empty;

    public string License { get; set; } = string.Empty;

    /// <summary>
    /// Accumulates across every BuildRequires line in a block instead of being overwritten.
    /// </summary>
    public List<string> BuildRequires { get; set; } = [];

    public string SourceRpm { get; set; } = string.Empty;

    public override string ToString()
    {
        return $"Package: {Name}-{Version}-{Release}.{Architecture}";
    }
}

public class AltSrclistParser
{
    private const string PackageBlockSeparator = "έ聀";

    public async Task<IEnumerable<AltSrclistPackageInfo>> ParseFromUrlAsync(string url)
    {
        var content = await CommonFunc.DecompressFromUrlAsync(url);
        return ParseContent(content);
    }

    /// <summary>
    /// Null or whitespace content yields nothing. Because of yield, even this check waits until
    /// enumeration. Blocks lacking a Name or a Version are dropped.
    /// </summary>
    public IEnumerable<AltSrclistPackageInfo> ParseContent(string content)
    {
        if (string.IsNullOrWhiteSpace(content))
        {
            yield break;
        }

        var packageBlocks = content.Split(new[] { PackageBlockSeparator }, StringSplitOptions.RemoveEmptyEntries);

        foreach (var block in packageBlocks)
        {
            var package = new AltSrclistPackageInfo();
            var lines = block.Split(['\n'], StringSplitOptions.RemoveEmptyEntries);

            foreach (var line in lines)
            {
                // Lines without a colon, and lines starting with U+0001 or U+0004, are skipped.
                if (!line.Contains(':') || line.StartsWith('\u0001') || line.StartsWith('\u0004'))
                {
                    continue;
                }

                // Splitting only at the first colon keeps later colons in the value: "Summary:
                // foo: bar" gives key "Summary" and value "foo: bar". Trim also strips a trailing
                // '\r'.
                var keyValue = line.Split(new[] { ':' }, 2);
                if (keyValue.Length != 2)
                {
                    continue;
                }

                var key = keyValue[0].Trim();
                var value = keyValue[1].Trim();

                // Keys match exactly and case-sensitively. Unknown keys are ignored, and a
                // repeated key overwrites the earlier value.
                switch (key)
                {
                    case "Name":
                        package.Name = value;
                        break;
                    case "Version":
                        package.Version = value;
                        break;
                    case "Release":
                        package.Release = value;
                        break;
                    case "Arch":
                        package.Architecture = value;
                        break;
                    case "Group":
                        package.Group = value;
                        break;
                    case "Summary":
                        package.Summary = value;
                        break;
                    case "License":
                        package.License = value;
                        break;
                    case "BuildRequires":
                        // Example: "gcc  make . zlib-devel" gives gcc, make and zlib-devel; lone
                        // "." tokens are dropped.
                        var requires = Regex.Split(value, @"\s+")
                            .Where(r => !string.IsNullOrWhiteSpace(r) && r != ".");
                        package.BuildRequires.AddRange(requires);
                        break;
                    case "SourceRPM":
                        package.SourceRpm = value;
                        break;
                }
            }

            if (!string.IsNullOrEmpty(package.Name) && !string.IsNullOrEmpty(package.Version))
            {
                yield return package;
            }
        }
    }
}
