using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class ElementGroup : ClassifiableGroup, IElementGroup
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IElementGroup DefaultObject => new ElementGroup();

	/// <inheritdoc />
	public string Id { get; set; } = string.Empty;

	/// <inheritdoc />
	public Applicability Applicability { get; set; } = Applicability.Unknown;

	/// <inheritdoc />
	public bool? IsEntry { get; set; }

	/// <inheritdoc />
	public string? ClassId { get; set; }

	/// <inheritdoc />
	public bool? IsAllPartSizesTab { get; set; }

}
