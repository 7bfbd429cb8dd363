using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;

/// <summary>
/// Counts for one group. ObjectsCount covers direct members only, while AllObjectsCount spans
/// subgroups at all levels.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Statistics.GroupStatistics))]
public interface IGroupStatistics
{
	/// <summary>
	/// Number of groups
	/// </summary>
	int GroupsCount { get; set; }

	/// <summary>
	/// Number of objects in the group
	/// </summary>
	int ObjectsCount { get; set; }

	/// <summary>
	/// Number of subgroups
	/// </summary>
	int SubGroupsCount { get; set; }

	/// <summary>
	/// Number of objects in subgroups in all levels
	/// </summary>
	int AllObjectsCount { get; set; }
}
