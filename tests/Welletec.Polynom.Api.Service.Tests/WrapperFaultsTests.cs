using Welletec.Polynom.Api.Service.Remote;
using Welletec.Polynom.Tools.User;
using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// What the web API's data services ask of the wrappers, through 027's SessionFactory against the
/// application server on loopback: absolute codes, string conditions, the ticket template, user options.
/// </summary>
public class WrapperFaultsTests
{
    [Fact]
    public void Wrappers_serve_absolute_codes_equal_conditions_the_ticket_template_and_user_options()
    {
        using var server = new Server();
        var storage = server.Definition(server.Connection());
        DirectlyUserCreationFactory.CreateUser("ivan", false, "secret", storage, "ivan", false, "secret");
        using (var session = SessionFactory.Create(UserAccount.Create("ivan", "secret"), storage, new SessionOptions(), ClientType.Client, false, null))
        {
            var objects = session.Objects;
            // The deployed name source the element concept inherits, by its absolute code.
            var definition = (IStringPropertyDefinition)objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.Name);
            var source = objects.Get<IConceptPropertySource>("c:@NameAndDescription::c:@ClassificationItem::pd:@Name");
            Assert.Equal(objects.GetKnownConcept(KnownConceptKind.Element).GetConceptPropertySource(definition), source);

            var transaction = objects.StartTransaction();
            var group = objects.CreateReference("Equipment").CreateCatalog("Pumps").CreateGroup("Station");
            var element = group.CreateElement("P-101");
            group.CreateElement("P-1011");
            transaction.Commit();
            transaction = objects.StartTransaction();
            var condition = (IPropertyOwnerScope)objects.CreateSimpleCondition(source, (int)StringCompareOperation.Equal,
                definition.CreateStringPropertyValueData("P-101"));
            Assert.Equal([element], condition.ToCollection<IElement>().ToList());
            transaction.Rollback();

            // The ticket template holds the appointer's predefined concepts.
            Assert.NotEmpty(objects.TicketsManager.ConceptAppointer.Concepts.ToList());

            transaction = objects.StartTransaction();
            session.SecurityManager.CurrentUser.Options.ViewApplicableOnly = true;
            transaction.Commit();
        }

        using var again = SessionFactory.Create(UserAccount.Create("ivan", "secret"), storage, new SessionOptions(), ClientType.Client, false, null);
        Assert.True(again.SecurityManager.CurrentUser.Options.ViewApplicableOnly);
    }
}
