using Welletec.Polynom.Api.Service.Remote;
using Welletec.Polynom.Tools.User;
using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Calls the web API's data services make that reach the server through its own forms
/// (FullMdm/Registries/SessionObjectsSource.Trees.cs and .Create.cs, FullMdm/Interfaces/UserOptionsMembers.cs and
/// TreeCreateMembers.cs).
/// </summary>
public class ServerFormsTests
{
    [Fact]
    public void Client_reads_the_session_trees_and_the_current_users_options()
    {
        using var server = new Server();
        var definition = server.Definition(server.Connection());
        DirectlyUserCreationFactory.CreateUser("ivan", false, "secret", definition, "ivan", false, "secret");
        using var session = SessionFactory.Create(UserAccount.Create("ivan", "secret"), definition, new SessionOptions(), ClientType.Client, false, null);
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var reference = objects.CreateReference("Parts");
        var catalog = reference.CreateCatalog("Main");
        var group = catalog.CreateGroup("Bolts");
        var element = group.CreateElement("M8");
        transaction.Commit();

        // The classification tree shows the references, their catalogs and (with ShowElements) the elements.
        var tree = objects.CreateClassificationTree(ClassificationTreeOptions.ShowElements);
        var referenceNode = Assert.Single(tree.RootNode.Children.ToList());
        Assert.Equal(("Parts", (IApiObject)reference), (referenceNode.DisplayName, referenceNode.NodeObject));
        Assert.Equal(["Main"], referenceNode.Children.ToList().Select(node => node.DisplayName));
        var groupNode = Assert.Single(Assert.Single(referenceNode.Children.ToList()).Children.ToList());
        Assert.Equal(["M8"], groupNode.Children.ToList().Select(node => node.DisplayName));
        Assert.Empty(Assert.Single(Assert.Single(objects.CreateClassificationTree(ClassificationTreeOptions.None).RootNode.Children.ToList())
            .Children.ToList()).Children.ToList().Single().Children.ToList());

        // The other trees of the session objects are made and browsed.
        Assert.NotNull(objects.CreateFormulaTree().RootNode.Children.ToList());
        Assert.NotNull(objects.CreateConceptClassificationTree().RootNode.Children.ToList());
        Assert.NotNull(objects.CreatePropDefClassificationTree().RootNode.Children.ToList());
        Assert.NotNull(objects.CreateLinkDefClassificationTree().RootNode.Children.ToList());
        Assert.NotNull(objects.CreateMeasureClassificationTree().RootNode.Children.ToList());
        Assert.NotNull(objects.CreateSecurityTree().RootNode.Children.ToList());
        Assert.NotNull(objects.CreateConceptPropertySourceTree(null).RootNode.Children.ToList());
        Assert.NotNull(objects.CreateScopeTree(ScopeTreeKind.References).RootNode.Children.ToList());
        Assert.NotNull(objects.CreateScopeClassificationTree([group]).RootNode.Children.ToList());
        // An element's own link trees.
        Assert.Empty(element.CreateLinksTree().RootNode.Children.ToList());
        Assert.NotNull(element.CreateLinkableEndsTree().RootNode.Children.ToList());

        // Restricted lists, measure entities and search conditions of the session objects.
        transaction = objects.StartTransaction();
        Assert.Equal("Approved", ((IAbleToHaveName)objects.CreateRestrictedList("Approved", "A")).Name);
        Assert.Equal(("Length", "L"), objects.CreateMeasureEntity("Length", "L") is var entity ? (entity.Name, entity.Code) : default);
        var mark = objects.PropDefCatalog.CreatePropDefGroup("Marks").CreateStringPropertyDefinition("Mark", "MARK");
        var simple = objects.CreateSimpleCondition(null, mark, 1, null, options: 2);
        Assert.Equal((mark, 1, 2), (simple.Definition, simple.Operation, simple.Options));
        var complex = objects.CreateComplexCondition(IntersectionType.And, [simple]);
        Assert.Equal(IntersectionType.And, complex.IntersectionType);
        Assert.Equal([simple], complex.Conditions.ToList());
        transaction.Commit();

        // Every member of the user options is read at once (favourites, applicable-only settings).
        var options = session.SecurityManager.CurrentUser.Options;
        Assert.NotNull(options.FavoritesCatalog);
        Assert.NotNull(options.AdditionalUserOptions.UserOptionsForRestrictedLists.ToList());
        Assert.NotNull(options.UserNotificationOptions);
        var change = objects.StartTransaction();
        options.ViewApplicableOnly = true;
        change.Commit();
        Assert.True(session.SecurityManager.CurrentUser.Options.ViewApplicableOnly);
    }
}
