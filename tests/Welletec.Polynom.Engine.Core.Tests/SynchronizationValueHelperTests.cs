using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Collection;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Tests;

public class SynchronizationValueHelperTests
{
    [Fact]
    public void An_order_added_to_another_customer_leaves_its_first_customer()
    {
        var models = ObjectTests.BuildModel();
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
