using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging.Abstractions;

namespace Welletec.GARVANEX.RepoSettings
{
    /// <summary>
    /// Debian settings whose Welletec defaults to true, so GetMetadata adds the lsb_release entry.
    /// </summary>
    public class LinuxRpmRepositorySettingsWelletec : LinuxDebRepositorySettings
    {
        public override bool Welletec { get; set; } = true;
        public LinuxRpmRepositorySettingsWelletec() : base()
        {
        }
    }
}
