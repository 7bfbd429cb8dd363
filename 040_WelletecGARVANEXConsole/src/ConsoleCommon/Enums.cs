/*
 * Console-wide enums whose members carry Russian display texts in DescriptionAttribute, plus a few
 * icon string constants. Some enums pin their numbers explicitly. Others take implicit values in
 * declaration order, so reordering their members changes the stored values.
 */
using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon;

public enum EventSource
{
    [Description("Файловая система")]
    Disk = 0,

    [Description("Файл")]
    File = 1,

    [Description("Операционная система")]
    System = 2,

    [Description("Оборудование")]
    Hardware = 3,

    [Description("Программное обеспечение")]
    Software = 4,

    [Description("Служба Агента")]
    AgentService = 5
}

/// <summary>
/// Undefined is -1, so default(EventLevel) is Info (0), not Undefined.
/// </summary>
public enum EventLevel
{
    [Description("Не установлено")]
    Undefined = -1,

    [Description("Информация")]
    Info = 0,

    [Description("Предупреждение")]
    Warning = 1,

    [Description("Ошибка")]
    Error = 2
}

public enum FileWatcherEventType
{
    [Description("Нет")]
    None = 0,

    [Description("Удален")]
    Deleted = 1,

    [Description("Переименован")]
    Renamed = 2,

    [Description("Изменен")]
    Editing = 3,

    [Description("Смена прав доступа")]
    SecurityChanged = 4
}

public enum GroupDialogRegim
{
    /// <summary>
    /// Neutral has an empty Description, so it shows no text.
    /// </summary>
    [Description("")]
    Neutral,

    [Description("Удаление из групп")]
    DeleteFromGroups,

    [Description("Добавление в группу")]
    AddHostsIntoGroup,

    [Description("Выбор групп")]
    SelectGroups,

    [Description("Выбор группы")]
    SelectGroup
}

/// <summary>
/// Fail is 0 and the rest follow in order, so default(HaspErrors) is Fail and Success is 4.
/// </summary>
public enum HaspErrors
{
    [Description("Ошибка ключа защиты, возможно драйвер HASP не установлен.")]
    Fail = 0,

    [Description("Не обнаружена лицензия")]
    Unavailable,

    [Description("Истек срок действия лицензии")]
    Expired,

    [Description("Не обнаружен ключ защиты")]
    KeyNotFound,

    [Description("Успешно")]
    Success,

    [Description("Неизвестная ошибка")]
    Unknow
}

public enum HostInGroupsRegim
{
    [Description("")]
    Neutral,

    [Description("Удаление")]
    Deleting
}

/// <summary>
/// These are const, so other assemblies compile the strings into their own code and must be rebuilt
/// when a value changes.
/// </summary>
public static class CommonIcons
{
    public const string Home = "i-xl i-home-2";
    public const string Profile = "i-xl i-profile-circle";
    public const string User = "i-xl i-user";
    public const string UserSquare = "i-xl i-user-square";
}

/// <summary>
/// Действие с даты
/// </summary>
public enum CompareSymbols
{
    /// <summary>
    /// Each Description holds the comparison symbol itself; equal is value 0 and the default.
    /// </summary>
    [Description("=")]
    equal,

    [Description(">")]
    greater,

    [Description("<")]
    less,

    [Description(">=")]
    greaterOrEqual,

    [Description("<=")]
    lessOrEqual
}

/// <summary>
/// Состояние Консоли
/// </summary>
public enum ConsoleState
{
    /// <summary>
    /// The implicit values run from LicensionChecking = 0 to Unknow = 6, so the default state is
    /// LicensionChecking.
    /// </summary>
    [Description("Проверка лицензии на продукт...")]
    LicensionChecking,
    [Description("Лицензия получена")]
    LicensionGetted,
    [Description("Ошибка получения лицензии")]
    LicensionFaulted,

    [Description("Проверка соединения с монитором...")]
    MonitorChecking,
    [Description("Успешное соединение с монитором")]
    MonitorFound,
    [Description("Невозможно соединиться с монитором")]
    MonitorNotFound,

    [Description("Неизвестое состояние")]
    Unknow,
}

/// <summary>
/// Values follow declaration order, not the digit in the name: o0 = 0, o1 = 1, o3 = 2, o2 = 3.
/// </summary>
public enum DepPolicy
{
    [Description("Выключено")]
    o0,

    [Description("Включено для всех процессов")]
    o1,

    [Description("Только для системных процессов и служб Windows")]
    o3,

    [Description("Включено для всех процессов, за исключением определенных Администратором")]
    o2,
}

public enum DepSystemPolicyType
{
    [Description("Выключен")]
    AlwaysOff,

    [Description("Включен")]
    AlwaysOn,

    [Description("Администратор может разрешить для некоторых файлов")]
    OptIn,

    [Description("Администратор может запретить для некоторых файлов")]
    OptOut
}

/// <summary>
/// The values jump from 5 to 11, so 6 to 10 are unassigned.
/// </summary>
public enum CONSOLE_EVENT
{
    [Description("Старт")]
    Start = 1,

    [Description("Подключение")]
    Connect = 2,

    [Description("Авторизация")]
    Authorization = 3,

    [Description("Отключение")]
    Disconnect = 4,

    [Description("Вылет")]
    KilledProcess = 5,

    [Description("Удаление пользователя")]
    DeleteUser = 11,

    [Description("Удаление ПК")]
    DeleteHost = 12,

    [Description("Удаление задачи")]
    DeleteTask = 13,

    [Description("Изменение настроек репозитория")]
    UpdateRepoSettings = 14
}

public enum ArchiveOrActual 
{ 
    Actual,
    Archive,
    All
}

public enum HostStateREGISTERMode
{
    ILive,
    IChangeState
}
