using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Link definitions and links made by the client reach the wrappers through the server's forms
/// (FullMdm/Interfaces/LinkCreateMembers.cs) and read back through the client interfaces.
/// </summary>
public class LinkFormsTests
{
    [Fact]
    public void Client_links_two_elements_through_a_new_link_definition()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var linkDefGroup = objects.LinkDefCatalog.CreateLinkDefGroup("Structure").CreateLinkDefGroup("Assemblies");
        var definition = linkDefGroup.CreateLinkDefinition("Assembly", "Part", LinkEndMultiplicity.ZeroOrMany, LinkEndMultiplicity.ZeroOrMany);
        definition.Code = "Assembly";
        definition.Destination.Code = "Part";
        var group = objects.CreateReference("Parts").CreateCatalog("Main").CreateGroup("Frames");
        var frame = group.CreateElement("Frame");
        var bolt = group.CreateElement("M8");
        Assert.True(definition.Source.AddScope(group) && definition.Destination.AddScope(group));
        var instance = definition.Destination.CreateLink(frame, bolt);
        // A group appoints a concept through the wrappers' AddConcept.
        var pump = objects.CreateConcept("Pump", "P1", null, "Centrifugal");
        Assert.NotNull(group.AddAppointedConcept(pump));
        transaction.Commit();

        var read = Assert.Single(objects.AllLinkDefinitions.ToList(), d => d.Id == definition.Id);
        Assert.Equal(("Assembly", "Part"), (read.Source.Name, read.Destination.Name));
        Assert.Equal((IApiObject)frame, instance.SourceLinkableItem);
        Assert.Equal((IApiObject)bolt, instance.DestinationLinkableItem);
        // An object read by its identifier is given as the type asked for, or not at all.
        Assert.Equal((IApiObject)bolt, objects.Get<IElement>(bolt.Identifier));
        Assert.Null(objects.Get<ILinkDefinition>(bolt.Identifier));
        Assert.Equal((IApiObject)definition, objects.Get<ILinkDefinition>(definition.AbsoluteCode));
        Assert.Equal((IApiObject)definition.Destination, objects.Get<ILinkDefinitionEnd>(definition.Destination.AbsoluteCode));
        Assert.Equal([pump], group.Concepts.ToList());
        Assert.Equal(("Pump", "P1", "Centrifugal"), (pump.Name, pump.Code, Welletec.Polynom.Common.RtfValueTools.ToPlainText(pump.Description)));
        var link = Assert.Single(frame.Links.ToList());
        Assert.Equal([(IApiObject)bolt], link.LinkedItems.ToList());
        Assert.Equal(frame, (IApiObject)link.SourceLinkedItem);

        var deleting = objects.StartTransaction();
        definition.Destination.DeleteLink(frame, bolt);
        deleting.Commit();
        Assert.Empty(frame.Links.ToList().SelectMany(l => l.LinkedItems.ToList()));
    }
}
