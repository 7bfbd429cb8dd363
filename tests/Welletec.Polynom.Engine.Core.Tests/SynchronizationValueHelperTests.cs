using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Collection;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Tests;

public class SynchronizationValueHelperTests
{
    /// <summary> Customers with a name and their orders (the model of ObjectTests), orders also as a collection. </summary>
    internal static IRunTimeModelManager BuildModel()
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
        orderClass.ClassifierCollectionType = typeof(CoreObjectWrapperCollection<Order>);
        return runTime;
    }

    [Fact]
    public void An_order_added_to_another_customer_leaves_its_first_customer()
    {
        var models = BuildModel();
        using var storage = new Storage(models);
        models.TryGetClass("Shop.Customer", out var customerClass);
        models.TryGetClass("Shop.Order", out var orderClass);
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        using (var transaction = space.BeginTransaction())
        {
            var ann = space.CoreObjectManager.Create(customerClass);
            var bob = space.CoreObjectManager.Create(customerClass);
            var order = space.CoreObjectManager.Create(orderClass);
            order.SetMemberValue("Customer", ann);
            var annOrders = (ICoreObjectCollection)ann.GetMemberValue("Orders");
            var bobOrders = (ICoreObjectCollection)bob.GetMemberValue("Orders");
            Assert.True(annOrders.Contains(order));

            bobOrders.Add(order);

            Assert.Equal(((CoreObject)bob).Identifier, order.GetMemberReference("Customer"));
            Assert.True(bobOrders.Contains(order));
            Assert.False(annOrders.Contains(order));
            transaction.Commit();
        }
    }
}
