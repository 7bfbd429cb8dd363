using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Welletec.GARVANEX.LinRepo
{
    public abstract class LinRepository : Repository
    {
        /// <summary>
        /// Not assigned in this class; it stays null unless a derived class sets it.
        /// </summary>
        protected ILogger logger;

        /// <summary>
        /// tmpFolder is stored as given, without checks.
        /// </summary>
        public LinRepository(RepositorySettings settings, string tmpFolder) : base(settings)
        {
            TmpFolder = tmpFolder;
        }

        public virtual string TmpFolder { get; protected set; }

        /// <summary>
        /// Read-only view of the settings passed to the base constructor.
        /// </summary>
        public RepositorySettings Settings => settings;

        /// <summary>
        /// Starts as an empty string rather than null, so it can be read without a null check.
        /// </summary>
        public string LinRepoErrorMessage { get; set; } = "";

        /// <summary>
        /// Returns null for settings that are neither Debian nor RPM, so callers must check the
        /// result.
        /// </summary>
        public static LinRepository WithSettings(RepositorySettings settings, ILoggerFactory loggerFactory, string tmpFolder)
        {
            if (settings is LinuxDebRepositorySettings deb)
                return new LinDebRepository(deb, loggerFactory, tmpFolder);
            if (settings is LinuxRpmRepositorySettings rpm)
                return new LinRpmRepository(rpm, loggerFactory, tmpFolder);
            return null;
        }

        //
        // Сводка:
        //    Очищает папку временных файлов.
        //
        // Возврат:
        //    Задача, представляющая операцию.
        public abstract Task ClearTempFolder();

        //
        // Сводка:
        //    Получает пакеты из репозитория.
        //
        // Параметры:
        //   force:
        //     Признак принудительного поиска.
        //
        //   ct:
        //     Токен для прерывания задачи.
        //
        // Возврат:
        //    Количество полученных пакетов.
        public abstract Task<int> GetPackages(bool force = false, CancellationToken ct = default(CancellationToken));

        //
        // Сводка:
        //    Получает пакеты из репозитория.
        //
        // Параметры:
        //   filter:
        //     Строка поиска пакетов.
        //
        //   ct:
        //     Токен для прерывания задачи.
        //
        // Возврат:
        //    Список пакетов.
        public abstract Task<IEnumerable<IPackage>> GetPackages(string filter, CancellationToken ct = default(CancellationToken));

        //
        // Сводка:
        //    Получает все пакеты из репозитория.
        //
        // Параметры:
        //   ct:
        //     Токен для прерывания задачи.
        //
        // Возврат:
        //    Список пакетов.
        public abstract Task<IEnumerable<IPackage>> GetAllPackages(CancellationToken ct);

        //
        // Сводка:
        //    Обновляет репозиторий.
        //
        // Параметры:
        //   force:
        //     Признак принудительного обновления.
        //
        //   token:
        //     Токен для прерывания задачи.
        public abstract override Task Update(bool force = false, int subRepoId = 0, CancellationToken token = default(CancellationToken));
        /// <summary>
        /// Both are settable from outside and set independently; nothing here keeps PackagesCount
        /// equal to packages.Count.
        /// </summary>
        public List<IPackage> packages { get; set; }
        public int PackagesCount { get; set; }
    }
}
