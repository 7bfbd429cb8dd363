using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Tests;

/// <summary> The classes a wrapper assembly would give the model. </summary>
public class Customer(ICoreObjectManager owner, IRunTimeClass typeInfo, CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState state)
    : CoreObject(owner, typeInfo, identifier, storageType, state);

public class Order(ICoreObjectManager owner, IRunTimeClass typeInfo, CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState state)
    : CoreObject(owner, typeInfo, identifier, storageType, state);

public class ObjectTests
{
    /// <summary> Customers with a name and their orders (also as a collection), as a model the storage is made from. </summary>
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
    public void Objects_are_created_committed_read_refreshed_and_freed()
    {
        var models = BuildModel();
        using var storage = new Storage(models);
        models.TryGetClass("Shop.Customer", out var customerClass);
        models.TryGetClass("Shop.Order", out var orderClass);
        using var writer = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        ICoreObject customer;
        using (var transaction = writer.BeginTransaction())
        {
            customer = writer.CoreObjectManager.Create(customerClass);
            customer.SetMemberValue("Name", "Ann");
            writer.CoreObjectManager.Create(orderClass).SetMemberValue("Customer", customer);
            transaction.Commit();
        }

        using var reader = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        var read = reader.CoreObjectManager.GetObject(((CoreObject)customer).Identifier);
        Assert.Equal("Ann", read.GetMemberValue("Name"));
        customerClass.TryGetRole("Orders", out var orders);
        var order = Assert.Single(reader.CoreObjectManager.GetObjects(read, orders));
        Assert.Equal(((CoreObject)read).Identifier, order.GetMemberReference("Customer"));

        using (var transaction = writer.BeginTransaction())
        {
            customer.SetMemberValue("Name", "Bob");
            transaction.Commit();
        }

        reader.CoreObjectManager.Refresh(read);
        Assert.Equal("Bob", read.GetMemberValue("Name"));
        reader.CoreObjectManager.FreeObjects();
        Assert.Equal("Bob", reader.CoreObjectManager.GetObject(((CoreObject)customer).Identifier).GetMemberValue("Name"));
    }

    [Fact]
    public void A_write_the_default_right_denies_is_refused()
    {
        var models = BuildModel();
        using var storage = new Storage(models);
        models.TryGetClass("Shop.Customer", out var customerClass);
        using var admin = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator(), true);
        ICoreObject customer;
        using (var transaction = admin.BeginTransaction())
        {
            customer = admin.CoreObjectManager.Create(customerClass);
            transaction.Commit();
        }

        using (var transaction = admin.BeginTransaction())
        {
            admin.AccessControlManager.SetDefaultRight(customer, new Right(true, false));
            transaction.Commit();
        }

        using var user = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        var read = user.CoreObjectManager.GetObject(((CoreObject)customer).Identifier);
        Assert.False(user.AccessControlManager.GetDefaultRight(read).IsWrite);
        using (user.BeginTransaction())
            Assert.Throws<AccessWriteDeniedException>(() => read.SetMemberValue("Name", "Eve"));
    }
}
