/*
 * Contract for repository settings: two locations, each with a flag saying whether it exists, and
 * a method that fills them from its parameters.
 */
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo.PGSQL;

namespace Welletec.GARVANEX.WinRepo.Settings
{
    public interface IRepoSettings 
    {
        public string RepoLocation { get; set; }
        public bool RepoLocationExists { get; set; }
        public string WinRepoLocation { get; set; }
        public bool WinRepoLocationExists { get; set; }
        public void GetInitialSettings(params string[] parameters);
    }
}
