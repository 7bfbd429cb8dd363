using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class DocumentGroup : ClassifiableGroup, IDocumentGroup
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IDocumentGroup DefaultObject => new DocumentGroup();

	/// <inheritdoc />
	public string Id { get; set; } = string.Empty;

	/// <inheritdoc />
	public bool? IsEntry { get; set; }

	/// <inheritdoc />
	public string? ClassId { get; set; }
}
