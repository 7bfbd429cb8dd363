using Welletec.GARVANEX.Console.Data;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>The groups panel's selection groups ("Все выбранные ПК", "Все невыбранные ПК"), once switched on, stay while groups come and go.</summary>
[Collection("CommonData.WebRootPath")]
public class GroupListTests(ConsoleSession console) : IClassFixture<ConsoleSession>
{
    [Fact]
    public void Selection_groups_stay_listed_after_a_group_is_removed()
    {
        var groups = console.Session.area!.groupList;
        groups.SelectionGroupsVisible = true;
        var (group, error) = groups.Add(new GroupModel { Name = "temporary", Author = console.Session.Username }, false);
        Assert.True(group != null, error);
        Assert.True(groups.RemoveGroup(group.Id, group.Name, console.Session.Username).Item1);
        Assert.Contains(-2, groups.Data.Keys);
        Assert.Contains(-3, groups.Data.Keys);
    }
}
