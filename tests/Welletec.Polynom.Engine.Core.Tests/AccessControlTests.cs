using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Tests;

public class AccessControlTests
{
    /// <summary> A user or group that rights are given to. </summary>
    private sealed record Subject(short TypeId, int ObjectId) : IAccessControlSubject;

    [Fact]
    public void A_changed_member_right_is_saved()
    {
        var models = ObjectTests.BuildModel();
        using var storage = new Storage(models);
        models.TryGetClass("Shop.Customer", out var customerClass);
        var subject = new Subject(999, 1);
        using var admin = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator(), true);
        ICoreObject customer;
        using (var transaction = admin.BeginTransaction())
        {
            customer = admin.CoreObjectManager.Create(customerClass);
            transaction.Commit();
        }

        using (var transaction = admin.BeginTransaction())
        {
            admin.AccessControlManager.SetMemberRight(subject, customer, "Name", new Right(true, true));
            transaction.Commit();
        }

        using (var transaction = admin.BeginTransaction())
        {
            admin.AccessControlManager.SetMemberRight(subject, customer, "Name", new Right(true, false));
            transaction.Commit();
        }

        using var reader = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator(), true);
        Assert.False(reader.AccessControlManager.GetMemberRight(subject, ((CoreObject)customer).Identifier, "Name").IsWrite);
    }

    [Fact]
    public void A_default_right_removed_with_a_deleted_object_of_another_class_is_deleted()
    {
        var models = ObjectTests.BuildModel();
        using var storage = new Storage(models);
        models.TryGetClass("Shop.Customer", out var customerClass);
        models.TryGetClass("Shop.Order", out var orderClass);
        using var admin = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator(), true);
        ICoreObject customer, order;
        using (var transaction = admin.BeginTransaction())
        {
            customer = admin.CoreObjectManager.Create(customerClass);
            order = admin.CoreObjectManager.Create(orderClass);
            transaction.Commit();
        }
        Assert.Equal(((CoreObject)customer).Identifier.ObjectId, ((CoreObject)order).Identifier.ObjectId);

        using (var transaction = admin.BeginTransaction())
        {
            admin.AccessControlManager.SetDefaultRight(order, new Right(true, false));
            transaction.Commit();
        }

        using (var transaction = admin.BeginTransaction())
        {
            admin.AccessControlManager.RemoveDefaultRight(order);
            admin.CoreObjectManager.DeleteObject(customer);
            transaction.Commit();
        }

        using var reader = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator(), true);
        Assert.True(reader.AccessControlManager.GetDefaultRight(((CoreObject)order).Identifier).IsWrite);
    }

    [Fact]
    public void A_new_object_gets_full_rights_when_its_subject_has_rights_on_the_class()
    {
        var models = ObjectTests.BuildModel();
        using var storage = new Storage(models);
        models.TryGetClass("Shop.Customer", out var customerClass);
        var subject = new Subject(999, 1);
        using var admin = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator(), true);
        using (var transaction = admin.BeginTransaction())
        {
            admin.AccessControlManager.SetRight(subject, admin.CoreObjectManager.Create(customerClass), new Right(true, false));
            transaction.Commit();
        }

        using (admin.BeginTransaction())
        {
            var created = admin.CoreObjectManager.Create(customerClass);
            Assert.True(admin.AccessControlManager.GetRight(subject, created).IsWrite);
        }
    }
}
