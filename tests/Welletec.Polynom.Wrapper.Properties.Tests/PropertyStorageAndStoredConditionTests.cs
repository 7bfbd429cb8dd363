using System.Reflection;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using TestStorage = Welletec.Polynom.Wrappers.Tests.Storage;
using Xunit;

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary> An owner's property storage keeps one property per qualifier. </summary>
public class PropertyStorageReplaceTests
{
    [Fact]
    public void A_new_property_for_a_stored_qualifier_replaces_the_old_one()
    {
        var qualifier = DispatchProxy.Create<IPropertyQualifier, FormulaTests.ModelStandIn>();
        var old = Property(qualifier);
        var renewed = Property(qualifier);
        var storage = new PropertyStorage();

        storage.AddOrUpdate(old, null!);
        storage.AddOrUpdate(renewed, null!);

        Assert.Equal(1, storage.Count);
        Assert.Same(renewed, Assert.Single(storage.Properties));
        Assert.Same(renewed, storage[qualifier]);

        storage.Remove(qualifier);
        Assert.Empty(storage.Properties);
    }

    private static IProperty Property(IPropertyQualifier qualifier)
    {
        var property = DispatchProxy.Create<IProperty, FormulaTests.ModelStandIn>();
        ((FormulaTests.ModelStandIn)(object)property).Members["Qualifier"] = qualifier;
        return property;
    }
}

/// <summary> Deleting a user's stored search deletes the condition it holds. </summary>
public class StoredConditionDeleteTests
{
    [Fact]
    public void Deleting_a_stored_condition_deletes_its_condition_and_makes_no_copy()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var search = registry.SearchPackageRegistry;
        var userOptions = registry.SecurityModelRegistry.CreateUserOptions();

        var stored = search.CreateStoredCondition(userOptions, "Bolts", search.CreateComplexCondition(CoreObjectStorageType.Persistent), null!);
        var condition = stored.Condition;
        var conditionsBefore = ConditionCount(space);
        stored.Delete();

        Assert.False(stored.IsAlive);
        Assert.False(condition.IsAlive);
        Assert.Equal(conditionsBefore - 1, ConditionCount(space));

        // A stored search saved without a condition is deleted too.
        var empty = search.CreateStoredCondition(userOptions, "Nothing", null!, null!);
        empty.Delete();
        Assert.False(empty.IsAlive);
        transaction.Commit();
    }

    private static int ConditionCount(IObjectSpace space) =>
        space.CoreObjectManager.GetFetchedObjects(ComplexConditionData.RunTimeClass(), DataObjectLoadType.Lightweight)
            .OfType<IStateOwnership>().Count(data => !data.InDeletedState);
}
