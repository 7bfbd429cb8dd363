using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc/>
public class ClassifiableCatalog : ClassifiableObject, IClassifiableCatalog
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IClassifiableCatalog DefaultObject => new ClassifiableCatalog();

	/// <inheritdoc/>
	public int Count { get; set; } = 0;

	/// <inheritdoc />
	public string? ClassId { get; set; }
}
