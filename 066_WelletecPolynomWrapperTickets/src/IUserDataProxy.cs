using System.Linq;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Tickets;

/// <summary>
/// Roles that the tickets model adds to the user class: the lanes a user owns (reverse end of
/// Lane.User) and the lanes a user is available for (reverse end of Lane.AvailableUsers).
/// </summary>
public static class IUserDataProxy
{
    public static IRunTimeRole RoleLanes => GetRole("Lanes");

    public static IRunTimeRole RoleLane => GetRole("Lane");

    private static IRunTimeRole GetRole(string name)
    {
        return ((IRunTimeClassifier)UserData.RunTimeClass()).AllMembers.OfType<IRunTimeRole>().First(role => role.Name == name);
    }
}
