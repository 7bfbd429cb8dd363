/*
 * Adds an icon code, an optional icon colour, an access-rights value and a Path list of named
 * objects to the named-object base. Path starts as an empty list, so a new instance never has it
 * null. The static DefaultObject hides the base version with new and returns a fresh instance on
 * every call.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Models.Classification;

/// <inheritdoc />
public class ClassifiableObject : NamedObject, IClassifiableObject
{
	/// <inheritdoc />
	public int IconCode { get; set; }

	/// <inheritdoc />
	public int? IconColor { get; set; }

	/// <inheritdoc />
	public AccessRights AccessRight { get; set; }

	/// <summary>
	/// This flag is separate from AccessRight: setting one never changes the other, and it starts
	/// as false.
	/// </summary>
	[Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
	/// <inheritdoc/>
	public bool WriteAccess { get; set; } = false;

	/// <inheritdoc/>
	public List<INamedObject> Path { get; set; } = [];

	/// <summary>
	/// Обрабатываем данные в десериализаторе
	/// </summary>
	public static new IClassifiableObject DefaultObject => new ClassifiableObject();
}
