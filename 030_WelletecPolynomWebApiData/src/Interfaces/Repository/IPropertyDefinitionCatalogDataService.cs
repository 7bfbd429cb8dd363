using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с определениями каталогов свойств
    /// </summary>
    public interface IPropertyDefinitionCatalogDataService : IBaseDataService<IPropertyDefinitionCatalog>
    {
        /// <summary>
        /// Получить по идентификатору
        /// </summary>
        /// <param name="uid">Идентификатор</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IPropertyDefinitionCatalog?> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить определение каталога свойств (корневую группу)
        /// </summary>
        Task<IPropertyDefinitionCatalog?> GetAsync(CancellationToken cancellationToken = default);
    }
}
