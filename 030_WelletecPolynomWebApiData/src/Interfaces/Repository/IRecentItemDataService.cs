using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Представляет сервис данных для работы с последними открытыми элементами и документами.
/// </summary>
public interface IRecentItemDataService : IDataService<INamedObject>
{
    /// <summary>
    /// Возвращает коллекцию последних открытых элементов и документов.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Последние открытые элементы и документы.</returns>
    Task<List<IRecentItem>> GetRecentItems(CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавляет последний открытый элемент или документ.
    /// </summary>
    /// <param name="identifier">Идентификатор элемента или документа.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task AddRecentItem(IIdentifiableObject identifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаляет последний открытый элемент или документ.
    /// </summary>
    /// <param name="identifier">Идентификатор элемента или документа.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task RemoveRecentItem(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
}
