using Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с документами, размещенными на людях и компьютерах
    /// </summary>
    public interface IOwnedDocumentDataService: IDataService<IOwnedDocument>
    {
        /// <summary>
        /// Получить документы размещенные для сотрудника/компьютера в зависимости от настроек размещения в Модельере
        /// </summary>
        /// <param name="request">Запрос на получение документов</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<List<IOwnedDocument>> GetByElementGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить документы размещенные для сотрудника/компьютера без учета настроек размещения в модельере
        /// </summary>
        /// <param name="request">Запрос на получение документов</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<List<IOwnedDocument>> GetByElementAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    }
}
