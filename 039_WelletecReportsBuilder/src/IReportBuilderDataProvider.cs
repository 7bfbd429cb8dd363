using Welletec.Reports.Environment;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Поставщик данных сборки отчета.
    /// </summary>
    public interface IReportBuilderDataProvider
    {
        /// <summary>
        /// Возвращает контекст расширений.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        ExtensionsContext GetExtensionsContext(Logger logger);

        /// <summary>
        /// Возвращает конфигурацию сборки.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        ReportBuilderConfiguration GetConfiguration(Logger logger);

        /// <summary>
        /// Возвращает параметры сборки.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        ReportBuilderParameters GetParameters(Logger logger);

        /// <summary>
        /// Возвращает шаблоны.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        List<Document> GetTemplates(Logger logger);

        /// <summary>
        /// Возвращает источник данных.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий</param>
        DataSource GetDataSource(Logger logger);
    }

    /// <summary>
    /// Поставщик данных сборки отчета.
    /// </summary>
    public interface IReportBuilderDataProviderAsync
    {
        /// <summary>
        /// Возвращает контекст расширений.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        /// <param name="cancellationToken">Маркер отслеживания отмены.</param>
        Task<ExtensionsContext> GetExtensionsContext(Logger logger, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает конфигурацию сборки.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        /// <param name="cancellationToken">Маркер отслеживания отмены.</param>
        Task<ReportBuilderConfiguration> GetConfiguration(Logger logger, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает параметры сборки.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        /// <param name="cancellationToken">Маркер отслеживания отмены.</param>
        Task<ReportBuilderParameters> GetParameters(Logger logger, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает шаблоны.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий.</param>
        /// <param name="cancellationToken">Маркер отслеживания отмены.</param>
        Task<List<Document>> GetTemplates(Logger logger, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает источник данных.
        /// </summary>
        /// <param name="logger">Журнал регистрации событий</param>
        /// <param name="cancellationToken">Маркер отслеживания отмены.</param>
        Task<DataSource> GetDataSource(Logger logger, CancellationToken cancellationToken);
    }
}
