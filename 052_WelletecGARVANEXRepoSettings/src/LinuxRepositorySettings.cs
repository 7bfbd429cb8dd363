/*
 * Abstract base for repository settings that carry SshRepoAccessData in ManageAccessData and an
 * overridable Welletec flag, with IsMounted always false; both constructors pass their arguments
 * straight to RepositorySettings.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Data;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.RepoSettings;

public abstract class LinuxRepositorySettings : RepositorySettings
{
    public SshRepoAccessData ManageAccessData { get; set; } = new SshRepoAccessData();
    public LinuxRepositorySettings(ILogger? logger, int id, string name, bool unixdata, bool use) : base(logger, id, name, unixdata, use) { }
    public LinuxRepositorySettings(RepositorySettings source, bool unixdata) : base(source, unixdata) { }
    public virtual bool Welletec { get; set; }
    [JsonIgnore]
    public override bool IsMounted => false;

}
