using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Xunit;

namespace Welletec.Polynom.Engine.Metamodel.Tests;

public class MetamodelTests
{
    internal static IModel BuildShopModel(IModelManager manager, string name = "Shop")
    {
        // Runtime classes are registered process-wide by qualified name, so each test uses its own
        // model name.
        var model = manager.CreateModel(name);
        var customer = model.CreateClass("Customer", VisibilityKind.Public);
        customer.IsPersistent = true;
        customer.CreateAttribute("Name", VisibilityKind.Public, manager.GetPrimitiveTypeClassifier(ClassifierType.String));
        var order = model.CreateClass("Order", VisibilityKind.Public);
        order.IsPersistent = true;
        order.CreateAttribute("Total", VisibilityKind.Public, manager.GetPrimitiveTypeClassifier(ClassifierType.Double));
        var status = model.CreateEnumeration("Status", VisibilityKind.Public);
        status.CreateItem("Open");
        status.CreateItem("Closed");
        var link = model.CreateAssociation("CustomerOrders", VisibilityKind.Public);
        link.CreateAssociationEnd("Customer", VisibilityKind.Public, customer);
        var orders = link.CreateAssociationEnd("Orders", VisibilityKind.Public, order);
        orders.Multiplicity.Value = "0..*";
        return model;
    }

    [Fact]
    public void BuiltModelSavesAndLoadsBack()
    {
        var source = new TestModelSource();
        var model = BuildShopModel(ModelManagerFactory.Create(source));

        var xml = new XmlModelSaver("1.0").Save(model);
        var loaded = ModelManagerFactory.Create(new TestModelSource()).LoadModel(new XmlModelLoader(xml));

        Assert.Equal(model.Id, loaded.Id);
        Assert.Equal(new[] { "Customer", "Order" }, loaded.Classes.Select(c => c.Name).OrderBy(n => n));
        var order = loaded.Classes.Single(c => c.Name == "Order");
        Assert.Equal(ClassifierType.Double, order.Attributes.Single().TypeClassifier.Type);
        var link = loaded.Associations.Single();
        Assert.Equal(new[] { "Customer", "Orders" }, link.AssociationEnds.Select(e => e.Name));
        Assert.Same(order, link["Orders"].TypeClassifier);
        Assert.Equal(new[] { 0, 1 }, loaded.Enumerations.Single().Items.Select(i => i.Value));
        Assert.False(loaded.IsModified);
    }
}
