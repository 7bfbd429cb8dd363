using System.Text.Json;

namespace Welletec.GARVANEX.Grpc
{
    /// <summary>
    /// Parameters of a task command. They travel as JSON in TASK.Parameters and are stored the
    /// same way in the task table; each command type has its own class.
    /// </summary>
    public class CommandParameter
    {
        public string Description { get; set; } = "";
        /// <summary>The file named by the parameter was not found in the repository.</summary>
        public bool NotFound { get; set; }
        public string NotFoundFilePath { get; set; } = "";
        /// <summary>Repository the parameter's files come from.</summary>
        public int RepoId { get; set; }
        public string RepoName { get; set; } = "";

        /// <summary>True when the parameter does not name what the command works on.</summary>
        public virtual bool Empty() => false;

        /// <summary>Sets every property back to the value of a new parameter.</summary>
        public void Clear()
        {
            var blank = Activator.CreateInstance(GetType());
            foreach (var p in GetType().GetProperties().Where(p => p.CanWrite))
                p.SetValue(this, p.GetValue(blank));
        }

        /// <summary>Forgets that files were not found, before they are looked up again.</summary>
        public virtual void ResetNotFound()
        {
            NotFound = false;
            NotFoundFilePath = "";
        }

        public void ClearNotFound() => ResetNotFound();

        public string Serialize() => JsonSerializer.Serialize(this, GetType());

        /// <summary>An empty or null text gives a new parameter.</summary>
        public static T Deserialize<T>(string json) where T : CommandParameter, new()
            => string.IsNullOrWhiteSpace(json) ? new T() : JsonSerializer.Deserialize<T>(json) ?? new T();
    }

    public class RunScriptParameter : CommandParameter
    {
        public string ScriptName { get; set; } = "";
        public string ScriptAddress { get; set; } = "";
        public string ScriptContent { get; set; } = "";
        public string ScriptArguments { get; set; } = "";
        public SCRIPT_SOURCE Source { get; set; }

        public override bool Empty() => string.IsNullOrEmpty(ScriptName) && string.IsNullOrEmpty(ScriptAddress) && string.IsNullOrEmpty(ScriptContent);

        public void Copy(RunScriptParameter other)
        {
            ScriptName = other.ScriptName;
            ScriptAddress = other.ScriptAddress;
            ScriptContent = other.ScriptContent;
            ScriptArguments = other.ScriptArguments;
            Source = other.Source;
            RepoId = other.RepoId;
            RepoName = other.RepoName;
            Description = other.Description;
            NotFound = other.NotFound;
            NotFoundFilePath = other.NotFoundFilePath;
        }
    }

    /// <summary>Windows commands: a script may run before and after the command.</summary>
    public class WinCommandParameter : CommandParameter
    {
        public RunScriptParameter BeforeScriptParameter { get; set; } = new();
        public RunScriptParameter AfterScriptParameter { get; set; } = new();
    }

    /// <summary>Linux commands: a script may run before and after the command.</summary>
    public class LinuxCommandParameter : CommandParameter
    {
        public RunScriptParameter BeforeScriptParameter { get; set; } = new();
        public RunScriptParameter AfterScriptParameter { get; set; } = new();
    }

    public class WinInstallProductParameter : WinCommandParameter
    {
        public string PackageFilePath { get; set; } = "";
        public string ScenarioFilePath { get; set; } = "";
        public string Arguments { get; set; } = "";
        public Guid? ProductCode { get; set; }
        public string UpgradeCode { get; set; } = "";
        public string ScenarioName { get; set; } = "";
        public bool ScenarioNotFound { get; set; }
        public string NotFoundFilePath2 { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(PackageFilePath);

        public override void ResetNotFound()
        {
            base.ResetNotFound();
            ScenarioNotFound = false;
            NotFoundFilePath2 = "";
        }
    }

    public class WinUninstallProductParameter : WinCommandParameter
    {
        public Guid ProductCode { get; set; }
        public string ProductName { get; set; } = "";
        public string ProductVersion { get; set; } = "";
        public Types.Installer Installer { get; set; }

        public override bool Empty() => ProductCode == Guid.Empty && string.IsNullOrEmpty(ProductName);

        public static class Types
        {
            public enum Installer { Msi = 0, InnoSetup = 1, Native = 2 }
        }
    }

    public class WinReinstallProductParameter : WinCommandParameter
    {
        public string PackageFilePath { get; set; } = "";
        public string InstallPath { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(PackageFilePath);
    }

    public class WinReconfigureProductParameter : WinCommandParameter
    {
        public Guid ProductCode { get; set; }
        public string ProductName { get; set; } = "";
        public string ProductVersion { get; set; } = "";
        public string AppName { get; set; } = "";
        /// <summary>Features to install locally and to remove (msiexec ADDLOCAL= and REMOVE=).</summary>
        public List<string> ADDLOCAL { get; set; } = new();
        public List<string> REMOVE { get; set; } = new();
        public bool AddLocal { get; set; }
        public bool AddSource { get; set; }
        public bool Advertise { get; set; }
        public bool Absent { get; set; }
        public bool Assemble { get; set; }

        public override bool Empty() => ProductCode == Guid.Empty && string.IsNullOrEmpty(ProductName);
    }

    public class WinInstallPatchParameter : WinCommandParameter
    {
        public string HotfixFilePath { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(HotfixFilePath);
    }

    public class WinRunExeParameter : CommandParameter
    {
        public string ExePath { get; set; } = "";
        public string ExeArguments { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(ExePath);
    }

    public class WinCopyFilesParameter : CommandParameter
    {
        public string CopySourcePath { get; set; } = "";
        public string CopyDestinationPath { get; set; } = "";
        public string CopyArguments { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(CopySourcePath) || string.IsNullOrEmpty(CopyDestinationPath);
    }

    public class InstallProductParameter : LinuxCommandParameter
    {
        public string PackageName { get; set; } = "";
        public string PackageVersion { get; set; } = "";
        /// <summary>Answers given to the package manager (debconf name, value).</summary>
        public Dictionary<string, string> PackageParameters { get; set; } = new();
        public List<string> RepositorySourcesList { get; set; } = new();
        public List<string> RepositoryKeyURLsList { get; set; } = new();

        public override bool Empty() => string.IsNullOrEmpty(PackageName);
    }

    public class UninstallProductParameter : LinuxCommandParameter
    {
        public string ProductName { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(ProductName);
    }

    public class ReinstallProductParameter : LinuxCommandParameter
    {
        public string ProductName { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(ProductName);
    }

    public class RunExeParameter : CommandParameter
    {
        public string ExePath { get; set; } = "";
        public string ExeArguments { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(ExePath);
    }

    public class CopyFilesParameter : CommandParameter
    {
        public string CopySourcePath { get; set; } = "";
        public string CopyDestinationPath { get; set; } = "";
        public string CopyArguments { get; set; } = "";
        public string CopyHost { get; set; } = "";
        public string CopyUser { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(CopySourcePath) || string.IsNullOrEmpty(CopyDestinationPath);
    }

    public class SetConfigParameter : CommandParameter
    {
        public string ConfigFilePath { get; set; } = "";
        public string ConfigFileContent { get; set; } = "";
        public string ConfigSchemaFilePath { get; set; } = "";
        public string ConfigSchemaFileContent { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(ConfigFilePath);
    }

    public class RemoveConfigParameter : CommandParameter
    {
        public string ConfigFilePath { get; set; } = "";

        public override bool Empty() => string.IsNullOrEmpty(ConfigFilePath);
    }
}
