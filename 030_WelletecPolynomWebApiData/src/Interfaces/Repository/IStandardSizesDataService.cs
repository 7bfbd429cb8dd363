using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс для доступа к данным по стандартным типоразмерам
/// </summary>
public interface IStandardSizesDataService : IDataService<IIdentifiableObject>
{
    /// <summary>
    /// Получение списка стандартных типоразмеров принадлежащих изделию, по переданному идентификатор изделия
    /// </summary>
    /// <param name="request">Запрос</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список стандартных типоразмеров принадлежащих изделию</returns>
    Task<IPaginatedList<IElement>> GetByAssortment(IGetStandardSizeRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение пути для стандартного типоразмера
    /// </summary>
    /// <param name="request">Запрос на получение стандартного типоразмера</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список объектов, составляющих путь до указанного стандартного типоразмера</returns>
    Task<List<INamedObject>> GetPathAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить измерения для создания и редактирования типоразмера 
    /// </summary>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Списко описаний свойств-измерений</returns>
    Task<List<IPropertyDefinitionBase>> GetDefinedDimensionsAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Создание шаблона наименования стандартного типоразмера
    /// </summary>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <param name="request">Запрос на создание шаблона наименования стандартного типоразмера</param>
    /// <returns>Шаблон наименования стандартного типоразмера</returns>
    Task<IStandardsizeDesignationTemplate> CreateTemplateAsync(
        ICreateStandardsizeTemplateRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение верхнеуровневого шаблона наименования стандартного типоразмера родительского компонента
    /// </summary>
    /// <param name="request">Запрос на получение верхнеуровневого шаблона наименования стандартного типоразмера родительского компонента</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Верхнеуровневый шаблон наименования стандартного типоразмера родительского компонента</returns>
    Task<IStandardsizeDesignationTemplate> GetTemplateAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить верхнеуровневый шаблон с единицами измерений стандартного типоразмера
    /// </summary>
    /// <param name="request">Запрос на получение верхнеуровневого шаблона с единицами измерений стандартного типоразмера</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IPropertyOwnerResponse> GetTemplateWithUnitsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление шаблона наименования стандартного типоразмера
    /// </summary>
    /// <param name="request">Запрос на обновлением шаблона наименования стандартного типоразмера</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IStandardsizeDesignationTemplate> UpdateTemplateAsync(
        IUpdateStandardSizeTemplateRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создание стандартного типоразмера
    /// </summary>
    /// <param name="request">Запрос на создание стандартного типоразмера</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Стандартный типоразмер</returns>
    Task<IElement> CreateAsync(ICreateStandardsizeRequest request, CancellationToken cancellationToken = default);
}
