using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class ClassificationObject : ClassifiableObject, IClassificationObject
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IClassificationObject DefaultObject => new ClassificationObject();

	/// <inheritdoc />
	public string Id { get; set; } = string.Empty;

	/// <inheritdoc />
	public IIdentifiableObject? Entity { get; set; }

	/// <inheritdoc />
	public Applicability Applicability { get; set; } = Applicability.Unknown;
}
