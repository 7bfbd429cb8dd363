using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Console.Data;

/// <summary>
/// Задание для продукта
/// </summary>
public class ProductTask
{
    /// <summary>
    /// Ид хранилища
    /// </summary>
    public int RepoId { get; set; }

    /// <summary>
    /// Ид подхранилища
    /// </summary>
    public int SubRepoId { get; set; }

    /// <summary>
    /// Код хоста
    /// </summary>
    public int HostId { get; set; }

    /// <summary>
    /// Имя задания
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Путь к файлу задания
    /// </summary>
    public string FilePath { get; set; } = string.Empty;

    /// <summary>
    /// Тип задания
    /// </summary>
    public StorageItemType Type { get; set; }

    /// <summary>
    /// Команда
    /// </summary>
    public ConsoleCommandType Command { get; set; }

    /// <summary>
    /// Полное имя продукта из задания
    /// </summary>
    public string ClearName { get; set; } = string.Empty;

    /// <summary>
    /// Версия продукта
    /// </summary>
    public Version Version { get; set; }

    /// <summary>
    /// Полная версия продукта
    /// </summary>
    public string OriginalVersion { get; set; } = string.Empty;

    /// <summary>
    /// Код продукта
    /// </summary>
    public string ProductCode { get; set; } = string.Empty;

    /// <summary>
    /// Код пакета (для продуктов и обновлений)
    /// </summary>
    public string PackageCode { get; set; } = string.Empty;

    /// <summary>
    /// Upgrade код
    /// </summary>
    public string UpgradeCode { get; set; } = string.Empty;

    /// <summary>
    /// Признак Unix пакета
    /// </summary>
    public bool Unix { get; set; } = false;

    /// <summary>
    /// This defaults to Rpm and keeps its value whether or not Unix is set.
    /// </summary>
    public LinuxPacket LinuxPacket { get; set; } = LinuxPacket.Rpm;

    /// <summary>
    /// Показывает что продукт 32-битный или 64-битный
    /// </summary>
    public bool IsX64 { get; set; } = false;

    /// <summary>
    /// Имя хранилища
    /// </summary>
    public string RepoName { get; set; } = string.Empty;

    /// <summary>
    /// Идентификаторы хостов, к которым привязано задание
    /// </summary>
    public List<int> HostIds { get; set; } = new List<int>();

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductTask(ConsoleCommandType command)
    {
        // Command is set only here. Version has no default and stays null until assigned, and
        // HostIds starts empty and is kept separately from HostId.
        Command = command;
    }
}
