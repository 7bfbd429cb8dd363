/*
 * Describes a named group with an optional description and an optional reference to a parent
 * group. The static DefaultObject builds a new empty instance on every access, so callers never
 * share one object.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class BaseGroup : NamedObject, IBaseGroup
{
	/// <inheritdoc />
	public string? Description { get; set; }

	/// <inheritdoc/>
	public IIdentifiableObject? BaseParentGroup { get; set; }

	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static IBaseGroup DefaultObject => new BaseGroup();

	/// <summary>
	/// Marked obsolete, so any use raises a compiler warning. It starts as false and nothing here
	/// sets it.
	/// </summary>
	[Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
	/// <inheritdoc/>
	public bool WriteAccess { get; set; } = false;
}
