/*
 * Base for elements that route edits through their model's undo system: ExecuteCommand,
 * BeginUndoGroup and EndUndoGroup forward to the ModelManager reached through Model. When Model or
 * its manager is null, each call does nothing, so a command is then not executed at all.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  using Welletec.Polynom.Engine.Metamodel.Interfaces;
  using Welletec.Polynom.Engine.Metamodel.Undo;
  using System.ComponentModel;
  using System.Threading;

  internal abstract class UndoRedoElement : IUndoRedoElement
  {
    public readonly EventedProperty<IModel> EvpModel;

    public IModel Model
    {
      get => EvpModel.Value;

      set => EvpModel.Value = value;
    }

    protected UndoRedoElement(IModel model)
    {
      EvpModel = new(this, nameof(Model));
      EvpModel.SetValue(model);
    }

    protected ModelManager GetModelManager() => (ModelManager)Model?.ModelManager;

    public void ExecuteCommand(IUndoRedoCommand undoRedoCommand)
    {
      var modelManager = GetModelManager();
      modelManager?.ExecuteCommand(undoRedoCommand);
    }

    public void BeginUndoGroup()
    {
      var modelManager = GetModelManager();
      modelManager?.BeginUndoGroup();
    }

    public void EndUndoGroup()
    {
      var modelManager = GetModelManager();
      modelManager?.EndUndoGroup();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
      // The CompareExchange with null, null reads the handler field atomically, and the delegate
      // is invoked only if some handler is attached.
      Interlocked.CompareExchange(ref PropertyChanged, null, null)?.Invoke(this, eventArgs);
    }
  }
}
