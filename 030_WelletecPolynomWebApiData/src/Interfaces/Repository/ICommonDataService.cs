using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Клиентский прокси-сервис для общих процедур, расширяет функционал <see cref="IDataService"/>
/// </summary>
public interface ICommonDataService
{
    /// <summary>
    ///  Запрос 'о программе'.
    /// </summary>
    Task<IAboutResponse> About(CancellationToken cancellationToken);

    /// <summary>
    ///  Получение конфигурации сервера.
    /// </summary>
    Task<IAppServerConfiguration> GetAppServerConfiguration(CancellationToken cancellationToken);

    /// <summary>
    /// Возвращает список загруженных плагинов.
    /// </summary>
    Task<List<IPluginInfoResponse>> GetPluginsList(CancellationToken cancellationToken);
}
