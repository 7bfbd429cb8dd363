// The settings editors RepoSettingsDialog and RepositoryPanel open per repository type; all show RepoSettingsEditor.
namespace Welletec.GARVANEX.Console.Components.RepoSettingsComponents
{
    public class LinDebianRepoSettings : RepoSettingsEditor { }
    public class LinRpmRepoSettings : RepoSettingsEditor { }
    public class WinRepoSettings : RepoSettingsEditor { }
    public class ConsoleFileRepoSettings : RepoSettingsEditor { }
}
