using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.LinRepo.LinuxRepository.ALT;

namespace Welletec.GARVANEX.RepoSettings.Tests;

/// <summary>The package name and version rules of the Linux repositories.</summary>
public class ParsingTests
{
    [Fact]
    public void DebStanzaBecomesAPackageAndABadOneAnErrorPackage()
    {
        var repo = new LinDebRepository(new LinuxDebRepositorySettings(), null, Path.GetTempPath());
        var stanza = "Package: libssl3\nVersion: 3.0.11-1~deb12u2\nArchitecture: amd64\nDepends: libc6 (>= 2.34), debconf\n"
            + "Installed-Size: 6176\nDescription: Secure Sockets Layer toolkit\n shared libraries";
        var p = Assert.IsType<DebianPackage>(repo.CreatePackage(stanza, "bookworm"));
        Assert.Equal(("libssl3", "3.0.11-1~deb12u2", "amd64", "bookworm", 6176u), (p.Name, p.Version, p.Architecture, p.Distribution, p.Installed_Size));
        Assert.Equal(new[] { "libc6 (>= 2.34)", "debconf" }, p.Depends);
        Assert.Equal("", repo.LinRepoErrorMessage);

        var bad = Assert.IsType<DebianPackage>(repo.CreatePackage(new[] { "Version: 1.0" }, "bookworm"));
        Assert.Equal("bookworm", bad.Distribution);
        Assert.NotEmpty(repo.LinRepoErrorMessage);

        // The same name, version and architecture count once.
        var twice = new IPackage[] { p, repo.CreatePackage(stanza, "trixie") }.Distinct(new IPackageComparer());
        Assert.Single(twice);
    }

    [Fact]
    public void DebSettingsKeepDeb822AndCodenameWhenParsed()
    {
        var stored = new LinuxDebRepositorySettings { URL = "http://127.0.0.1:8080", deb822 = true };
        stored.ManageAccessData.Codename = "bookworm";
        var read = new LinuxDebRepositorySettings();
        Assert.True(read.Parse(null, stored.GetParameters()));
        Assert.Equal((true, "bookworm"), (read.deb822, read.ManageAccessData.Codename));
    }

    [Fact]
    public void AptlyFilterJoinsWordsAndKeepsAlternatives()
    {
        var aptly = new Aptly(new LinuxDebRepositorySettings(), null!, Path.GetTempPath());
        Assert.Null(aptly.GetAptlyPackages("x"));
        aptly.AptlyPackages = new[] { "libssl3", "openssl", "libcurl4", "zlib1g" }.Select(n => new AptlyPackage { Package = n }).ToList();
        Assert.Equal(new[] { "libcurl4", "libssl3" }, aptly.GetAptlyPackages("lib-l").Select(p => p.Name));
        Assert.Equal(new[] { "libssl3", "openssl" }, aptly.GetAptlyPackages("lib*ssl|openssl").Select(p => p.Name));
        Assert.Equal(new[] { "libcurl4", "libssl3", "openssl", "zlib1g" }, aptly.GetAptlyPackages(" ").Select(p => p.Name));
    }

    [Fact]
    public void AltSrclistKeepsNamedVersionedBlocks()
    {
        var content = "Name: bash\nVersion: 5.2.15\nRelease: alt1\nSummary: shell: GNU\nBuildRequires: gcc . make\nBuildRequires: bison\n"
            + "έ聀Name: broken\nέ聀Name: zsh\nVersion: 5.9\n";
        var list = new AltSrclistParser().ParseContent(content).ToList();
        Assert.Equal(new[] { "bash", "zsh" }, list.Select(p => p.Name));
        Assert.Equal(("5.2.15", "alt1", "shell: GNU"), (list[0].Version, list[0].Release, list[0].Summary));
        Assert.Equal(new[] { "gcc", "make", "bison" }, list[0].BuildRequires);
    }
}
