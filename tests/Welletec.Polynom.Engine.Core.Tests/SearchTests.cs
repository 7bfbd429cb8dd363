using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Tests;

/// <summary> Searches (the engine's search mapper) over customers and their orders. </summary>
public class SearchTests
{
    private static IRunTimeModelManager BuildModel()
    {
        var manager = ModelManagerFactory.Create(new TestModelSource());
        var model = manager.CreateModel("Shop");
        var customer = model.CreateClass("Customer", VisibilityKind.Public);
        customer.IsPersistent = true;
        customer.CreateAttribute("Name", VisibilityKind.Public, manager.GetPrimitiveTypeClassifier(ClassifierType.String));
        var order = model.CreateClass("Order", VisibilityKind.Public);
        order.IsPersistent = true;
        var link = model.CreateAssociation("CustomerOrders", VisibilityKind.Public);
        link.CreateAssociationEnd("Customer", VisibilityKind.Public, customer);
        link.CreateAssociationEnd("Orders", VisibilityKind.Public, order).Multiplicity.Value = "0..*";
        var source = new TestModelSource();
        source.SetModel(model.Id, new XmlModelSaver("1.0").Save(model));
        var runTime = RunTimeModelManagerFactory.Create(source);
        runTime.TryGetClass("Shop.Customer", out var customerClass);
        RunTimeModelManagerFactory.SetRunTimeClassifierType(customerClass, typeof(Customer));
        runTime.TryGetClass("Shop.Order", out var orderClass);
        RunTimeModelManagerFactory.SetRunTimeClassifierType(orderClass, typeof(Order));
        return runTime;
    }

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
        var models = BuildModel();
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
        var models = BuildModel();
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
