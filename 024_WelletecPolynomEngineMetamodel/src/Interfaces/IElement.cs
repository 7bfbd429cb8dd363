/*
 * Base of the model elements: it is undo/redo aware, exposes its owner and can delete itself.
 */
using Welletec.Polynom.Engine.Metamodel.Undo;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IElement : IUndoRedoElement
{
   // класс - владелец
   IElement Owner { get; }

   void Delete();
}
