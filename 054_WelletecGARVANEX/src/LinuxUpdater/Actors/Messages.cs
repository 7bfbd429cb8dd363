namespace Welletec.GARVANEX.LinuxUpdater.Actors
{
    /// <summary>Начать проверку обновлений (супервизор -> UpdateChecker)</summary>
    public class TellRequestSources { }

    /// <summary>Запросить последнюю версию у консоли (UpdateChecker -> себе)</summary>
    public class CheckVersion { }

    /// <summary>Найденная последняя версия агента (UpdateChecker -> VersionComparer)</summary>
    public class NewVersion
    {
        public Version Version { get; set; } = new Version();
        public string FileName { get; set; } = string.Empty;
        public long FileSize { get; set; }
        public bool IsWinRepository { get; set; }
    }

    /// <summary>Загрузить пакет (VersionComparer -> UpdateLoader)</summary>
    public class TellLoadFile
    {
        public string FileName { get; set; } = string.Empty;
        public long FileSize { get; set; }
        public bool IsWinRepository { get; set; }
    }

    /// <summary>Установить загруженный пакет (UpdateLoader -> UpdateApplicator*)</summary>
    public class TellMakeUpdate
    {
        public string DownloadFilePath { get; set; } = string.Empty;
    }
}
