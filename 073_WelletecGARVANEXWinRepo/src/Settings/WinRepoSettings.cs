/*
 * Observable settings object whose location setters raise change notifications and recompute the
 * matching existence flag. GetInitialSettings passes its first parameter to WinRepoPGSQLEngine,
 * stores the connection string it reports, and reads the repository settings rows. The first row
 * of type WINDOWS sets both locations. Other rows are ignored.
 */
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo.PGSQL;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Welletec.GARVANEX.WinRepo.Settings
{
    public class WinRepoSettings : ObservableObject, IRepoSettings
    {
        private string repoLocation;

        public string RepoLocation
        {
            get => repoLocation;
            set
            {
                _ = SetProperty(ref repoLocation, value);
                // The location is stored and announced before the flag. Directory.Exists returns
                // false for null, empty or invalid paths instead of throwing.
                RepoLocationExists = Directory.Exists(value);
            }
        }
        private bool repoLocationExists;

        public bool RepoLocationExists
        {
            get => repoLocationExists;
            set
            {
                _ = SetProperty(ref repoLocationExists, value);
            }
        }
        private string winRepoLocation;

        public string WinRepoLocation
        {
            get => winRepoLocation;
            set
            {
                _ = SetProperty(ref winRepoLocation, value);
                WinRepoLocationExists = Directory.Exists(value);
            }
        }
        private bool winRepoLocationExists;

        public bool WinRepoLocationExists
        {
            get => winRepoLocationExists;
            set
            {
                _ = SetProperty(ref winRepoLocationExists, value);
            }
        }

        private string connectionString;

        public string ConnectionString
        {
            get => connectionString;
            set
            {
                _ = SetProperty(ref connectionString, value);
            }
        }
        public WinRepoSettings()
        {
        }

        public void GetInitialSettings(params string[] parameters)
        {
            // With no parameters nothing is loaded: the locations stay null and both flags stay
            // false.
            if (parameters.Length > 0)
            {
                WinRepoPGSQLEngine winRepoPGSQLEngine = new(parameters[0]);
                ConnectionString = winRepoPGSQLEngine.GetConnectionString();
                List<object[]> SettingsDB = winRepoPGSQLEngine.GetRepoSettings();
                // ConnectionString is already set at this point, so it is kept even when there are
                // no rows.
                if (SettingsDB.Count == 0)
                    return;

                foreach (object[] setting in SettingsDB)
                {
                    string Name;
                    string Folder;
                    bool Use;
                    bool Unixdata;
                    REPO_TYPE Repotype;
                    int Id;
                    // Each column is read by its position in RepoSettingFields. A DBNull becomes
                    // 0, an empty string or false.
                    Id = DBNull.Value.Equals(setting[(int)RepoSettingFields.id]) ? 0 : Convert.ToInt32(setting[(int)RepoSettingFields.id]);
                    Name = DBNull.Value.Equals(setting[(int)RepoSettingFields.name]) ? "" : Convert.ToString(setting[(int)RepoSettingFields.name])?.Trim();
                    Repotype = (REPO_TYPE)(DBNull.Value.Equals(setting[(int)RepoSettingFields.repotype]) ? 0 : Convert.ToInt32(setting[(int)RepoSettingFields.repotype]));
                    Unixdata = !DBNull.Value.Equals(setting[(int)RepoSettingFields.unixdata]) && Convert.ToBoolean(setting[(int)RepoSettingFields.unixdata]);
                    Folder = DBNull.Value.Equals(setting[(int)RepoSettingFields.folder]) ? "" : Convert.ToString(setting[(int)RepoSettingFields.folder])?.Trim();
                    Use = !DBNull.Value.Equals(setting[(int)RepoSettingFields.use]) && Convert.ToBoolean(setting[(int)RepoSettingFields.use]);

                    // Rows of any other type fall through, and the loop moves on to the next row.
                    switch (Repotype)
                    {
                        case REPO_TYPE.WINDOWS:
                            {
                                // If the folder settings' Path is D:\Repo, RepoLocation becomes
                                // D:\Repo\DATA\WIN64.
                                WinRepositoryFolderSettings w = new(null, Id, Name, Folder, Use);
                                // Combines the folder Path with DATA and then WIN64.
                                // WinRepoLocation keeps the folder itself.
                                RepoLocation = System.IO.Path.Combine(System.IO.Path.Combine(w.Path, "DATA"), "WIN64");
                                WinRepoLocation = w.Path;
                            }
                            // Returns after the first WINDOWS row, so any later WINDOWS rows have
                            // no effect.
                            return;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
