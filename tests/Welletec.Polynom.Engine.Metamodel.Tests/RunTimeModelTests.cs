using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Xunit;

namespace Welletec.Polynom.Engine.Metamodel.Tests;

// Runtime models register their classes process-wide, so these tests do not run in parallel.
[Collection("RunTimeModel")]
public class RunTimeModelTests
{
    [Fact]
    public void RunTimeModelIsCreatedFromTheMetamodel()
    {
        var manager = ModelManagerFactory.Create(new TestModelSource());
        MetamodelTests.BuildShopModel(manager, "RunTimeShop");

        IRunTimeModelManager runTime = new RunTimeModelManager(manager);

        Assert.True(runTime.TryGetClass("RunTimeShop.Order", out var order));
        Assert.True(order.IsPersistent);
        var total = Assert.IsAssignableFrom<IRunTimePrimitiveAttribute>(order["Total"]);
        Assert.Equal(RunTimePrimitiveDataType.Double, total.DataType);
        Assert.True(order.TryGetRole("Customer", out var customerRole));
        Assert.False(customerRole.IsMultiple);
        Assert.True(runTime.TryGetClass("RunTimeShop.Customer", out var customer));
        Assert.True(customer.TryGetRole("Orders", out var ordersRole));
        Assert.True(ordersRole.IsMultiple);
        Assert.Same(order, ordersRole.Classifier);
        Assert.True(runTime.TryGetClass(order.ShortClassId, out var byShortId));
        Assert.Same(order, byShortId);
        Assert.NotEqual(0, order.TypeId);
    }
}
