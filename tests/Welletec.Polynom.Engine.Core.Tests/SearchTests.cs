using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Tests;

/// <summary> Searches (the engine's search mapper) over customers and their orders. </summary>
public class SearchTests
{
    private static ICoreObject CreateCustomerWithOrder(IObjectSpace space, IRunTimeModelManager models, string name)
    {
        models.TryGetClass("Shop.Customer", out var customerClass);
        models.TryGetClass("Shop.Order", out var orderClass);
        using var transaction = space.BeginTransaction();
        var customer = space.CoreObjectManager.Create(customerClass);
        customer.SetMemberValue("Name", name);
        space.CoreObjectManager.Create(orderClass).SetMemberValue("Customer", customer);
        transaction.Commit();
        return customer;
    }

    [Fact]
    public void A_sorted_query_is_counted()
    {
        var models = ObjectTests.BuildModel();
        using var storage = new Storage(models);
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        CreateCustomerWithOrder(space, models, "Ann");
        CreateCustomerWithOrder(space, models, "Bob");

        var query = space.CoreObjectManager.Select(typeof(Customer));
        query.OrderByColumns.Add("Name");

        Assert.Equal(2, query.Count());
    }

    [Fact]
    public void Orders_of_a_list_of_2000_customers_are_found()
    {
        var models = ObjectTests.BuildModel();
        using var storage = new Storage(models);
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        var customer = ((CoreObject)CreateCustomerWithOrder(space, models, "Ann")).Identifier;
        CreateCustomerWithOrder(space, models, "Bob");
        var customers = Enumerable.Range(1, 1999).Select(i => CoreObjectIdentifier.Create(customer.TypeId, customer.ObjectId + 1000 + i))
            .Append(customer).ToList();

        var orders = space.CoreObjectManager.Select(typeof(Order))
            .Where(typeof(Order), "Customer", ComparisonMethod.Inside, customers)
            .Execute();

        Assert.Single(orders);
    }
}
