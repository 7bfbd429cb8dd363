using Welletec.Polynom.Engine.Metamodel.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Множество операций
/// </summary>
internal class GroupCommand : UndoRedoCommand
{
    private readonly List<IUndoRedoCommand> _commands = [];

    /// <summary>
    /// There is no single owner element; bookkeeping is delegated to each step in UpdateModified.
    /// </summary>
    public GroupCommand() :
        base(null)
    {
    }

    /// <summary>
    /// Метод доавления операции во множество
    /// </summary>
    /// <param name="undoRedoCommand">Операция</param>
    public void Push(IUndoRedoCommand undoRedoCommand)
    {
        _commands.Add(undoRedoCommand);
    }

    /// <summary>
    /// Количество операций во множестве
    /// </summary>
    public int Count => _commands.Count;

    /// <summary>
    /// Повтор действия
    /// </summary>
    public override void Redo()
    {
        foreach (var command in _commands)
        {
            command.Redo();
        }
        base.Redo();
    }

    /// <summary>
    /// Отмена действия
    /// </summary>
    public override void Undo()
    {
        // Reverse order restores the state step by step; running forward could undo a step whose
        // prerequisites are still in place.
        foreach (var command in _commands.Reverse<IUndoRedoCommand>())
        {
            command.Undo();
        }
        base.Undo();
    }

    /// <summary>
    /// Метод обновления состояния владельца
    /// </summary>
    public override void UpdateModified()
    {
        foreach (var command in _commands)
        {
            command.UpdateModified();
        }
    }
}
