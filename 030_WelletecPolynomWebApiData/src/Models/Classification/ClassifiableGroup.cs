using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class ClassifiableGroup : ClassifiableObject, IClassifiableGroup
{
	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IClassifiableGroup DefaultObject => new ClassifiableGroup();

	/// <inheritdoc />
	public IIdentifiableObject? ParentCatalog { get; set; }

	/// <inheritdoc />
	public IIdentifiableObject? ParentGroup { get; set; }

	/// <inheritdoc />
	public string? Description { get; set; }

	/// <inheritdoc />
	public bool CreateDeleteAccess { get; set; } = false;

	/// <inheritdoc/>
	public bool HasObjects { get; set; }
	
	/// <inheritdoc/>
	public int Count { get; set; }
}
