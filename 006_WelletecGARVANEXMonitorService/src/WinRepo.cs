using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.MonitorService;

/// <summary>
/// Описание ФР.
/// </summary>
public class WinRepo
{
    /// <summary>
    /// Идентификатор ФР.
    /// </summary>
    [JsonIgnore]
    public int Id { get; set; }

    /// <summary>
    /// Имя ФР.
    /// </summary>
    [JsonIgnore]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Папка ФР.
    /// </summary>
    public MountedFolder RepoFolder { get; set; } = new MountedFolder();
}

/// <summary>
/// Монтируемая папка.
/// </summary>
public class MountedFolder
{
    /// <summary>
    /// Путь к папке.
    /// </summary>
    public string Path { get; set; } = "";

    /// <summary>
    /// Путь монтирования.
    /// </summary>
    public string MountPath { get; set; } = "";

    /// <summary>
    /// Пользователь для монтирования.
    /// </summary>
    public string MountUser { get; set; } = "";

    /// <summary>
    /// Зашифрованный пароль для монтирования.
    /// </summary>
    public string MountEnctyptedPassword { get; set; } = "";

    /// <summary>
    /// Дополнительная информация.
    /// </summary>
    public string Info { get; set; } = "";
}
