using Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис, предоставляющий информацию о привязанных документах у владельцев.
/// </summary>
public interface IDocumentOwnerDataService : IDataService<IIdentifiableObject>
{
    /// <summary>
    /// Привязать конструкторский документ к конструкторскому элементу или производственному классу.
    /// </summary>
    /// <param name="documentOwnerObject">Конструкторский элемент или производственный класс, к которому необходимо привязать конструкторские документы.</param>
    /// <param name="documentObjects">Коллекция идентификаторов конструкторских документов, которые требуется привязать.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Коллекция привязанных документов.</returns>
    Task<IEnumerable<IOwnedDocument>> LinkDocumentsAsync(IIdentifiableObject documentOwnerObject, IEnumerable<IIdentifiableObject> documentObjects, CancellationToken cancellationToken = default);

    /// <summary>
    /// Отвязать конструкторские документы от конструкторского элемента или производственного класса.
    /// </summary>
    /// <param name="documentOwnerObject">Конструкторский элемент или производственный класс, от которого необходимо отвязать конструкторские документы.</param>
    /// <param name="documentObjects">Коллекция идентификаторов конструкторских документов, которые требуется отвязать.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Коллекция отвязанных документов.</returns>
    Task<IEnumerable<IOwnedDocument>> UnlinkDocumentsAsync(IIdentifiableObject documentOwnerObject, IEnumerable<IIdentifiableObject> documentObjects, CancellationToken cancellationToken = default);
}
