/*
 * Carries four independent counters; nothing here derives one from another, and each starts at
 * zero.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;

namespace Welletec.Polynom.Web.Api.Data.Models.Statistics;

public class GroupStatistics : IGroupStatistics
{
    public int GroupsCount { get; set; }
    public int ObjectsCount { get; set; }
    public int SubGroupsCount { get; set; }
    public int AllObjectsCount { get; set; }
}
