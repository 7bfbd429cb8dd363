using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Xunit;

namespace Welletec.Polynom.Engine.Metamodel.Tests;

// Runtime models register their classes process-wide, so these tests do not run in parallel.
[Collection("RunTimeModel")]
public class IdentifierTests
{
    private sealed class Subject(short typeId, int objectId) : IIdentificable
    {
        public short TypeId { get; } = typeId;
        public int ObjectId { get; } = objectId;
    }

    [Fact]
    public void IdentifiersCompareByTypeAndObjectAndKeyDictionaries()
    {
        var a = CoreObjectIdentifier.Create(12, 7);
        Assert.Equal(a, CoreObjectIdentifier.Create(new Subject(12, 7)));
        Assert.True(a == CoreObjectIdentifier.Parse(a.ToString()));
        Assert.NotEqual(a, CoreObjectIdentifier.Create(13, 7));
        Assert.NotEqual(a, CoreObjectIdentifier.Create(12, 8));
        Assert.True(CoreObjectIdentifier.Create(null).IsEmpty);
        Assert.False(a.IsEmpty);

        var rights = new Dictionary<CoreObjectIdentifier, string> { [a] = "read" };
        Assert.Equal("read", rights[CoreObjectIdentifier.Create(12, 7)]);
        Assert.False(rights.ContainsKey(CoreObjectIdentifier.Create(7, 12)));

        Assert.Throws<ArgumentNullException>(() => CoreObjectIdentifier.Parse(null));
        Assert.Throws<FormatException>(() => CoreObjectIdentifier.Parse("12"));
        Assert.False(CoreObjectIdentifier.TryParse("x:1", out _));

        // The transient flag is part of a stored item's identity; member keys take owner and index.
        Assert.NotEqual(new CoreObjectIdentifierEx(a), new CoreObjectIdentifierEx(a, true));
        var members = new HashSet<DataObjectMemberKey> { new(a, 3) };
        Assert.Contains(new DataObjectMemberKey(CoreObjectIdentifier.Create(12, 7), 3), members);
        Assert.DoesNotContain(new DataObjectMemberKey(a, 4), members);
    }

    [Fact]
    public void ManyEndCollectionsStoreIdentifiers()
    {
        CoreObjectIdentifierEx Id(int oid, bool transient = false) => new(CoreObjectIdentifier.Create(5, oid), transient);

        var unordered = new SimpleDataObjectCollection(0);
        Assert.True(unordered.Add(CoreObjectIdentifier.Create(5, 1)));
        Assert.False(unordered.Add(Id(1)));
        unordered.Add(Id(2, true));
        Assert.True(unordered.Contains(CoreObjectIdentifier.Create(5, 2)));
        var copy = (SimpleDataObjectCollection)unordered.Clone();
        unordered.Remove(Id(1));
        Assert.Equal(2, copy.Count);

        var ordered = new OrderedDataObjectCollection(0);
        ordered.Add(Id(1));
        ordered.Add(Id(2));
        ordered.Add(0, Id(3));
        Assert.True(ordered.Move(Id(1), 2));
        Assert.Equal(new[] { 3, 2, 1 }, ordered.Select(i => i.Identifier.ObjectId));

        var linked = new OrderedAssociatedDataObjectCollection(0);
        linked.Add(Id(1), Id(100));
        linked.Add(Id(2), Id(200));
        linked.Move(Id(2), 0);
        Assert.True(linked.TryGetValue(Id(1), out var link));
        Assert.Equal(Id(100), link);
        Assert.Equal(new[] { 2, 1 }, linked.Select(i => i.Identifier.ObjectId));
        Assert.False(linked.TryGetValue(Id(1, true), out _));
    }

    [Fact]
    public void DataObjectStoresLoadedMemberValues()
    {
        var manager = ModelManagerFactory.Create(new TestModelSource());
        MetamodelTests.BuildShopModel(manager, "DataShop");
        Assert.True(new RunTimeModelManager(manager).TryGetClass("DataShop.Order", out var order));

        var data = new DataObject(order, 42);
        Assert.Equal(CoreObjectIdentifier.Create(order.TypeId, 42), data.Identifier);
        var total = order["Total"];
        Assert.False(data.IsLoaded(new[] { total }));
        data.SetValue(total, 9.5);
        Assert.True(data.IsLoadedValue(total.Index));
        Assert.Equal(9.5, data.GetValue(total));

        var copy = new DataObject(data);
        Assert.Equal(data.Identifier, copy.Identifier);
        Assert.Equal(total, copy.LoadedValues.Single().Key);

        Assert.True(data.TryFill());
        Assert.False(data.TryFill());
        data.CompleteFill();
        Assert.True(data.TryFill());
    }
}
