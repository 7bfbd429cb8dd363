/*
 * Declares the enumerations shared across the program: task, command and run states, result
 * indicators, note levels, package and storage item kinds, installers, OS families, sort orders,
 * certificate and download sources, and console command types. Many enums contain alias members
 * that reuse an existing member's value, so two names stand for the same number. Enum.Parse
 * accepts either name, but converting such a value back to a name may return either one, and .NET
 * does not define which. Several enums set explicit numbers out of declaration order, so any value
 * stored or sent as a number depends on those numbers staying the same.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Numbers are explicit and not in declaration order: Saved is -1, Sent 0, Delayed 1, Running
    /// 2, and Empty is 100. Sorting by value therefore does not follow this listing, and
    /// default(TaskState) is Sent, not Empty. Most numbers match TaskCommandState, so a cast keeps
    /// the meaning, e.g. Running (2) becomes TaskCommandState.Started. Desktop is a new value of
    /// 20, not an alias.
    /// </summary>
    public enum TaskState
    {
        Empty = 100,
        Saved = -1,
        Delayed = 1,
        Sent = 0,
        Running = 2,
        Sheduled = 3,
        Completed = 5,
        Shady = 7,
        Hopeless = 10,
        // Names the GARVANEX console (040) uses from other versions.
        Unknown = Empty, Nothing = Empty, cmdstFinalState = Completed, Unblocked = Shady, Planned = Sheduled, NoCommandConnection = Delayed, Desktop = 20,
    }

    /// <summary>
    /// No numbers are given, so the members run from 0 to 7 in declaration order, and nothing (0)
    /// is the default.
    /// </summary>
    public enum LOCATION_INDICATOR
    {
        /// <summary>
        /// Индикатор не задан
        /// </summary>
        nothing,

        /// <summary>
        /// Результат: новый формат
        /// </summary>
        newLocation,

        /// <summary>
        /// Результат: не найдена аналогичная запись о задаче
        /// </summary>
        notFound,

        /// <summary>
        /// Результат: аналогичная запись о задаче успешно обновлена
        /// </summary>
        success,

        /// <summary>
        /// Результат: аналогичная запись о задаче обновлена с оговорками
        /// </summary>
        warning,

        /// <summary>
        /// Результат: по аналогичной записи о задаче произошли ошибки
        /// </summary>
        error,

        /// <summary>
        /// Нужна проверка обновления
        /// </summary>
        needCheckup,

        /// <summary>
        /// Результат: проверка произведена
        /// </summary>
        checkup
    }

    /// <summary>
    /// Values run from 0 to 3 in order, and info (0) is the default.
    /// </summary>
    public enum NOTE_TYPE
    {
        /// <summary>
        /// Информация
        /// </summary>
        info,

        /// <summary>
        /// Предупреждение
        /// </summary>
        warning,

        /// <summary>
        /// Ошибка
        /// </summary>
        error,

        /// <summary>
        /// Успех
        /// </summary>
        success
    }

    /// <summary>
    /// Implicit numbering gives undefined 0 through CONSOLESFILE 8. Reordering any member before
    /// CONSOLESFILE changes the stored numbers of the members after it.
    /// </summary>
    public enum PackageFileType
    {
        undefined,
        deb,
        rpm,
        altrpm,
        msi,
        another,
        script,
        Zip,
        // Names the GARVANEX console (040) uses from other versions.
        CONSOLESFILE,
        /// <summary>
        /// Deb and Rpm alias the lowercase members, so "deb" and "Deb" both parse to 1 with
        /// case-sensitive Enum.Parse. Binary equals another (5).
        /// </summary>
        Deb = deb,
        Rpm = rpm,
        Binary = another,
    }

    public enum WAIT_SUBJECT
    {
        Info,
        NetInfo,
        VideoInfo,
        ProductsInfo,
        CommandResponse,
        Log,
        /// <summary>
        /// HOST_GET_PRODUCTLIST is 6 and has no alias. The HOST_* names below reuse 0 to 3, so a
        /// value equal to HOST_SOFT_INFO is also equal to ProductsInfo.
        /// </summary>
        HOST_GET_PRODUCTLIST,
        // Names of the waits for host data requested from an agent.
        HOST_SYS_INFO = Info,
        HOST_NET_INFO = NetInfo,
        HOST_VIDEO_INFO = VideoInfo,
        HOST_SOFT_INFO = ProductsInfo
    }

    /// <summary>
    /// Unknown is -1, so the default value and any uninitialised field is WinInstaller (0), not
    /// Unknown. None aliases Unknown and carries the same Description.
    /// </summary>
    public enum Installers
    {
        [Description("Неизвестный инсталлятор")]
        Unknown = -1,

        [Description("Windows Installer")]
        WinInstaller,

        [Description("Inno Setup")]
        Inno,

        [Description("Nullsoft Scriptable Install System")]
        NSIS,

        [Description("Неизвестный инсталлятор")]
        None = Unknown
    }

    /// <summary>
    /// Values run from 0 to 5 in order, and unknown (0) is the default.
    /// </summary>
    public enum OSSubset
    {
        unknown,
        debian,
        fedora,
        altlinux,
        windows,
        other
    }

    /// <summary>
    /// Порядок сортировки задач.
    /// </summary>
    public enum TaskSort
    {
        /// <summary>
        /// Numbers are explicit, so they stay fixed if the members are reordered. Empty (0) is the
        /// default.
        /// </summary>
        Empty = 0,
        DateDown = 1,
        DateUp = 2,
        NameDown = 3,
        NameUp = 4
    }

    public enum CERTIFICATE_SOURCE
    {
        /// <summary>
        /// none (0) is the default value.
        /// </summary>
        none = 0,
        create = 1,
        store = 2,
        file = 3
    }

    /// <summary>
    /// Base members are numbered 0 to 15. The members 16 to 19 and 20 to 26 are new values placed
    /// among the aliases, so the numbers 0 to 26 are all used once by a primary member.
    /// </summary>
    public enum StorageItemType
    {
        [Description("Дистрибутив")]
        MSI = 0,
        [Description("Обновление")]
        MSP = 1,
        [Description("Скрипт PowerShell")]
        PS1 = 2,
        [Description("Скрипт VB")]
        VBS = 3,
        [Description("Скрипт Bash")]
        SH = 4,
        [Description("Выполняемый файл")]
        EXE = 5,
        [Description("Сценарий установки")]
        SCN = 6,
        [Description("Трансформ установки")]
        MST = 7,
        [Description("Файл реестра Windows")]
        REG = 8,
        [Description("Пустой элемент")]
        EMPTY = 9,
        [Description("Скрипт CMD")]
        CMD = 10,
        [Description("Скрипт BAT")]
        BAT = 11,
        [Description("Служба")]
        SERVICE = 12,
        [Description("Другой файл")]
        OTHER = 13,
        [Description("Папка")]
        Folder = 14,
        [Description("Файл")]
        FileOnly = 15,
        /// <summary>
        /// From here the aliases reuse base numbers and repeat the Description of the member they
        /// alias, so a description looked up by value gives the same text. patch and Patch, and
        /// script and Script, differ only by case and share a value.
        /// </summary>
        [Description("Дистрибутив")]
        Product = MSI,
        [Description("Обновление")]
        Msp = MSP,
        [Description("Обновление")]
        patch = MSP,
        [Description("Скрипт PowerShell")]
        Script = PS1,
        [Description("Скрипт PowerShell")]
        script = PS1,
        [Description("Выполняемый файл")]
        Executible = EXE,
        [Description("Скрипт VB FlexNet")]
        FlexNetSManuToolVBS = 16,
        [Description("Скрипт VBA FlexNet")]
        FlexNetSManuToolVBA = 17,
        [Description("Скрипт VB обновления")]
        UpdatePackagerVBS = 18,
        [Description("Скрипт VBA обновления")]
        UpdatePackagerVBA = 19,
        /// <summary>
        /// These aliases carry no Description attribute of their own.
        /// </summary>
        MsiPackage = MSI, MspPackage = MSP, Executable = EXE, PsScript = PS1, CmdScript = CMD, BatScript = BAT,
        VbsScript = VBS, LinuxShell = SH, BASH = SH, Registration = REG, Reg = REG, Other = OTHER, Patch = MSP,
        Distribution = 20, Distribution_Windows_x64 = 21,
        License_Credentials = 22, License_Exchange = 23, License_Raw_CRT = 24, License_WMDM = 25, License_WMReg = 26
    }

    /// <summary>
    /// Sending is 0, so default(TaskCommandState) is Sending, not Empty. Empty has an empty
    /// Description. Processed (8) and Cancelled (9) have no counterpart in TaskState, and Faulted
    /// (4) and CompletedWithWarning (6) have none there either. Casting Faulted to TaskState
    /// therefore gives 4, which has no name.
    /// </summary>
    public enum TaskCommandState
    {
        [Description("")]
        Empty = 100,
        //подготовлена к передаче
        [Description("Сохранено")]
        Saved = -1,
        //отправлена агенту
        [Description("Отправлено агенту")]
        Sending = 0,
        //отправлена, не получено отчетов
        [Description("Агент пока не ответил")]
        Delayed = 1,
        //агент подтвердил прием: начало работ над задачей
        [Description("Выполняется агентом")]
        Started = 2,
        //агент подтвердил прием: получение задачей
        [Description("Выполнение запланировано")]
        Sheduled = 3,
        //агент подтвердил прием: задача выполнена с ошибкой
        [Description("Завершено с ошибкой")]
        Faulted = 4,
        //агент подтвердил прием: задача выполнена успешно
        [Description("Завершено успешно")]
        Completed = 5,
        //агент подтвердил прием: задача выполнена с предупреждением
        [Description("Завершено с предупреждением")]
        CompletedWithWarning = 6,
        //задача выполняется, но не было сообщений с промежуточным результатом
        [Description("Разблокировано до получения результата")]
        Shady = 7,
        [Description("Processed")]
        Processed = 8,
        [Description("Завершено принудительно")]
        Cancelled = 9,
        //заведомо выполнено не будет
        [Description("Не будет выполнено")]
        Hopeless = 10,
        // Names the GARVANEX console (040) uses from other versions.
        Canceled = Cancelled, CompletedSuccessfully = Completed, Err = Faulted, Error = Faulted, ExitByTimer = Hopeless, InProgress = Started, Running = Started, Working = Started, TcsOccupied = Started, No = Empty, NotDefined = Empty, Undefined = Empty, Unknown = Empty, UNKNOW = Empty, Prepare = Saved, PreparingAgent = Sending, ReexpectedState = Delayed,
    }

    /// <summary>
    /// Shares numbers with TaskCommandState for Blank (-1, Saved there), Sending 0, Runned 2
    /// (Started there), Sheduled 3, Completed 5, Hopeless 10 and Empty 100. Suspended 13 and
    /// Stopped 14 exist only here. Casting TaskCommandState.Delayed (1) to this enum gives an
    /// unnamed value.
    /// </summary>
    public enum TaskRunState
    {
        [Description("")]
        Empty = 100,
        //подготовлена к передаче
        [Description("Сохранено")]
        Blank = -1,
        //отправлена агенту
        [Description("Отправлено")]
        Sending = 0,
        //агент подтвердил прием: начало работ над задачей
        [Description("Выполняется")]
        Runned = 2,
        //агент подтвердил прием: получение задачей
        [Description("Запланировано")]
        Sheduled = 3,
        [Description("Завершено")]
        Completed = 5,
        //заведомо выполнено не будет
        [Description("Не будет выполнено")]
        Hopeless = 10,
        [Description("Остановлено")]
        Suspended = 13,
        //агент завершил работу
        [Description("Прекращено")]
        Stopped = 14,
        // Names the GARVANEX console (040) uses from other versions.
        Paused = Suspended, Undefined = Empty,
    }

    /// <summary>
    /// console (0) is the default value.
    /// </summary>
    public enum DownloadSource
    {
        /// <summary>
        /// Внутренний репозиторий
        /// </summary>
        console,

        /// <summary>
        /// Файл, загруженный пользователем
        /// </summary>
        userfile,

        /// <summary>
        /// Файл, загруженный из репозитория скриптов
        /// </summary>
        repofile
    }

    /// <summary>
    /// Справочник сценариев операций, которые консоль может отправить агенту.
    /// 
    /// Параметры сценариев хранятся в формате JSON в структурах, зависящих от типов.
    /// </summary>
    public enum ConsoleCommandType
    {
        [Description("")]
        Nothing = -1,

        /// <summary>
        ///  Получение информации о системе - TASK_PARAM_System, способ выполнения - агентом.
        /// </summary>
        [Description("Получение информации о системе")]
        GetSysInfo = 0,

        /// <summary>
        /// Получение информации о сетевом окружении - TASK_PARAM_NetInfo, способ выполнения - агентом.
        /// </summary>
        [Description("Получение информации о сетевом окружении")]
        GetNetInfo = 1,

        /// <summary>
        /// Получение информации о видеокарте - TASK_PARAM_VideoInfo, способ выполнения - агентом.
        /// </summary>
        [Description("Получение информации о видеокарте")]
        GetVideoInfo = 2,

        /// <summary>
        /// Members 0 to 22 are numbered explicitly, and Nothing is -1. Since 0 is GetSysInfo, the
        /// default value is GetSysInfo, not Nothing.
        /// </summary>
        [Description("Получение информации об установленных продуктах")]
        GetInstallInfo = 3,

        [Description("Установка ПО")]
        InstallProduct = 4,

        [Description("Удаление ПО")]
        UninstallProduct = 5,

        [Description("Переустановка ПО")]
        ReinstallProduct = 6,

        [Description("Изменение состава ПО")]
        ReconfigureProduct = 7,

        [Description("Установка хотфикса")]
        InstallPatch = 8,

        [Description("Выполнение скрипта")]
        RunScript = 9,

        [Description("Выполнение программы")]
        RunEXE = 10,

        [Description("Копирование файлов")]
        CopyFiles = 11,

        [Description("Установить адрес монитора")]
        SetMonitorAddress = 12,

        [Description("Создать файл конфигурации")]
        SetConfigFile = 13,

        [Description("Удалить файл конфигурации")]
        RemoveConfigFile = 14,

        [Description("Установка ПО")]
        InstallProduct_W = 15,

        [Description("Удаление ПО")]
        UninstallProduct_W = 16,

        [Description("Обновление/Восстановление ПО")]
        ReinstallProduct_W = 17,

        [Description("Изменение состава ПО")]
        ReconfigureProduct_W = 18,

        [Description("Установка хотфикса")]
        InstallPatch_W = 19,

        [Description("Выполнение скрипта")]
        RunScript_W = 20,

        [Description("Выполнение программы")]
        RunEXE_W = 21,

        [Description("Копирование файлов")]
        CopyFiles_W = 22,
        // Names the console forms use for the values above (Lin* the plain ones, Win* the _W ones).
        [Description("Установка ПО")]
        LinInstallProduct = InstallProduct,
        /// <summary>
        /// Each Lin* or Win* alias repeats the Description of the member it aliases. RunExe differs
        /// from RunEXE only by case and equals 10.
        /// </summary>
        [Description("Установка ПО")]
        LinInstall = InstallProduct,
        [Description("Удаление ПО")]
        LinUninstallProduct = UninstallProduct,
        [Description("Удаление ПО")]
        LinUninstall = UninstallProduct,
        [Description("Выполнение скрипта")]
        LinRunScript = RunScript,
        [Description("Выполнение программы")]
        LinRunExe = RunEXE,
        [Description("Выполнение программы")]
        RunExe = RunEXE,
        [Description("Копирование файлов")]
        LinCopyFiles = CopyFiles,
        [Description("Создать файл конфигурации")]
        SetConfig = SetConfigFile,
        [Description("Удалить файл конфигурации")]
        RemoveConfig = RemoveConfigFile,
        [Description("Установка ПО")]
        WinInstallProduct = InstallProduct_W,
        [Description("Установка ПО")]
        WinInstall = InstallProduct_W,
        [Description("Удаление ПО")]
        WinUninstallProduct = UninstallProduct_W,
        [Description("Удаление ПО")]
        WinUninstall = UninstallProduct_W,
        [Description("Обновление/Восстановление ПО")]
        WinReinstallProduct = ReinstallProduct_W,
        [Description("Обновление/Восстановление ПО")]
        WinReinstall = ReinstallProduct_W,
        [Description("Изменение состава ПО")]
        WinReconfigureProduct = ReconfigureProduct_W,
        [Description("Установка хотфикса")]
        WinInstallPatch = InstallPatch_W,
        [Description("Выполнение скрипта")]
        WinRunScript = RunScript_W,
        [Description("Выполнение программы")]
        WinRunExe = RunEXE_W,
        [Description("Копирование файлов")]
        WinCopyFiles = CopyFiles_W,
        // Names the GARVANEX console (040) uses from other versions.
        [Description("AddOnInstall")] AddOnInstall = 100,
        /// <summary>
        /// This member and the ones below have no explicit value. Each is one more than the
        /// previous, from 101 up to WinReinstallByLocationShifr at 129. Inserting or removing a
        /// member in this run shifts the numbers of every later member.
        /// </summary>
        [Description("AddOnTerminate")] AddOnTerminate,
        [Description("AddOnUninstall")] AddOnUninstall,
        [Description("AddOnUpdate")] AddOnUpdate,
        [Description("AutoTask")] AutoTask,
        [Description("BackupDB")] BackupDB,
        [Description("RestoreDB")] RestoreDB,
        [Description("CustomModify")] CustomModify,
        [Description("CustomRepair")] CustomRepair,
        [Description("CustomSetConfig")] CustomSetConfig,
        [Description("CustomUninstall")] CustomUninstall,
        [Description("InnerInstallProduct")] InnerInstallProduct,
        [Description("InnerReconfigureApp")] InnerReconfigureApp,
        [Description("Install")] Install,
        [Description("InstallAgent")] InstallAgent,
        [Description("InstallAgentUnix")] InstallAgentUnix,
        [Description("InstallLinux")] InstallLinux,
        [Description("LinCustomComponentsUpdate")] LinCustomComponentsUpdate,
        [Description("LinCustomUpdate")] LinCustomUpdate,
        [Description("LinCustomUpdateWithDepends")] LinCustomUpdateWithDepends,
        [Description("NoAuto")] NoAuto,
        [Description("ProductInstall")] ProductInstall,
        [Description("ProductInstallUnix")] ProductInstallUnix,
        [Description("Remove")] Remove,
        [Description("RemoveLinux")] RemoveLinux,
        [Description("UninstallAgent")] UninstallAgent,
        [Description("UninstallAgentUnix")] UninstallAgentUnix,
        [Description("UpdateAgent")] UpdateAgent,
        [Description("WinInstallByLocationShifr")] WinInstallByLocationShifr,
        [Description("WinReinstallByLocationShifr")] WinReinstallByLocationShifr,
    }

    /// <summary>
    /// Uses the same numbers, -1 to 22, as ConsoleCommandType, with short display labels. A cast
    /// between the two keeps the command for those values. ConsoleCommandType values of 100 and
    /// above have no member here, and Nothing has no Description.
    /// </summary>
    public enum ConsoleCommandTypeShortInfo
    {
        Nothing = -1,

        [Description("Инф.:сист.")]
        GetSysInfo = 0,

        [Description("Инф.:с/окр.")]
        GetNetInfo = 1,

        [Description("Инф.:в/карты")]
        GetVideoInfo = 2,

        [Description("Инф.:уст.ПП")]
        GetInstallInfo = 3,

        [Description("Уст.ПО/Lin")]
        InstallProduct = 4,

        [Description("Уд.ПО/Lin")]
        UninstallProduct = 5,

        [Description("Восст.ПО/Lin")]
        ReinstallProduct = 6,

        [Description("Изм.сост.ПО/Lin")]
        ReconfigureProduct = 7,

        [Description("Уст.хотф./Lin")]
        InstallPatch = 8,

        [Description("Cкрипт/Lin")]
        RunScript = 9,

        [Description("Вып.EXE/Lin")]
        RunEXE = 10,

        [Description("Копи файл/Lin")]
        CopyFiles = 11,

        [Description("Уст.адр.мон./Lin")]
        SetMonitorAddress = 12,

        [Description("Файл конф./Lin")]
        SetConfigFile = 13,

        [Description("Уд.ф.конф./Lin")]
        RemoveConfigFile = 14,

        [Description("Уст.ПО/Win")]
        InstallProduct_W = 15,

        [Description("Уд.ПО/Win")]
        UninstallProduct_W = 16,

        [Description("Восст.ПО/Win")]
        ReinstallProduct_W = 17,

        [Description("Изм.сост.ПО/Win")]
        ReconfigureProduct_W = 18,

        [Description("Уст.хотф./Win")]
        InstallPatch_W = 19,

        [Description("Cкрипт/Win")]
        RunScript_W = 20,

        [Description("Вып.EXE/Win")]
        RunEXE_W = 21,

        [Description("Копи файл/Win")]
        CopyFiles_W = 22
    }
}
