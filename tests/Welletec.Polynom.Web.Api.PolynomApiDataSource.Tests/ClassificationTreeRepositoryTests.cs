using Microsoft.Extensions.Logging.Abstractions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;
using Welletec.Polynom.Web.Exceptions;
using Xunit;
using static Welletec.Polynom.Web.Api.PolynomApiDataSource.Tests.SecurityRepositoryTests;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Tests;

/// <summary>
/// Requests of one session that share the classification tree the repository keeps.
/// </summary>
public class ClassificationTreeRepositoryTests
{
    [Fact]
    public async Task Node_lookup_waits_while_a_tree_request_is_building_the_tree()
    {
        using var building = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        var builds = 0;
        var tree = StandIn.Of<IClassificationTree>(
            ("RootNode", StandIn.Of<ITreeNode>(("Children", new Items<ITreeNode>()))),
            ("FindNodeRecursive", new List<ITreeNode>()));
        Func<object?> build = () =>
        {
            if (Interlocked.Increment(ref builds) == 1) { building.Set(); release.Wait(); }
            return tree;
        };
        var session = StandIn.Of<ISession>(("Objects", StandIn.Of<ISessionObjects>(("CreateClassificationTree", build))));
        var mapper = StandIn.Of<IPolynomApiMapper>(("Map", (Func<object?>)(() => new ClassificationTreeNode())));
        var repository = new ClassificationTreeRepository(NullLogger<ClassificationTreeRepository>.Instance, mapper, session, null!);

        var treeRequest = repository.GetClassificationTreeAsync(ClassificationTreeOptions.ShowElements);
        building.Wait();
        var lookup = repository.GetClassificationNodeAsync(new IdentifiableObject { ObjectId = 5, TypeId = IdentifiableObjectType.Group });
        await Task.Delay(300);

        Assert.Equal(1, builds);
        release.Set();
        Assert.NotNull(await treeRequest);
        await Assert.ThrowsAsync<DataNotFoundException>(() => lookup);
    }
}
