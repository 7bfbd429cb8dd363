/*
 * Settings for a file repository whose storage folder may be a local path, a mapped network drive
 * or a mount point, stored as JSON parameters. GetEnabled decides availability under enbSemaphore
 * and caches the answer in Enabled and CheckupTime, and GetWriteEnabled builds on it. Parse takes
 * only StorageFolder and Data_Type from a temporary deserialized instance, restores the mount
 * password and marks mount data as mounted, while GetParameters serializes the current instance
 * back. The path properties pick the share or the mount location by operating system and mount
 * state.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Data;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.RepoSettings;

public class ConsoleFileRepositorySettings : RepositorySettings
{
    /// <summary>
    /// Backing field for Use, so that the setter can tell whether the value really changed.
    /// </summary>
    [JsonIgnore]
    private bool use = true;
    [JsonIgnore]
    public override REPO_TYPE Repotype { get; } = REPO_TYPE.CONSOLE_API;
    public string Data_Type { get; set; } = string.Empty;
    public MountedFolder StorageFolder { get; set; } = new MountedFolder();

    /// <summary>
    /// Skips the check and returns true while Enabled is true, force is false and fewer than
    /// CheckupEnabledMinInterval minutes have passed since CheckupTime; for example, with an
    /// interval of 5 and a last check 3 minutes ago it returns true without touching the folder.
    /// </summary>
    public override async Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default)
    {

        // The wait does not take ct, so only the checks inside can be cancelled, not waiting for
        // the semaphore.
        await enbSemaphore.WaitAsync();
        // Snapshots are written back in the finally block, so the stored values stay unchanged on
        // the cached path or when neither branch runs, such as a non-mount folder with a blank
        // path.
        var enbl = Enabled;
        var checkupTime = CheckupTime;

        try
        {
            if ((Enabled ?? false) && !force)
            {
                var now = DateTime.Now;
                TimeSpan ts = now.Subtract(CheckupTime);
                if (ts.TotalMinutes < CheckupEnabledMinInterval)
                {
                    return true;
                }
            }

            checkupTime = DateTime.Now;
            if (StorageFolder.IsMountPoint)
            {
                CommonData.LogInfo($"Файловый репо {Name} проверка доступа (является точкой монтирования) << {requestSource}");
                // The result can be null, meaning availability is unknown; only an explicit false
                // logs the warning.
                var mntResult = await StorageFolder.CheckupMountPointEnabled($"ConsoleFileRepo({Name})Settings.GetEnabled << {requestSource}", ct, CommonData.SoftEnabled("smbclient", false));
                enbl = mntResult.Item1;
                if (enbl != null && !enbl.Value)
                {
                    CommonData.LogWarning($"Файловый репо {Name} {StorageFolder.iPath.Location} НЕДОСТУПЕН!!!! Является точкой монтирования!!!! << {requestSource}");
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(StorageFolderPath))
                {
                    CommonData.LogInfo($"Файловый репо {Name} проверка доступа << {requestSource} {(UseNeworkCredentials ? (NetworkDriveMapped ? "NETWORK DRIVE IS MAPPED" : "NETWORK DRIVE IS NOT MAPPED") + NetworkCredentialsInfo() : "")}");
                    // The drive is mapped first so that the PathEnabled probe below sees the
                    // network location.
                    _ = await StorageFolder.MapNetworkDrive($"GetEnabled {Name} << {requestSource}");
                    enbl = (await CommonFunc.PathEnabled(StorageFolderPath, ct)).Enabled;
                    if (!enbl.Value)
                    {
                        CommonData.LogWarning($"Файловый репо {Name} {StorageFolderPath} НЕДОСТУПЕН!!!! НЕДОСТУПЕН!!!! << {requestSource} {(UseNeworkCredentials ? NetworkCredentialsInfo() : "")}");
                    }
                }
            }
        }
        finally
        {
            // Runs on every exit, including the cached return, cancellation and exceptions.
            // CheckupTime is refreshed only when a check was started, so a cached return keeps the interval running.
            Enabled = enbl;
            CheckupTime = checkupTime;

            _ = enbSemaphore.Release();
        }
        return Enabled;
    }
    /// <summary>
    /// WriteEnabled is reset to false first, so a repository that is unavailable or of unknown
    /// availability reports no write access; the folder write test runs only after GetEnabled
    /// returns true.
    /// </summary>
    public override async Task<bool> GetWriteEnabled()
    {
        WriteEnabled = false;
        var enb = await GetEnabled("GetWriteEnabled");
        if (enb ?? false)
        {
            Console.WriteLine($"ConsoleFileRepoSettings.GetWriteEnabled: Enabled = true => Get FolderWriteEnabled");
            WriteEnabled = CommonFunc.FolderWriteEnabled(StorageFolderPath);
        }
        Console.WriteLine($"ConsoleFileRepoSettings.GetWriteEnabled: return {WriteEnabled}");
        return WriteEnabled;
    }
    [JsonIgnore]
    public override bool IsMounted => StorageFolder.IsMountPoint;

    public async Task<(bool?, string)> UmountAuto()
    {
        return await StorageFolder.UmountShare(true, requestSource: "UmountAuto");
    }

    /// <summary>
    /// Assigning the value it already has does nothing, so StorageFolder.On or Off runs only on a
    /// real change.
    /// </summary>
    [JsonIgnore]
    public override bool Use
    {
        get { return use; }
        set
        {
            if (use != value)
            {
                use = value;
                if (use)
                {
                    StorageFolder.On();
                }
                else
                {
                    StorageFolder.Off();
                }
            }
        }
    }
    [JsonIgnore]
    public string ShareLocation => StorageFolder.iPath.Location;

    /// <summary>
    /// On non-Windows systems the mount location is used only when the folder is Mounted and that
    /// location is non-empty; otherwise it falls back to the share path.
    /// </summary>
    [JsonIgnore]
    public string Path
    {
        get
        {
            if (OperatingSystem.IsWindows())
            {
                return StorageFolder.iPath.Location;
            }
            else
            {
                return StorageFolder.Mounted && !StorageFolder.iMountPath.Location.Empty() ? StorageFolder.iMountPath.Location : StorageFolder.iPath.Location;
            }
        }
    }
    /// <summary>
    /// Unlike Path, this selects the mount location by IsMountPoint and does not check that it is
    /// non-empty.
    /// </summary>
    [JsonIgnore]
    public string StorageFolderPath
    {
        get
        {
            return
                OperatingSystem.IsWindows() ?
                   StorageFolder.iPath.Location :
                   StorageFolder.IsMountPoint ?
                   StorageFolder.iMountPath.Location :
                   StorageFolder.iPath.Location;
        }
    }
    [JsonIgnore]
    public string MountLocation => StorageFolder.iMountPath.Location;

    [JsonIgnore]
    public bool UseNeworkCredentials => StorageFolder.UseNetworkCredential;
    [JsonIgnore]
    public bool NetworkDriveMapped => StorageFolder.NetworkDriveMapped;
    public string NetworkCredentialsInfo()
    {
        return StorageFolder.NetworkCredentialsInfo();
    }

    /// <summary>
    /// Parameterless constructor used by JsonSerializer in Parse and GetParameters; it sets id 0
    /// and the default name.
    /// </summary>
    [JsonConstructor]
    public ConsoleFileRepositorySettings() : base(0, "Файловый репозиторий ЦОК", true, true) { }
    public ConsoleFileRepositorySettings(ILoggerFactory? loggerFactory, string defaultPath = "", bool unixdata = true) : base(0, "Файловый репозиторий ЦОК", unixdata, true, loggerFactory)
    {
        StorageFolder.iPath.Location = defaultPath;
    }
    /// <summary>
    /// Parameters is stored only when Parse succeeds, so invalid JSON leaves it at its base value.
    /// </summary>
    public ConsoleFileRepositorySettings(ILoggerFactory? loggerFactory, int id, string name, bool unixdata, string parameters, bool use) : base(id, name, unixdata, use, loggerFactory)
    {
        if (Parse(_logger, parameters))
        {
            Parameters = parameters;
        }
    }
    /// <summary>
    /// With a null source only the base copy runs; otherwise the logger is shared and the fields
    /// are copied.
    /// </summary>
    public ConsoleFileRepositorySettings(ConsoleFileRepositorySettings source) : base(source, true)
    {
        if (source != null)
        {
            _logger = source._logger;
            CopyFrom(source);
        }
    }

    /// <summary>
    /// Equality depends only on Data_Type, compared case-insensitively, and StorageFolder; Id, Name
    /// and Use are ignored.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (obj != null)
        {
            ConsoleFileRepositorySettings? ls = obj as ConsoleFileRepositorySettings;
            if (ls != null)
            {
                return ls != null &&
                   ls.Data_Type.Equals(Data_Type, StringComparison.InvariantCultureIgnoreCase) &&
                   ls.StorageFolder.Equals(StorageFolder);
            }
        }
        return false;
    }

    public async Task<(bool, string)> MountShare(string requestSource)
    {
        return await StorageFolder.MountShare($"ConsoleFileRepoSettings.MountShare << {requestSource}");
    }

    /// <summary>
    /// Use goes through its setter, so StorageFolder is switched On or Off before its contents are
    /// replaced by the source folder's.
    /// </summary>
    public void CopyFrom(ConsoleFileRepositorySettings source)
    {
        Id = source.Id;
        Name = source.Name;
        Use = source.Use;
        Data_Type = source.Data_Type;
        StorageFolder.CopyFrom(source.StorageFolder);
    }
    public override string GetParameters()
    {
        // Brings the folder's location data up to date before it is serialized.
        StorageFolder.GetLocation();
        string result = JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
        try
        {
            // The deserialized copy is not used afterwards and any exception is swallowed; the
            // returned string comes from a new serialization below.
            ConsoleFileRepositorySettings check = JsonSerializer.Deserialize<ConsoleFileRepositorySettings>(result, CommonSerializeOptions.Get()) ?? new ConsoleFileRepositorySettings();
            check.Unixdata = Unixdata;
        }
        catch (Exception ex)
        {
            string emsg = ex.Message;
        }
        return JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
    }
    /// <summary>
    /// Returns false on an empty string or when deserialization throws; the error is logged only if
    /// logger is not null. Id, Name and Use are not taken from the parsed JSON.
    /// </summary>
    public override bool Parse(ILogger logger, string parameters)
    {
        if (!string.IsNullOrEmpty(parameters))
        {
            try
            {
                ConsoleFileRepositorySettings? storage = JsonSerializer.Deserialize<ConsoleFileRepositorySettings>(parameters, CommonSerializeOptions.Get()) ?? new ConsoleFileRepositorySettings();
                if (storage != null)
                {
                    // The temporary instance gets this instance's Unixdata before SetLocation runs
                    // on its folder.
                    storage.Unixdata = Unixdata;
                    storage.StorageFolder.SetLocation();
                    storage.SetLogger(logger);
                    StorageFolder.CopyFrom(storage.StorageFolder);
                    // Decryption is tried only when the path, the mount user and the encrypted
                    // password are all non-empty; if it fails, MountPassword keeps the value
                    // copied from the parsed folder.
                    if (StorageFolder.iPath.Location.NoEmpty()
                        && StorageFolder.MountUser.NoEmpty()
                        && StorageFolder.MountEncryptedPassword.NoEmpty())
                    {
                        var decrypt = Common.Crypt.SimpleCrypt.Decrypt(StorageFolder.MountEncryptedPassword, $"ConsoleFileRepoSettings.Parse");
                        if (decrypt.decryptedFlag)
                        {
                            StorageFolder.MountPassword = decrypt.value;
                        }
                        else
                        {
                            CommonData.LogError($"Ошибка декодирования пароля репозитория {Name}");
                        }
                    }
                    // A folder that carries mount data is flagged as Mounted right after parsing,
                    // which makes Path prefer the mount location.
                    if (StorageFolder.HasMountData && !StorageFolder.Mounted)
                    {
                        StorageFolder.Mounted = true;
                    }
                    Data_Type = storage.Data_Type;
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    CommonData.LogError(logger, $"Ошибка парсинга параметров ConsoleFileRepository: {parameters}:\n{ex.Message}");
                }
            }
        }
        return false;
    }
}
