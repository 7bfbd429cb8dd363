using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class ElementCatalog : ClassifiableCatalog, IElementCatalog
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IElementCatalog DefaultObject => new ElementCatalog();

	/// <summary>
	/// Создает новый каталог элементов
	/// </summary>
	/// <param name="reference">Ссылка</param>
	/// <param name="name">Имя</param>
	public static IElementCatalog Create(int objectId, IIdentifiableObject reference, string name)
		=> new ElementCatalog() { ObjectId = objectId, TypeId = IdentifiableObjectType.ElementCatalog, Reference = reference, Name = name };

	/// <inheritdoc />
	public string Id { get; set; } = string.Empty;

	/// <inheritdoc />
	public IIdentifiableObject Reference { get; set; } = new IdentifiableObject();

	/// <inheritdoc />
	public string? Description { get; set; }

	/// <inheritdoc />
	public bool? IsEntry { get; set; }
}
