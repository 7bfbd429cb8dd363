/*
 * Models network folders and their status for mounting SMB shares on Linux or mapping network
 * drives on Windows. MountedFolder keeps its server address and its mount point in two
 * IndicatingLocation objects. Each of those wraps a LocationIndicator that records a status, a
 * message and the time of each change. Path and MountPath are the only serialized copies of those
 * addresses, and the operations read only the indicator locations. SetLocation is therefore needed
 * after deserializing, and GetLocation before serializing. Mount, unmount and folder operations
 * delegate to BashUtils, NetworkDrive and CommonFunc, then record the outcome in the indicators
 * and in the Mounted and IsMountPoint flags.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Данные по смонтированному ресурсу SMB
    /// </summary>
    public class MountResourceInfo
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// Defaults to the local time at which the object is created.
        /// </summary>
        public DateTime CheckupTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Адрес открываемого ресурса, включая имя сервера
        /// </summary>
        public string SharePath { get; set; } = string.Empty;

        /// <summary>
        /// Подключенный адрес выбранного ресурса, например /srv/smb/share
        /// </summary>
        public string MountPath { get; set; } = string.Empty;

        /// <summary>
        /// Полный сетевой адрес пользовательской папки (смонтированной)
        /// </summary>
        public string MountAddress { get; set; } = string.Empty;

        /// <summary>
        /// Список данных по монтированию для SharePath-папки
        /// </summary>
        public string[] SourcePath { get; set; } = new string[] { };
    }

    /// <summary>
    /// Класс описания индикации папки и её индикатора
    /// </summary>
    public class IndicatingLocation
    {
        public string Location { get; set; } = "";

        /// <summary>
        /// Excluded from JSON, so a deserialized location starts with a fresh indicator in the
        /// nothing state with CheckupTime at DateTime.MinValue.
        /// </summary>
        [JsonIgnore] public LocationIndicator Indicator { get; set; } = new();

        public IndicatingLocation()
        { }

        public IndicatingLocation(string path)
        {
            Location = path;
        }

        /// <summary>
        /// Индикация источника
        /// </summary>
        [JsonIgnore] public LOCATION_INDICATOR Indication => Indicator.Indication;

        /// <summary>
        /// Время проверки индикатора
        /// </summary>
        [JsonIgnore] public DateTime CheckupTime => Indicator.CheckupTime;

        /// <summary>
        /// Индикация источника неопределена
        /// </summary>
        public bool Undefined
        {
            // True while no check result exists: pending, running or never set. Any other
            // indication, such as success, warning or error, gives false.
            get
            {
                return (Indication == LOCATION_INDICATOR.needCheckup) || (Indication == LOCATION_INDICATOR.checkup) || (Indication == LOCATION_INDICATOR.nothing);
            }
        }

        /// <summary>
        /// Without needCheckup only the address changes and the current status stays. With
        /// needCheckup the indicator is reset to nothing first. An address that Empty() does not
        /// report as empty is then marked needCheckup and stamped with the current time, while an
        /// empty one stays nothing with no time.
        /// </summary>
        public void SetLocation(string location, bool needCheckup = false)
        {
            Location = location;
            if (needCheckup)
            {
                IndicatorReset();
                if (!location.Empty()) LocationNeedCheckup("Требуется проверка");
            }
        }

        public void LocationError(string msg)
        {
            Indicator.LocationError(msg);
        }

        public void LocationSuccess(string msg = "")
        {
            Indicator.LocationSuccess(msg);
        }

        public void LocationWarning(string msg)
        {
            Indicator.LocationWarning(msg);
        }

        public void LocationNeedCheckup(string msg)
        {
            Indicator.LocationNeedCheckup(msg);
        }

        public void LocationNothing(string msg)
        {
            Indicator.LocationNothing(msg);
        }

        public void LocationCheckup(string msg)
        {
            Indicator.LocationCheckup(msg);
        }

        /// <summary>
        /// Appends to the message without touching the indication or its time.
        /// </summary>
        public void AddMessage(string msg)
        {
            Indicator.AddMessage(msg);
        }

        public void IndicatorReset(bool timeReset = false)
        {
            Indicator.Reset();
        }

        /// <summary>
        /// Unlike IndicatorReset, this also empties the address.
        /// </summary>
        public void Clear()
        {
            Indicator.Reset();
            Location = "";
        }

        /// <summary>
        /// A null source empties the address and resets the indicator. Otherwise the address,
        /// indication, message and time are copied as values into this object's own indicator, so
        /// the two objects do not share an indicator afterwards.
        /// </summary>
        public void Copy(IndicatingLocation source)
        {
            if (source == null)
            {
                Location = "";
                Indicator.Copy(null);
            }
            else
            {
                Location = source.Location;
                Indicator.Copy(source.Indicator);
            }
        }

        public override string ToString()
        {
            return Location;
        }
    }

    /// <summary>
    /// Класс индикатора местоположения
    /// </summary>
    public class LocationIndicator
    {
        public string Message { get; set; } = "";
        /// <summary>
        /// DateTime.MinValue means no status has been set since creation or the last reset. Every
        /// change through SetLocation stamps DateTime.Now.
        /// </summary>
        public DateTime CheckupTime { get; set; } = DateTime.MinValue;

        public LocationIndicator()
        {
            Indication = LOCATION_INDICATOR.nothing;
        }

        /// <summary>
        /// Индикация источника
        /// </summary>
        public LOCATION_INDICATOR Indication { get; set; }


        /// <summary>
        /// Копирование
        /// </summary>
        /// <param name="source"></param>
        public void Copy(LocationIndicator source)
        {
            if (source == null)
            {
                Indication = LOCATION_INDICATOR.nothing;
                Message = "";
                CheckupTime = DateTime.MinValue;
                return;
            }

            Indication = source.Indication;
            Message = source.Message;
            CheckupTime = source.CheckupTime;
        }

        /// <summary>
        /// Produces text such as "Indication success Message EMPTY CheckupTime 14:05". Only hour
        /// and minute are shown, so a never-set time prints as 00:00.
        /// </summary>
        public string Info()
        {
            return $"Indication {Indication.ToString()} Message {(Message.Empty() ? "EMPTY" : Message)} CheckupTime {CheckupTime.ToString("HH:mm")}";
        }

        /// <summary>
        /// Сброс индикатора
        /// </summary>
        public void Reset()
        {
            Indication = LOCATION_INDICATOR.nothing;
            Message = "";
            CheckupTime = DateTime.MinValue;
        }

        /// <summary>
        /// Установка индикаторов
        /// </summary>
        /// <param name="indication"></param>
        /// <param name="msg"></param>
        public void SetLocation(LOCATION_INDICATOR indication, string msg)
        {
            // Every status setter below goes through here, so each change replaces the whole
            // message and restamps the time.
            Indication = indication;
            Message = msg;
            CheckupTime = DateTime.Now;
        }

        /// <summary>
        /// Местоположение неудачно
        /// </summary>
        /// <param name="msg">Сообщение</param>
        public void LocationError(string msg)
        {
            SetLocation(LOCATION_INDICATOR.error, msg);
        }

        /// <summary>
        /// Локация неопределена
        /// </summary>
        /// <param name="msg"></param>
        public void LocationCheckup(string msg)
        {
            SetLocation(LOCATION_INDICATOR.checkup, msg);
        }

        /// <summary>
        /// Локация под подозрением
        /// </summary>
        /// <param name="msg"></param>
        public void LocationNeedCheckup(string msg)
        {
            SetLocation(LOCATION_INDICATOR.needCheckup, msg);
        }

        /// <summary>
        /// Локация пустая
        /// </summary>
        /// <param name="msg"></param>
        public void LocationNothing(string msg)
        {
            SetLocation(LOCATION_INDICATOR.nothing, msg);
        }

        public void LocationSuccess(string msg)
        {
            SetLocation(LOCATION_INDICATOR.success, msg);
        }

        public void LocationWarning(string msg)
        {
            SetLocation(LOCATION_INDICATOR.warning, msg);
        }

        public void AddMessage(string msg)
        {
            // The newline is added even when Message is empty. Adding "a" to an empty message
            // therefore gives "\na". Indication and CheckupTime stay unchanged.
            Message = $"{Message}\n{msg}";
        }
    }

    /// <summary>
    /// Класс хранения данных по смонтированной папке через SMB
    /// </summary>
    public class MountedFolder
    {
        /// <summary>
        /// Remembers Off/On so that each acts only on a real change of state. It is not serialized.
        /// </summary>
        [JsonIgnore] bool off;
        /// <summary>
        /// Working copies of Path and MountPath together with their status. Every operation below
        /// reads the address from these, not from the serialized strings.
        /// </summary>
        [JsonIgnore] public IndicatingLocation iPath = new();
        [JsonIgnore] public IndicatingLocation iMountPath = new();

        /// <summary>
        /// Адрес папки на SMB-сервере
        /// </summary>
        public string Path { get; set; } = "";

        /// <summary>
        /// Точка монтирования папки
        /// </summary>
        public string MountPath { get; set; } = "";

        /// <summary>
        /// Пользователь для монтирования папки
        /// </summary>
        public string MountUser { get; set; } = "";

        /// <summary>
        /// Зашифрованный пароль для монтирования папки
        /// </summary>
        public string MountEncryptedPassword { get; set; } = "";

        /// <summary>
        /// Незашифрованный пароль
        /// </summary>
        [JsonIgnore] public string MountPassword { get; set; } = "";

        /// <summary>
        /// Дополнительная информация
        /// </summary>
        public string Info { get; set; } = "";

        [JsonConstructor]
        public MountedFolder()
        { }

        /// <summary>
        /// Отключить управление
        /// </summary>
        public void Off()
        {
            // Repeated Off calls do nothing. The first one resets both indicators to nothing.
            if (!off)
            {
                off = true;
                LocationReset();
            }
        }

        /// <summary>
        /// Восстановить управление
        /// </summary>
        public void On()
        {
            // Only iPath is marked needCheckup. iMountPath stays in the reset state left by Off.
            if (off)
            {
                off = false;
                iPath.LocationNeedCheckup("Требуется проверка");
            }
        }

        /// <summary>
        /// Если не смонтирована
        /// </summary>
        public void NoMounted()
        {
            // Forgets the mount point, its indicator and both passwords. Path, iPath and MountUser
            // are kept.
            IsMountPoint = false;
            Mounted = false;
            MountPath = "";
            iMountPath.Clear();
            MountPassword = string.Empty;
            MountEncryptedPassword = string.Empty;
        }

        /// <summary>
        /// Сбросить учетные данные
        /// </summary>
        public void ResetCredential()
        {
            // The mapped flag is always cleared. The user and passwords are cleared only when
            // UseNetworkCredential holds, which requires Windows, a server address, a user and a
            // password, so on Linux the credentials are never cleared here.
            NetworkDriveMapped = false;

            if (UseNetworkCredential)
            {
                MountUser = string.Empty;
                MountPassword = string.Empty;
                MountEncryptedPassword = string.Empty;
            }
        }

        /// <summary>
        /// Монтирована
        /// </summary>
        public bool Mounted { get; set; }

        /// <summary>
        /// Признак точки монтирования
        /// </summary>
        [JsonIgnore] public bool IsMountPoint { get; set; }

        /// <summary>
        /// Есть данные для монтирования
        /// </summary>
        [JsonIgnore] public bool HasMountData => !iMountPath.Location.Empty() && !MountUser.Empty() && (!MountEncryptedPassword.Empty() || !MountPassword.Empty());

        /// <summary>
        /// Сброс индикаторов
        /// </summary>
        public void LocationReset()
        {
            iPath.IndicatorReset();
            iMountPath.IndicatorReset();
        }

        /// <summary>
        /// Получить адрес
        /// </summary>
        public void GetLocation()
        {
            Path = iPath.Location;
            MountPath = iMountPath.Location;
        }

        /// <summary>
        /// Установить адрес
        /// </summary>
        public void SetLocation()
        {
            // For a mount point, forward slashes become backslashes, so //srv/share becomes
            // \\srv\share. needCheckup is not passed, so both indicators keep their status.
            iPath.SetLocation(IsMountPoint ? Path.Replace("/", @"\") : Path);
            iMountPath.SetLocation(MountPath);
        }

        /// <summary>
        /// A null source empties or clears every field listed below and resets both indicators.
        /// Info and the Off/On state are not touched in either branch.
        /// </summary>
        public void CopyFrom(MountedFolder? source)
        {
            if (source == null)
            {
                Path = string.Empty;
                MountPath = string.Empty;
                iPath.Copy(null);
                iMountPath.Copy(null);
                MountUser = "";
                MountEncryptedPassword = "";
                MountPassword = "";
                NetworkDriveMapped = false;
                IsMountPoint = false;
                Mounted = false;
            }
            else
            {
                Path = source.Path;
                MountPath = source.MountPath;
                iPath.Copy(source.iPath);
                iMountPath.Copy(source.iMountPath);
                MountUser = source.MountUser;
                MountEncryptedPassword = source.MountEncryptedPassword;
                MountPassword = source.MountPassword;
                NetworkDriveMapped = source.NetworkDriveMapped;
                IsMountPoint = source.IsMountPoint;
                Mounted = source.Mounted;
            }
        }

        public override bool Equals(object? source)
        {
            if (source == null) return false;

            // Equality rests only on the two working addresses, compared with LikeAs. Credentials,
            // flags and the serialized Path/MountPath play no part.
            return iPath.Location.LikeAs(((MountedFolder)source).iPath.Location) && iMountPath.Location.LikeAs(((MountedFolder)source).iMountPath.Location);
        }

        /// <summary>
        /// Получить список директорий
        /// </summary>
        /// <param name="requestSource"></param>
        /// <returns></returns>
        public async Task<(IEnumerable<string>?, string)> SmbclientGetDirs(string requestSource)
        {
            // Needs the plain MountPassword. A folder holding only the encrypted password gets the
            // not-set message until MountShare(requestSource) has decrypted it.
            if (MountUser.Empty() || MountPassword.Empty()) return (null, "Данные для подключения не заданы");

            return await BashUtils.SmbclientGetDirs(iPath.Location, requestSource, MountUser, MountPassword);
        }

        /// <summary>
        /// Проверка точки монтирования
        /// </summary>
        /// <param name="requestSource"></param>
        /// <param name="ct"></param>
        /// <param name="smbclientEnabled"></param>
        /// <returns>Статус монтирования (0 - успех), есть USER, сообщение об ошибке</returns>
        public async Task<(bool, int, string)> CheckupMountPointEnabled(string requestSource, CancellationToken ct, bool? smbclientEnabled = null)
        {
            // When the caller passes no value, the presence of smbclient is checked here. Passing
            // a known value avoids repeating that check for each folder.
            if (smbclientEnabled == null) smbclientEnabled = await BashUtils.CheckupSoft("smbclient");

            // Only a user with a domain part, as found by DomainUsername in the trimmed MountUser,
            // together with smbclient, leads to a credential check against the server address.
            // Otherwise only the local mount point is checked, and that check can be cancelled
            // through ct.
            if ((bool)smbclientEnabled && !new DomainUsername(MountUser.TrimUndue()).Domain.Empty())
            {
                return await BashUtils.CheckupMountPointEnabled(iPath.Location, requestSource, MountUser, MountPassword);
            }

            return await BashUtils.CheckupMountPointEnabled(iMountPath.Location, requestSource, ct);
        }

        /// <summary>
        /// Смонтировать папку
        /// </summary>
        /// <param name="requestSource"></param>
        /// <returns></returns>
        public async Task<(bool, string)> MountShare(string requestSource)
        {
            // Needs both a user and an encrypted password. The decrypted value is kept in
            // MountPassword for later calls such as SmbclientGetDirs and network drive mapping,
            // and then the overload below performs the mount.
            CommonData.ConsoleInfo($"MountShare {iMountPath.Location}. Запрос на монтирование от {requestSource}", Microsoft.Extensions.Logging.LogLevel.Information);
            if (!MountUser.Empty() && !MountEncryptedPassword.Empty())
            {
                var decrypt = Crypt.SimpleCrypt.Decrypt(MountEncryptedPassword, "MountShare " + requestSource);
                if (decrypt.Item1)
                {
                    MountPassword = decrypt.Item2;
                    return await MountShare(requestSource, MountUser, MountPassword);
                }
                else return (false, "Ошибка декодирования пароля");
            }
            else return (false, "Недостаточно данных для подключения");
        }

        /// <summary>
        /// отмонтировать
        /// </summary>
        /// <param name="useMountPath"></param>
        /// <param name="requestSource"></param>
        /// <param name="delMountPoint"></param>
        /// <returns></returns>
        public async Task<(bool?, string)> UmountShare(bool useMountPath, string requestSource, bool delMountPoint = false)
        {
            // useMountPath picks which address to unmount and, if requested, to delete.
            var path = useMountPath ? iMountPath.Location : iPath.Location;

            (bool, string) result = await BashUtils.UmountShare(path, requestSource);

            // The first result is stored as IsMountPoint, so false here means the path is no
            // longer a mount point. Only then is Mounted cleared and, with delMountPoint, the
            // folder removed.
            IsMountPoint = result.Item1;

            if (!IsMountPoint)
            {
                Mounted = false;
                if (delMountPoint) await BashUtils.RemoveFolder(path);
            }

            return (IsMountPoint, result.Item2);
        }

        /// <summary>
        /// Ожидать монтирования точки монтирования
        /// </summary>
        /// <param name="useMountPath"></param>
        /// <param name="requestSource"></param>
        /// <returns></returns>
        public async Task<(bool?, string, string)> WaitMountPoint(bool useMountPath, string requestSource)
        {
            // useMountPath selects which address must be non-empty, and whether iPath may be
            // filled from the result. The wait itself is always on iMountPath.Location.
            if ((useMountPath ? iMountPath.Location : iPath.Location).Empty())
            {
                IsMountPoint = false;
                return (null, string.Empty, "Не задан адрес точки монтирования");
            }

            (bool?, string, string) result = await BashUtils.WaitMountPoint(iMountPath.Location, requestSource);
            if (result.Item1 == true)
            {
                // When the wait succeeds and no server address is known, the second result value
                // becomes iPath's address, marked needCheckup.
                if (useMountPath && iPath.Location.Empty()) iPath.SetLocation(result.Item2, true);
            }

            // A null first result counts as not a mount point.
            IsMountPoint = result.Item1 ?? false;

            return result;
        }

        /// <summary>
        /// Смонтировать папку
        /// </summary>
        /// <param name="requestSource"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public async Task<(bool, string)> MountShare(string requestSource, string username, string password)
        {
            Console.WriteLine("MOUNTSHARE!!!! << " + requestSource);
            // Clearing the server status first makes the outcome below the only status it carries.
            iPath.IndicatorReset(false);
            (bool, string) result = await BashUtils.MountShare(iMountPath.Location, iPath.Location, username, password, requestSource);
            if (result.Item1)
            {
                iPath.LocationSuccess();
                IsMountPoint = true;
                Mounted = true;

                // On success only the serialized Path is refreshed from iPath; MountPath is left
                // as it was.
                Path = iPath.Location;
            }
            else
            {
                iPath.LocationError(result.Item2);
                IsMountPoint = false;
                Mounted = false;
            }

            return result;
        }

        /// <summary>
        /// Создать папку
        /// </summary>
        /// <param name="useMountPath"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        public async Task<(bool, string)> CreateFolder(bool useMountPath, ILogger logger)
        {
            string location = useMountPath ? iMountPath.Location : iPath.Location;
            bool success = false;
            string message = "";

            // On Linux BashUtils creates the folder. Elsewhere the path is split into parts and
            // combined back, and success means a non-empty path was returned.
            if (OperatingSystem.IsLinux())
            {
                (bool result, string? folderMessage) = await BashUtils.CreateFolder(location, logger);
                success = result;
                message = folderMessage ?? "";
            }
            else
            {
                (string path, message) = await CommonFunc.CreateCombinePath(CommonFunc.DismemberPath(location));

                if (!path.Empty()) success = true;
            }

            // Success marks both indicators, whichever address was used. A failure marks only the
            // indicator of the address that was tried.
            if (success)
            {
                iPath.LocationSuccess();
                iMountPath.LocationSuccess();
            }
            else if (useMountPath) iMountPath.LocationError(message);
            else iPath.LocationError(message);

            return (success, message);
        }

        /// <summary>
        /// Использовать сетевой пользователя (windows)
        /// </summary>
        [JsonIgnore]
        public bool UseNetworkCredential => OperatingSystem.IsWindows() && iPath.Location.NoEmpty() && MountUser.NoEmpty() && (MountPassword.NoEmpty() || MountEncryptedPassword.NoEmpty());

        /// <summary>
        /// Подключен сетевой диск
        /// </summary>
        [JsonIgnore]
        public bool NetworkDriveMapped { get; private set; }

        /// <summary>
        /// The password shows as ****** unless it is empty, in which case EMPTY appears.
        /// </summary>
        public string NetworkCredentialsInfo() => $" user {MountUser} password {(MountPassword.Empty() ? "EMPTY" : "******")}";
        /// <summary>
        /// Runs synchronously with the plain MountPassword. The public overload runs it through
        /// CommonFunc.RunAsync with a timeout.
        /// </summary>
        private int MapNetworkDrive()
        {
            return NetworkDrive.MapNetworkDrive(iPath.Location, MountUser, MountPassword, 4);
        }
        private int CloseNetworkDrive()
        {
            return NetworkDrive.CloseConnection(iPath.Location);
        }
        /// <summary>
        /// Returns 0 without mapping when not on Windows, or when neither UseNetworkCredential nor
        /// force holds.
        /// </summary>
        public async Task<int> MapNetworkDrive(string source, int timeOutSec = 10, bool force = false)
        {
            if (OperatingSystem.IsWindows() && (UseNetworkCredential || force))
            {
                // isMapped is true when a mapping must be done: the drive is not yet marked
                // mapped, or force is set.
                bool isMapped = !NetworkDriveMapped || force;
                if (isMapped)
                {
                    var ret = await CommonFunc.RunAsync(timeOutSec, MapNetworkDrive);

                    CommonData.LogInfo($"NETWORK DRIVE MAP [{iPath.Location}] {NetworkCredentialsInfo()} result {ret.Item2} {ret.Item3}");
                    // The flag is set only for a zero result while credentials are in use, so a
                    // forced map without credentials leaves it false. A null result code is
                    // returned as -1.
                    NetworkDriveMapped = ret.Item2 == 0 && UseNetworkCredential;

                    return ret.Item2 ?? -1;
                }
                else
                    CommonData.ConsoleInfo($"NETWORK DRIVE MAP {iPath.Location} MAPPED => MAP не требуется! << " + source);
            }

            return 0;
        }
        /// <summary>
        /// Returns 0 when not on Windows. Closes only a drive marked mapped, or any drive when
        /// forced.
        /// </summary>
        public async Task<int> CloseNetworkDrive(string source, int timeOuntSec, bool force = false)
        {
            if (OperatingSystem.IsWindows())
            {
                if (NetworkDriveMapped || force)
                {
                    var ret = await CommonFunc.RunAsync(timeOuntSec, CloseNetworkDrive);

                    // Cleared whatever the close returned, so a failed close is not retried unless
                    // forced.
                    NetworkDriveMapped = false;
                    CommonData.ConsoleInfo($"NETWORK DRIVE DEMAP [{iPath.Location}] result {ret.Item2}");

                    return ret.Item2 ?? -1;
                }
                else
                    CommonData.ConsoleInfo($"NETWORK DRIVE DEMAP {iPath.Location} NOT MAPPED => DEMAP не требуется! << {source}");
            }
            return 0;
        }
    }
}
