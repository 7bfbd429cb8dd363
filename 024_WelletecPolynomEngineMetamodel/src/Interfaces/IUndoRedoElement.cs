/*
 * Change-notifying base for undo/redo; every such element carries a settable model.
 */
using System.ComponentModel;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IUndoRedoElement : INotifyPropertyChanged
{
   // модель
   IModel Model { get; set; }
}
