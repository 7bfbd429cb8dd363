using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Контракт работы с данными документов.
/// </summary>
public interface IDocumentOwnerRepository : IRepository<IIdentifiableObject>
{
    /// <summary>
    /// Привязать документы документов к элементу.
    /// </summary>
    /// <param name="documentOwnerObject">Элемент, к которому необходимо привязать документы.</param>
    /// <param name="documentObjects">Привязываемые документы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Привязанные документы.</returns>
    public Task<IEnumerable<IOwnedDocument>> LinkDocumentsAsync(
        IIdentifiableObject documentOwnerObject,
        IEnumerable<IIdentifiableObject> documentObjects,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Отвязать документы документов от элемента.
    /// </summary>
    /// <param name="documentOwnerObject">Элемент, от которого нужно отвязать документы.</param>
    /// <param name="documentObjects">Отвязываемые документы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Отвязанные документы.</returns>
    public Task<IEnumerable<IOwnedDocument>> UnlinkDocumentsAsync(
        IIdentifiableObject documentOwnerObject,
        IEnumerable<IIdentifiableObject> documentObjects,
        CancellationToken cancellationToken = default);
}
