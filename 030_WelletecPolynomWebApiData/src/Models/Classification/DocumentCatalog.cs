using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class DocumentCatalog : ClassifiableCatalog, IDocumentCatalog
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IDocumentCatalog DefaultObject => new DocumentCatalog();

	/// <summary>
	/// Создает новый каталог ссылок на документацию
	/// </summary>
	/// <param name="reference">Ссылка</param>
	/// <param name="name">Имя</param>
	public static IDocumentCatalog Create(int objectId, IIdentifiableObject reference, string name)
		=> new DocumentCatalog() { ObjectId = objectId, TypeId = IdentifiableObjectType.DocumentCatalog, Reference = reference, Name = name };

	/// <inheritdoc />
	public string Id { get; set; } = string.Empty;

	/// <inheritdoc />
	public IIdentifiableObject Reference { get; set; } = new IdentifiableObject();

	/// <inheritdoc />
	public bool? IsEntry { get; set; }
}
