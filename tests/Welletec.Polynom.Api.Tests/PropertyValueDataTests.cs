using System.Reflection;
using Welletec.Polynom.Api.Interfaces;
using Xunit;

namespace Welletec.Polynom.Api.Tests;

/// <summary>
/// Value data that a property definition builds on the client before sending it.
/// </summary>
public class PropertyValueDataTests
{
    private static T MakeObject<T>(ObjectType type)
    {
        var clientType = typeof(ISessionApi).Assembly.GetType("Welletec.Polynom.Api.Clients.ProxyClient")!;
        return (T)clientType.GetMethod("MakeNewObject", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, [new ApiObjectIdentifier(type, 1)])!;
    }

    [Fact]
    public void A_null_set_gives_null_set_data()
    {
        var definition = MakeObject<ISetPropertyDefinition>(ObjectType.SetPropertyDefinition);

        Assert.Null(definition.CreateSetPropertyValueData(null));
    }
}
