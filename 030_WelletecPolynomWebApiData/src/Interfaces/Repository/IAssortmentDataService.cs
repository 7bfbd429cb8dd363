using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Every member of this service takes a CancellationToken that defaults to none, so callers may
/// omit it. The path is requested without any identifier, so the service alone decides which
/// element of "My nomenclature" it describes. Creation returns the new card as an IElement.
/// </summary>
public interface IAssortmentDataService : IDataService<IIdentifiableObject>
{
    /// <summary>
    /// Возвращает список конструкторских групп или элементов по материалу
    /// </summary>
    Task<List<IElement>> GetByMaterialAsync(IGetAssortmentRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Показывает путь на пользовательском языке до элемента в справочнике "Моя номенклатура".
    /// </summary>
    Task<List<INamedObject>> GetPathAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Создает карточку-группу или карточку-элемент в ассортименте
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IElement> CreateAssortmentAsync(ICreateAssortmentRequest request, CancellationToken cancellationToken = default);
}
