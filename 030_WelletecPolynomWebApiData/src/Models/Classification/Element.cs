using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class Element : ClassifiableObject, IElement
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IElement DefaultObject => new Element();

	/// <inheritdoc />
	public string Id { get; set; } = string.Empty;

	/// <inheritdoc />
	public Applicability Applicability { get; set; } = Applicability.Unknown;

	/// <inheritdoc />
	public IIdentifiableObject? OwnerGroup { get; set; }

	/// <inheritdoc />
	public bool IsMaterial { get; set; } = false;

	/// <inheritdoc />
	public bool IsAssortmentInstancesOwner { get; set; } = false;
}
