/*
 * Message attached to a model, made of a ModelMessageType, its text and the element it concerns.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;

using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IModelMessage
{
   ModelMessageType Type { get; }

   string Message { get; }

   IModelElement ModelElement { get; }
}
