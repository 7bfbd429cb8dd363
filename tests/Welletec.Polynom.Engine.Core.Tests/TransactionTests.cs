using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Tests;

public class Folder(ICoreObjectManager owner, IRunTimeClass typeInfo, CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState state)
    : CoreObject(owner, typeInfo, identifier, storageType, state);

public class Shelf(ICoreObjectManager owner, IRunTimeClass typeInfo, CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState state)
    : CoreObject(owner, typeInfo, identifier, storageType, state);

public class Item(ICoreObjectManager owner, IRunTimeClass typeInfo, CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState state)
    : CoreObject(owner, typeInfo, identifier, storageType, state);

/// <summary> Transactions (the engine's transaction data) over items kept in ordered lists. </summary>
public class TransactionTests
{
    /// <summary> An item lies in a folder's and in a shelf's ordered list of items. </summary>
    private static IRunTimeModelManager BuildModel()
    {
        var manager = ModelManagerFactory.Create(new TestModelSource());
        var model = manager.CreateModel("Store");
        var item = model.CreateClass("Item", VisibilityKind.Public);
        item.IsPersistent = true;
        foreach (var parentName in new[] { "Folder", "Shelf" })
        {
            var parent = model.CreateClass(parentName, VisibilityKind.Public);
            parent.IsPersistent = true;
            var link = model.CreateAssociation(parentName + "Items", VisibilityKind.Public);
            link.CreateAssociationEnd(parentName, VisibilityKind.Public, parent);
            var items = link.CreateAssociationEnd("Items", VisibilityKind.Public, item);
            items.Multiplicity.Value = "0..*";
            items.IsOrdered = true;
        }
        var source = new TestModelSource();
        source.SetModel(model.Id, new XmlModelSaver("1.0").Save(model));
        var runTime = RunTimeModelManagerFactory.Create(source);
        foreach (var type in new[] { typeof(Folder), typeof(Shelf), typeof(Item) })
        {
            runTime.TryGetClass("Store." + type.Name, out var cls);
            RunTimeModelManagerFactory.SetRunTimeClassifierType(cls, type);
        }
        return runTime;
    }

    [Fact]
    public void A_new_item_put_in_two_ordered_lists_is_committed()
    {
        var models = BuildModel();
        using var storage = new Storage(models);
        models.TryGetClass("Store.Folder", out var folderClass);
        models.TryGetClass("Store.Shelf", out var shelfClass);
        models.TryGetClass("Store.Item", out var itemClass);
        using var writer = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        ICoreObject folder, shelf;
        using (var transaction = writer.BeginTransaction())
        {
            folder = writer.CoreObjectManager.Create(folderClass);
            shelf = writer.CoreObjectManager.Create(shelfClass);
            transaction.Commit();
        }

        ICoreObject item;
        using (var transaction = writer.BeginTransaction())
        {
            item = writer.CoreObjectManager.Create(itemClass);
            item.SetMemberValue("Folder", folder);
            item.SetMemberValue("Shelf", shelf);
            transaction.Commit();
        }

        using var reader = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), models, new ObjectIdGenerator());
        var read = reader.CoreObjectManager.GetObject(((CoreObject)item).Identifier);
        Assert.Equal(((CoreObject)folder).Identifier, read.GetMemberReference("Folder"));
        Assert.Equal(((CoreObject)shelf).Identifier, read.GetMemberReference("Shelf"));
    }
}
