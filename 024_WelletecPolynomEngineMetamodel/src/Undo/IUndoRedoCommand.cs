/*
 * Undoable command bound to one element, with Redo, Undo and an UpdateModified step.
 */
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

public interface IUndoRedoCommand
{
   IUndoRedoElement Element { get; }

   void Redo();
   void Undo();
   void UpdateModified();
}
