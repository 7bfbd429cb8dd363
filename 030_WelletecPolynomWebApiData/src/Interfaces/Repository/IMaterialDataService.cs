using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с материалами и ассортиментами
    /// </summary>
    public interface IMaterialDataService: IDataService<IIdentifiableObject>
    {
        /// <summary>
        /// Получить материалы и ассортименты
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Список материалов и ассортиментов</returns>
        Task<List<IElement>> GetMaterialsAsync(IGetMaterialRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить путь до мета-папки Материалы
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Путь размещения концепции Материалы</returns>
        Task<List<INamedObject>> GetMaterialsPathAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Создать новый материал
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Созданный материал</returns>
        Task<IElement> CreateAsync(ICreateMaterial request, CancellationToken cancellationToken = default);
    }
}
