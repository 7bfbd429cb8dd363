using Welletec.Polynom.Engine.Metamodel.Enums;
using Xunit;

namespace Welletec.Polynom.Engine.Metamodel.Tests;

public class UndoRedoTests
{
    [Fact]
    public void ModelChangesAreUndoneAndRedoneInOrder()
    {
        var manager = ModelManagerFactory.Create(new TestModelSource());
        var model = manager.CreateModel("Undo");
        model.IsModified = false;

        // Creating a class takes two undo steps: its core-object superclass, then its addition
        // to the package (several commands in one group).
        var cls = model.CreateClass("Before", VisibilityKind.Public);
        cls.Name = "After";
        Assert.True(model.IsModified);

        manager.Undo();
        Assert.Equal("Before", cls.Name);
        manager.Undo();
        Assert.Empty(model.Classes);
        manager.Undo();
        Assert.Null(cls.SuperClass);
        Assert.False(model.IsModified);
        Assert.False(manager.CanUndo);

        manager.Redo();
        manager.Redo();
        Assert.Same(cls, model.Classes.Single());
        Assert.Same(manager.SysModel.CoreObjectClass, cls.SuperClass);
        manager.Redo();
        Assert.Equal("After", cls.Name);
        Assert.False(manager.CanRedo);

        // A new change after an undo drops the redo history.
        manager.Undo();
        cls.Name = "Other";
        Assert.False(manager.CanRedo);
        Assert.True(model.IsModified);
    }

    [Fact]
    public void UndoRestoresDeletedEnumerationAndItsItems()
    {
        var manager = ModelManagerFactory.Create(new TestModelSource());
        var model = manager.CreateModel("Enums");
        var flags = model.CreateEnumeration("Access", VisibilityKind.Public);
        flags.AreFlags = true;
        var read = flags.CreateItem("Read");
        flags.CreateItem("Write");
        Assert.Equal(new[] { 1, 2 }, flags.Items.Select(i => i.Value));

        flags.DeleteItem(read);
        Assert.Equal(new[] { "Write" }, flags.Items.Select(i => i.Name));
        model.DeleteEnumeration(flags);
        Assert.Empty(model.Enumerations);

        manager.Undo();
        manager.Undo();
        Assert.Same(flags, model.Enumerations.Single());
        Assert.Equal(new[] { "Read", "Write" }, flags.Items.Select(i => i.Name));
    }
}
