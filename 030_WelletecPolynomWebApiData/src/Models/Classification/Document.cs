using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class Document : ClassifiableObject, IDocument
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IDocument DefaultObject => new Document();

	/// <inheritdoc />
	public string Id { get; set; } = string.Empty;

	/// <inheritdoc />
	public Applicability Applicability { get; set; } = Applicability.Unknown;

	/// <inheritdoc />
	public INamedObject? OwnerGroup { get; set; }

	/// <inheritdoc />
	public List<IFile> Files { get; set; } = [];
}
